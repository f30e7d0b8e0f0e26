/*
 * Draws a square icon button in the top-left corner every frame. A click hides the other side bars
 * through Toolbars and then toggles sideBar1; Toolbars must be on the same GameObject.
 */
using UnityEngine;

	public class Toolbar1 : MonoBehaviour
	{
		public Texture buttonImage;
		
		Toolbars toolbars;
		
		private void Awake()
		{
			Debug.Log("Toolbar1::Awake");
			toolbars = GetComponent<Toolbars>();
		}
		
		private void OnGUI()
		{
			int width     = Screen.width;
			
			// The icon is 48 pixels per 1000 of screen width, e.g. 92 at 1920 wide.
			int tex_width = 48 * width/1000;
			int margin = 10 * width/1000;
			 
			using (GUILayout.AreaScope scope = new GUILayout.AreaScope(new Rect(8, 8, tex_width, tex_width)))
			{
				if (GUILayout.Button(buttonImage, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true), GUILayout.Height(tex_width)))
				{
					// HideAllSideBars(1) leaves sideBar1 alone, so the following ShowHide can
					// close it as well as open it.
					toolbars.HideAllSideBars(1);
					toolbars.sideBar1.ShowHide();
				}
			}
		}
}
