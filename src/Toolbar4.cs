/*
 * Draws the fourth top-row icon button. A click closes the other non-targeted side bars through
 * Toolbars and toggles the track window, sideBar4.
 */
using UnityEngine;

	public class Toolbar4 : MonoBehaviour
	{
		public Texture buttonImage;
		
		Toolbars toolbars;
		
		private void Awake()
		{
			Debug.Log("Toolbar4::Awake");
			toolbars = GetComponent<Toolbars>();
		}
		
		private void OnGUI()
		{
			int width     = Screen.width;
			
			int tex_width = 48 * width/1000;
			int margin = 10 * width/1000;
			
			// At 1920 wide the x position is 3*6*19+8 = 350.
			using (GUILayout.AreaScope scope = new GUILayout.AreaScope(new Rect(3 * 6 * margin + 8, 8, tex_width, tex_width)))
			{
				if (GUILayout.Button(buttonImage, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true), GUILayout.Height(tex_width)))
				{
					// Index 4 keeps sideBar4 out of the hide pass so that ShowHide can toggle it.
					toolbars.HideAllSideBars(4);
					toolbars.sideBar4.ShowHide();
				}
			}
		}
	}
