/*
 * Draws a console button in the sixth top-row slot, but only while SetShow(true) is in effect.
 * SideBar5's Debug toggle calls SetShow, and a click on the button toggles the console.
 */
using UnityEngine;

	public class ToolbarX : MonoBehaviour
	{
		public Texture tex;
		public Console console;
		bool show = false;
		
		public void SetShow(bool b)
		{
			show = b;
            // Turning the button off also hides the console, so it cannot stay open without its
            // button.
            if(!b)
            	console.SetShow(b);
		}
		
		private void OnGUI()
		{
			if(!show)
				return;
			
			int width = Screen.width;
			
			int tex_width = 48 * width/1000;
			int margin = 10 * width/1000;
			
			// At 1920 wide the x position is 5*6*19+8 = 578, the slot after Toolbar5.
			using (GUILayout.AreaScope scope = new GUILayout.AreaScope(new Rect(5 * 6 * margin + 8, 8, tex_width, tex_width)))
			{
				if (GUILayout.Button(tex, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true), GUILayout.Height(tex_width)))
				{
					console.ShowHide();
				}
			}
		}
	}
