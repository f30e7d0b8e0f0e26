/*
 * Draws an icon button at the top-right corner. A click closes the other side bars through
 * Toolbars and toggles the About window, sideBar99.
 */
using UnityEngine;

	public class Toolbar99 : MonoBehaviour
	{
		public Texture buttonImage;
		
		Toolbars toolbars;
		
		private void Awake()
		{
			Debug.Log("Toolbar99::Awake");
			toolbars = GetComponent<Toolbars>();
		}
		
		private void OnGUI()
		{
			int width     = Screen.width;
			
			int tex_width = 48 * width/1000;
			int margin = 10 * width/1000;
			 
			// The button's right edge sits one margin from the screen edge; at 1920 wide, x is
			// 1920-(92+19) = 1809.
			using (GUILayout.AreaScope scope = new GUILayout.AreaScope(new Rect(width - (tex_width + margin), 8, tex_width, tex_width)))
			{
				if (GUILayout.Button(buttonImage, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true), GUILayout.Height(tex_width)))
				{
					// Index 99 keeps sideBar99 out of the hide pass.
					toolbars.HideAllSideBars(99);
					toolbars.sideBar99.ShowHide();
				}
			}
		}
}
