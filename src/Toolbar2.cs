/*
 * Draws the second top-row icon button. A click closes the other non-targeted side bars through
 * Toolbars and toggles sideBar2.
 */
using UnityEngine;

	public class Toolbar2 : MonoBehaviour
	{
		public Texture buttonImage;
		
		Toolbars toolbars;
		
		private void Awake()
		{
			Debug.Log("Toolbar2::Awake");
			toolbars = GetComponent<Toolbars>();
		}
		
		private void OnGUI()
		{
			int width     = Screen.width;
			
			int tex_width = 48 * width/1000;
			int margin = 10 * width/1000;
			
			// The x position is 6*margin+8; at 1920 wide, margin is 19 and x is 122, just right of
			// the first icon, which spans 8 to 100.
			using (GUILayout.AreaScope scope = new GUILayout.AreaScope(new Rect(6 * margin + 8, 8, tex_width, tex_width)))
			{
				if (GUILayout.Button(buttonImage, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true), GUILayout.Height(tex_width)))
				{
					// Index 2 keeps sideBar2 out of the hide pass so that ShowHide can toggle it.
					toolbars.HideAllSideBars(2);
					toolbars.sideBar2.ShowHide();
				}
			}
		}
	}
