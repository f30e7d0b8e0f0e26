/*
 * Draws the fifth top-row icon button. A click closes the other non-targeted side bars through
 * Toolbars and toggles the EQ window, sideBar5.
 */
using UnityEngine;

	public class Toolbar5 : MonoBehaviour
	{
		public Texture buttonImage;
		
		Toolbars toolbars;
		
		private void Awake()
		{
			Debug.Log("Toolbar5::Awake");
			toolbars = GetComponent<Toolbars>();
		}
		
		private void OnGUI()
		{
			int width     = Screen.width;
			
			int tex_width = 48 * width/1000;
			int margin = 10 * width/1000;
			
			// At 1920 wide the x position is 4*6*19+8 = 464.
			using (GUILayout.AreaScope scope = new GUILayout.AreaScope(new Rect(4 * 6 * margin + 8, 8, tex_width, tex_width)))
			{
				if (GUILayout.Button(buttonImage, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true), GUILayout.Height(tex_width)))
				{
					// Index 5 keeps sideBar5 out of the hide pass so that ShowHide can toggle it.
					toolbars.HideAllSideBars(5);
					toolbars.sideBar5.ShowHide();
				}
			}
		}
	}
