/*
 * Draws a bottom-left icon button that shows or hides a quiz canvas and reports its state to G
 * under click-block slot 6. Clicking the bg button or calling Hide closes the canvas and clears
 * that slot. Pressing the icon first calls HideAllSideBars(0), which closes the About window and
 * every non-targeted side bar but leaves the quiz canvas alone.
 */
using UnityEngine;
using UnityEngine.UI;

	public class ToolbarQuiz : MonoBehaviour
	{
		public Texture buttonImage;
		
		Toolbars toolbars;

		public Canvas canvas;
		public Button bg;
	
		
		private void Awake()
		{
			Debug.Log("ToolbarQuiz::Awake");
			toolbars = GetComponent<Toolbars>();
		}
		void Start()
    	{
			// Wiring bg in Start means a click on the canvas background closes the quiz.
			bg.onClick.AddListener(() =>  Click(bg));
    	}
		void Click(Button b)
		{
			Debug.Log("Click");
			canvas.enabled = false;
			Global.GetInstance().SetBlockClicks(6, false);
		}
		
		public void Hide()
		{
			canvas.enabled = false;
			Global.GetInstance().SetBlockClicks(6, false);
		}

		private void OnGUI()
		{
			int width     = Screen.width;
			int height     = Screen.height;
			
			int tex_width = 48 * width/1000;
			int margin = 10 * width/1000;
			 
			// The button sits 8 pixels above the bottom edge; at 1920x1080, y is 1080-(8+92) =
			// 980.
			using (GUILayout.AreaScope scope = new GUILayout.AreaScope(new Rect(8, height - (8 + tex_width), tex_width, tex_width)))
			{
				if (GUILayout.Button(buttonImage, GUILayout.ExpandWidth(true), GUILayout.ExpandHeight(true), GUILayout.Height(tex_width)))
				{
					toolbars.HideAllSideBars(0);
					canvas.enabled = !canvas.enabled;
					// The blocking flag in slot 6 follows the canvas's new visibility.
					Global.GetInstance().SetBlockClicks(6, canvas.enabled);
				}
			}
		}
	}
