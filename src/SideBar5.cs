/*
 * Draws a draggable "EQ Options" window that lists each entry of G.bands with solo and mute
 * buttons, a Debug toggle and a Reset button. Each band's mute state is also passed to
 * BH.MuteBand. Show, Hide and ShowHide set the show flag and report click blocking to G under slot
 * 4, unless the target toggle is on. Soloing a band narrows R to that band with SetWiseEQ, and
 * un-soloing or resetting calls R.Restore. Styles are built on the first visible OnGUI.
 */
using UnityEngine;

	public class SideBar5 : MonoBehaviour
	{
		
		Global G = Global.GetInstance();
		
		private Rect titleBarRect = new Rect( 0, 0, 10000, 40);
		private Rect windowRect;
		
		GUIContent clearLabel = new GUIContent("Reset", "Reset the Score.");
		GUIContent debugLabel = new GUIContent("Debug", "Test the Speakers.");
		
		Vector2 scrollPosition;
		
		public RandWeight R = null;
		public ButtonHandler BH = null;
		public ToolbarX toolbarX = null;
		
		private bool show = false;
		bool targeted = false;
		bool debug = false;
		
		private float scale = 1.0f;
		
		const int margin = 8;
		const int mm = 60;
		
		private GUIStyle defaultLabelStyle = null;
		private GUIStyle buttonStyle = null;
		private GUIStyle windowStyle = null;
		
		private int defaultTextSize = 0;
		private int icon_width = 0;
		public Texture2D icon;
		
		private int font_size;
		

		public void Update()
		{
			if(show)
			{
			}
		}
		
		public void ShowHide()
		{
			show = !show;
			// Clicks are blocked only while the window is visible and not targeted.
			G.SetBlockClicks(4, show && !targeted);
		}
		
		public void Hide()
		{
			show = false;
			G.SetBlockClicks(4, false);
		}
		
		public void Show()
		{
			show = true;
			G.SetBlockClicks(4, !targeted);
		}
		
		public bool GetTarget()
		{
			return targeted;
		}

		void Awake()
		{
			Debug.Log("SideBar5::Awake");
			
			int width     = Screen.width;
			
			scale = ((float)width) / 1000;
			
			icon_width = 44 * width/1000;
			// Unlike the integer math for icon_width, this truncates the scaled float; for
			// example, 20*1.92 = 38.4 becomes 38.
			font_size = (int)(20 * scale);
			
			// The window is 256*scale wide, e.g. 491.52 at 1920 wide, and runs from below the
			// icons to 12 pixels from the screen bottom.
			windowRect = new Rect(margin, margin + icon_width + 14*scale, 256*scale, Screen.height - (margin + icon_width + 14*scale) - 32 + 20);
		}
		
		private void OnGUI()
		{
			if(!show)
				return;
			
			if(buttonStyle == null)
			{
				buttonStyle = new GUIStyle( "Button" ); // Do this in first OnGUI to make sure skin is assigned
				buttonStyle.fontSize = (int)(20 * scale);
			}
			
			if (windowStyle == null)  // Do this in first OnGUI to make sure skin is assigned
			{
				windowStyle = new GUIStyle( "Window" );
				windowStyle.fontSize = (int)(20 * scale);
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
			
			// The stored rect carries drag moves across frames; the window id 987654 is different
			// from the one SideBar4 uses.
			windowRect = GUILayout.Window(987654, windowRect, SideBarWindow, "EQ Options", windowStyle);
		}
		
		void SideBarWindow(int windowID)
		{
			Color oldc = GUI.color;
			if(targeted)
			{
				GUI.color = Color.grey;
			}
			else
			{
				GUI.color = Color.red;
			}
			// The grey or red target button sits 33 pixels in from the window's right edge.
			if(GUI.Button(new Rect(windowRect.width - 33, 5, 28, 24), icon))
			{
				Debug.Log("target");
				targeted = !targeted;
				G.SetBlockClicks(4, show && !targeted);
			}
			GUI.color = oldc;
			
			Color buttonColor = GUI.color;
			
			GUILayout.BeginHorizontal();
				GUILayout.Label("", defaultLabelStyle, GUILayout.Height(14));
			GUILayout.EndHorizontal();

			scrollPosition = GUILayout.BeginScrollView(scrollPosition);

			int n = G.bands.Count;
			for(int i = 0; i < n; i++)
			{
				Block band = G.bands[i];
				GUILayout.BeginHorizontal();
					GUILayout.Label(band.GetName(), defaultLabelStyle);
					if(G.GetDebug())
					{
						GUILayout.Label(band.GetOdds().ToString(), defaultLabelStyle);
					}
					// A soloed band is kept unmuted with its button enabled, and the EQ odds are
					// refreshed each time the window is drawn.
					if(band.GetSolo())
					{
						GUI.color = Color.yellow;
						band.SetMute(false);
						G.UpdateCurrentEQOdds();
						// It passes true, the same value that Reset and an unmuted band give BH.
						BH.MuteBand(i, true);
					}
					if(GUILayout.Button("S", buttonStyle, GUILayout.Width(36*scale), GUILayout.Height(36*scale)))
					{
						Debug.Log("S");
						if(G.GetQuizzing())
						    R.Beep(5);
						band.ToggleSolo();
						if(band.GetSolo())
						{
							// Soloing clears the other bands' solos and points R at band i;
							// un-soloing hands control back to R.Restore.
							G.ClearEQSolos(i);
							R.SetWiseEQ(i, true);
						}
						else
						{
							R.Restore();
						}
					}
					GUI.color = buttonColor;
					
					if(band.GetMute())
					{
						GUI.color = Color.red;
					}
					if(GUILayout.Button("M", buttonStyle, GUILayout.Width(36*scale), GUILayout.Height(36*scale)))
					{
						Debug.Log("M");
						if(G.GetQuizzing())
						    R.Beep(5);
						band.ToggleMute();
						G.UpdateCurrentEQOdds();
						// BH gets the inverse of the mute flag, so a muted band passes false and
						// an unmuted one passes true.
						BH.MuteBand(i, !band.GetMute());
					}
					GUI.color = buttonColor;
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();

			GUILayout.BeginHorizontal();
				// Toggle returns its state on every drawn frame, and G.SetDebug and
				// toolbarX.SetShow receive it each time, not only when it changes. Turning debug
				// off also hides the console through ToolbarX.SetShow.
				debug = GUILayout.Toggle(debug, debugLabel, buttonStyle, GUILayout.Height(40*scale));
				G.SetDebug(debug);
				toolbarX.SetShow(debug);
			GUILayout.EndHorizontal();

			GUI.contentColor = Color.white;
			
			GUILayout.BeginHorizontal();
				if(GUILayout.Button(clearLabel, buttonStyle, GUILayout.Height(40*scale)))
				{
					// Reset clears the flags and odds, lets every band's button sound again and
					// sends R back to the last clip when a solo is cleared.
					bool soloed = false;
					for(int i = 0; i < n; i++)
					{
						Block b = G.bands[i];
						if(b.GetSolo()) soloed = true;
						b.SetSolo(false);
						b.SetMute(false);
						G.UpdateCurrentEQOdds();
						BH.MuteBand(i, true);
					}
					if(soloed) R.Restore();
				}
			GUILayout.Space(4);
			GUILayout.EndHorizontal();
			
			// The part that will close on click
			GUI.color = Color.clear;
			// This clear button is drawn after the other controls, so they take their clicks
			// first. A click on empty space below the title bar hides the window.
			if(GUI.Button(new Rect(0, 40, 2048, 2048), ""))
			{
				Hide();
			}

            // Only the 40-pixel title strip drags the window.
            GUI.DragWindow(titleBarRect);
		}
	}
