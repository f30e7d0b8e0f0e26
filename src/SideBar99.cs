/*
 * Shows an "About" window near the top-right with a site label, G's version string and a button
 * that opens a web page through Application.OpenURL. It has no target toggle, so Show, Hide and
 * ShowHide block clicks under slot 5 whenever the window is visible. Toolbars hides it whenever
 * another toolbar button is pressed. Styles are built on the first visible OnGUI, and the window
 * is drawn by SideBarWindow.
 */
using UnityEngine;

	public class SideBar99 : MonoBehaviour
	{
		
		Global G = Global.GetInstance();
		
		private Rect titleBarRect = new Rect( 0, 0, 10000, 40);
		private Rect windowRect;
		
		GUIContent siteLabel = new GUIContent("Go to our web site ...", "Visit the Site.");
		Vector2 scrollPosition;
		
		public RandWeight R = null;
		public ButtonHandler BH = null;
		
		private bool show = false;

		private float scale = 1.0f;
		
		const int margin = 8;
		const int mm = 60;
		
		int right = 0;
		
		private GUIStyle defaultLabelStyle = null;
		private GUIStyle buttonStyle = null;
		private GUIStyle windowStyle = null;
		
		private int defaultTextSize = 0;
		private int font_size;
		private int icon_width = 0;
		

		public void Update()
		{
			if(show)
			{
			}
		}
		
		public void ShowHide()
		{
			show = !show;
			// With no target toggle, the blocking flag simply follows show.
			G.SetBlockClicks(5, show);
		}
		
		public void Hide()
		{
			show = false;
			G.SetBlockClicks(5, false);
		}
		
		public void Show()
		{
			show = true;
			G.SetBlockClicks(5, true);
		}

		void Awake()
		{
			Debug.Log("SideBar99::Awake");

			int width = Screen.width;
			
			scale = ((float)width) / 1000;

			icon_width = 44 * width/1000;
			font_size = (int)(20 * scale);

			// The window's right edge sits 8 pixels from the screen edge. Its height is
			// 3*icon_width + 30*scale + 20; at 1000 pixels wide that is 132+30+20 = 182.
			windowRect = new Rect(width - margin - 384*scale, margin + icon_width + 14*scale, 384*scale, 3*icon_width + 30 * scale + 20);
		}
		
		private void OnGUI()
		{
			if(!show)
				return;
			
			if(buttonStyle == null)
			{
				buttonStyle = new GUIStyle( "Button" ); // Do this in first OnGUI to make sure skin is assigned
				buttonStyle.fontSize = font_size;
			}
			
			if (windowStyle == null)  // Do this in first OnGUI to make sure skin is assigned
			{
				windowStyle = new GUIStyle( "Window" );
				windowStyle.fontSize = font_size;
				windowStyle.padding.top = font_size + 4;
			}
			
            if (defaultLabelStyle == null)
            {
				defaultLabelStyle = new GUIStyle(GUI.skin.label);
				defaultTextSize = GUI.skin.label.fontSize;
				defaultLabelStyle.fontSize = font_size;
				defaultLabelStyle.padding.top = 9;
				defaultLabelStyle.padding.left = 4;
				defaultLabelStyle.margin.left = font_size - 8;
			}
			
			// The stored rect keeps the window's position; the id 876543 keeps this window apart
			// from the other side bars.
			windowRect = GUILayout.Window(876543, windowRect, SideBarWindow, "About", windowStyle);
		}
		
		void SideBarWindow(int windowID)
		{
			Color oldc = GUI.color;
			Color buttonColor = GUI.color;
			
			scrollPosition = GUILayout.BeginScrollView(scrollPosition);

			GUILayout.BeginHorizontal();
				GUILayout.Label("", defaultLabelStyle, GUILayout.Height(14));
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
				GUILayout.Label("tonestudio.example/", defaultLabelStyle);
			GUILayout.EndHorizontal();

			GUILayout.BeginHorizontal();
				// The version text comes from G each frame.
				GUILayout.Label(G.GetVersion(), defaultLabelStyle);
			GUILayout.EndHorizontal();

			GUILayout.EndScrollView();

			GUI.contentColor = Color.white;
			
			GUILayout.BeginHorizontal();
				if(GUILayout.Button(siteLabel, buttonStyle, GUILayout.Height(44*scale)))
				{
					Application.OpenURL("https://www.tonestudio.example/");
				}
			GUILayout.EndHorizontal();

			// The part that will close on click
			GUI.color = Color.clear;
			// The clear button starts 20 pixels down and is drawn last, so the link button takes
			// its own clicks first and any other click hides the window. No DragWindow call is
			// made, so this window stays in place.
			if(GUI.Button(new Rect(0, 20, 2048, 2048), ""))
			{
				Hide();
			}
			// Restoring the colour undoes the Color.clear used for the hidden button.
			GUI.color = oldc;
		}
	}
