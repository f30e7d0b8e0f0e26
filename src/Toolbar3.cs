/*
 * Draws the third top-row icon button. A click closes the other non-targeted side bars through
 * Toolbars and toggles sideBar3.
 */
using UnityEngine;

	public class Toolbar3 : MonoBehaviour
	{
		public Texture buttonImage;
		
		Toolbars toolbars;
		
		private void Awake()
		{
			Debug.Log("Toolbar3::Awake");
			toolbars = GetComponent<Toolbars>();
		}
		
		private void OnGUI()
		{
			int width     = Screen.width;
			
			int tex_width = 48 * width/1000;
			int margin = 10 * width/1000;
			
			// Each slot is 6*margin further right; at 1920 wide this is 2*6*19+8 = 236.
			using (GUILayout.AreaScope scope = new GUILayout.AreaScope(new Rect(2 * 6 * margin + 8, 8, tex_width, tex_width)))
			{
				if (GUILayout.Button(buttonImage, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true), GUILayout.Height(tex_width)))
				{
					// Index 3 keeps sideBar3 out of the hide pass so that ShowHide can toggle it.
					toolbars.HideAllSideBars(3);
					toolbars.sideBar3.ShowHide();
				}
			}
		}
	}
