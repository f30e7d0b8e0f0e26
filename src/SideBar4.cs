/*
 * Draws a draggable "Track Options" window that lists each entry of G.songs with a solo (S) and a
 * mute (M) button, plus a Reset button. Show, Hide and ShowHide set the show flag and tell G,
 * under slot 3, whether clicks should be blocked. OnGUI builds its styles on the first visible
 * frame and passes SideBarWindow to GUILayout.Window. A target toggle in the title bar stops the
 * window from blocking clicks and keeps Toolbars from hiding it. Soloing a track narrows R to that
 * track, and un-soloing calls R.Restore.
 */
using UnityEngine;

	public class SideBar4 : MonoBehaviour
	{
		
		Global G = Global.GetInstance();
		
		private Rect titleBarRect = new Rect( 0, 0, 10000, 40);
		private Rect windowRect = new Rect(8, 68, 444, Screen.height - 16 - 60 - 28);
		
		GUIContent clearLabel = new GUIContent("Reset", "Reset the Score.");
		Vector2 scrollPosition;
		
		public RandWeight R = null;
		
		public ButtonHandler BH = null;
		private bool show = false;
		bool targeted = false;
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
			// Clicks are blocked only while the window is visible and not targeted; for example,
			// show true with targeted true passes false.
			G.SetBlockClicks(3, show && !targeted);
		}
		
		public void Hide()
		{
			show = false;
			G.SetBlockClicks(3, false);
		}
		
		public void Show()
		{
			show = true;
			G.SetBlockClicks(3, !targeted);
		}
		
		public bool GetTarget()
		{
			return targeted;
		}

		void Awake()
		{
			Debug.Log("SideBar4::Awake");
			
			int width     = Screen.width;
			
			// Sizes are scaled to a 1000-pixel-wide screen. At 1920 wide, scale is 1.92,
			// icon_width is 44*1920/1000 = 84 after integer division, and font_size is 38.
			scale = ((float)width) / 1000;
			
			icon_width = 44 * width/1000;
			font_size = 20 * width/1000;
			
			// The window starts below the toolbar icons and fills the screen down to 12 pixels
			// from the bottom. At 1920x1080 the top is 8+84+26.88 = 118.88, the height is
			// 1080-118.88-12 = 949.12 and the width is 852.48.
			windowRect = new Rect(margin, margin + icon_width + 14*scale, 444*scale, Screen.height - (margin + icon_width + 14*scale) - 32 + 20);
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
			
			// GUILayout.Window returns the rect after any drag, so storing it keeps the window's
			// position from frame to frame.
			windowRect = GUILayout.Window(456789, windowRect, SideBarWindow, "Track Options", windowStyle);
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
			// The target button sits 33 pixels in from the window's right edge. It is tinted grey
			// while targeted and red otherwise.
			if(GUI.Button(new Rect(windowRect.width - 33, 5, 28, 24), icon))
			{
				Debug.Log("target");
				targeted = !targeted;
				G.SetBlockClicks(3, show && !targeted);
			}
			GUI.color = oldc;
			
			Color buttonColor = GUI.color;
			
			GUILayout.BeginHorizontal();
				GUILayout.Label("", defaultLabelStyle, GUILayout.Height(14));
			GUILayout.EndHorizontal();
			
			scrollPosition = GUILayout.BeginScrollView(scrollPosition);

			int n = G.songs.Count;
			for(int i = 0; i < n; i++)
			{
				Block s = G.songs[i];
				GUILayout.BeginHorizontal();
					GUILayout.Label(s.GetName(), defaultLabelStyle);
					if(G.GetDebug())
					{
						GUILayout.Label(s.GetOdds().ToString(), defaultLabelStyle);
					}
					// On every redraw a soloed track is forced unmuted, its odds are recomputed
					// and its S button is tinted yellow.
					if(s.GetSolo())
					{
						GUI.color = Color.yellow;
						s.SetMute(false);
						G.UpdateCurrentSongOdds();
					}
					if(GUILayout.Button("S", buttonStyle, GUILayout.Width(36*scale), GUILayout.Height(36*scale)))
					{
						Debug.Log("S");
						if(G.GetQuizzing())
						    R.Beep(5);
						s.ToggleSolo();
						if(s.GetSolo())
						{
							// Turning solo on clears the solos of the other tracks through
							// ClearSongSolos(i) and points R at track i.
							G.ClearSongSolos(i);
							R.SetWiseSong(i, true);
						}
						else
						{
							R.Restore();
						}
					}
					// Restoring the saved colour keeps the yellow solo tint off the mute button.
					GUI.color = buttonColor;
					
					if(s.GetMute())
					{
						GUI.color = Color.red;
					}
					if(GUILayout.Button("M", buttonStyle, GUILayout.Width(36*scale), GUILayout.Height(36*scale)))
					{
						Debug.Log("M");
						if(G.GetQuizzing())
						    R.Beep(5);
						s.ToggleMute();
						G.UpdateCurrentSongOdds();
					}
					GUI.color = buttonColor;
				GUILayout.EndHorizontal();
			}
			GUILayout.EndScrollView();

			GUI.contentColor = Color.white;
			
			GUILayout.BeginHorizontal();
				if(GUILayout.Button(clearLabel, buttonStyle, GUILayout.Height(40*scale)))
				{
					// Odds are recomputed after each track, so they are current even if the loop
					// stops early. A cleared solo sends R back to the last clip.
					bool soloed = false;
					for(int i = 0; i < n; i++)
					{
						Block s = G.songs[i];
						if(s.GetSolo()) soloed = true;
						s.SetSolo(false);
						s.SetMute(false);
						G.UpdateCurrentSongOdds();
					}
					if(soloed) R.Restore();
				}
			GUILayout.EndHorizontal();
			
			// The part that will close on click
			GUI.color = Color.clear;
			// This clear full-window button is drawn after the other controls, so they take their
			// clicks first. A click on empty space below the title bar hides the window.
			if(GUI.Button(new Rect(0, 40, 2048, 2048), ""))
			{
				Hide();
			}

            // Only the top 40 pixels drag the window; the 10000 width covers a window of any
            // width.
            GUI.DragWindow(titleBarRect);
		}
	}
