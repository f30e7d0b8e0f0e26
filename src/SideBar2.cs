/*
 * Shows a draggable "Playback Options" window listing each Block in G.modes with a solo (S) and a
 * mute (M) button, plus a Reset that clears both on all modes. Soloing a mode passes its index to
 * G.ClearABSolos and R.SetWiseAB. Un-soloing calls R.Restore. Mute changes recompute G's AB odds.
 * Show, ShowHide, Hide and the targeted flag decide the value passed to G.SetBlockClicks for slot
 * 1, which is true only while the panel is shown and not targeted.
 */
using UnityEngine;

public class SideBar2 : MonoBehaviour
{
    public RandWeight R;
    public ButtonHandler BH;
    public Texture2D icon;
    Global G = Global.GetInstance();
    private Vector2 scrollPosition;
    private bool show = false;
    private bool targeted = false;
    private GUIContent clearLabel = new GUIContent("Reset", "Reset the Score.");
    private const int margin = 8;
    private Rect windowRect = new Rect(margin, 1 * mm + margin, 444, 176);
    private Rect titleBarRect = new Rect(0, 0, 10000, 20 * 2);

    private const int mm = 60;

    private GUIStyle defaultLabelStyle;
    private GUIStyle buttonStyle;
    private GUIStyle windowStyle;
    private int defaultTextSize;
    private float scale = 1.0f;
    private int icon_width;
    private int font_size;

    public void Update()
    {
        if (!show)
            return;
    }

    public void ShowHide()
    {
        show = !show;
        // Opening sends true unless targeted; closing sends false.
        G.SetBlockClicks(1, show && !targeted);
    }
    public void Hide()
    {
        show = false;
        G.SetBlockClicks(1,false);
    }
    public void Show()
    {
        show = true;
        // Show sets show directly rather than toggling, so calling it twice leaves the panel open.
        G.SetBlockClicks(1, !targeted);
    }

    public bool GetTarget()
    {
        return targeted;
    }

    void Awake()
    {
        Debug.Log("SideBar2::Awake");
        int width = Screen.width;
        scale = width / (float)1000;
        icon_width = 44 * width / 1000;
        font_size = 20 * width / 1000;

        // Room for three icon-high rows plus spacing: at width 1000 this is 256 by 192 (132 + 30 +
        // 16 + 14) at (8, 66).
        windowRect = new Rect(margin, margin + icon_width + 14 * scale, 256 * scale, icon_width * 3 + 30 * scale + 16 + 14);
    }


    void OnGUI()
    {
        if (!show)
            return;

        if (buttonStyle == null)
        {
            buttonStyle = new GUIStyle("Button");
            buttonStyle.fontSize = font_size;
        }

        if (windowStyle == null)
        {
            windowStyle = new GUIStyle("Window");
            windowStyle.fontSize = font_size;
            windowStyle.padding.top = font_size + 4;
        }

        if (defaultLabelStyle == null)
        {
            defaultLabelStyle = new GUIStyle(GUI.skin.label);
            defaultTextSize = GUI.skin.label.fontSize;
            // This style carries the scaled font and padding itself, since every mode label in
            // this window uses it.
            defaultLabelStyle.fontSize = font_size;
            defaultLabelStyle.padding.top = 9;
            defaultLabelStyle.padding.left = 4;
            defaultLabelStyle.margin.left = font_size - 8;
        }

        // Window id 345678 keeps this window apart from the other panels; storing the returned
        // rect keeps drags.
        windowRect = GUILayout.Window(345678, windowRect, SideBarWindow, "Playback Options", windowStyle);
    }

    void SideBarWindow(int windowID)
    {
        Color oldColor = GUI.color;

        if (targeted)
            GUI.color = Color.grey;
        else
            GUI.color = Color.red;
        
        if (GUI.Button(new Rect(windowRect.width - 28 - 5, 5, 28, 24), icon))
        {
            Debug.Log("target");
			targeted = !targeted;
	        G.SetBlockClicks(1, show && !targeted);
        }

        GUI.color = oldColor;

		Color old = GUI.color;

        GUILayout.BeginHorizontal();
        GUILayout.Label("", defaultLabelStyle, GUILayout.Height(14));
        GUILayout.EndHorizontal();

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        // The count is read once per pass and reused by the Reset loop below.
        int I = G.modes.Count;
        for (int i = 0; i < I; i++)
        {
            Block mode = G.modes[i];
            GUILayout.BeginHorizontal();
            GUILayout.Label(mode.GetName(), defaultLabelStyle);
            if (G.GetDebug())
                GUILayout.Label(mode.GetOdds().ToString(), defaultLabelStyle);

            // While a mode is soloed, this branch forces it unmuted and recomputes the AB odds on
            // every pass; the yellow tints its S button.
            if (mode.GetSolo())
            {
                GUI.color = Color.yellow;
                mode.SetMute(false);
                G.UpdateCurrentABOdds();
            }
            if (GUILayout.Button("S", buttonStyle, GUILayout.Width(36 * scale), GUILayout.Height(36 * scale)))
            {
                Debug.Log("S");
                if (G.GetQuizzing()) R.Beep(5);
                mode.ToggleSolo();
                if (mode.GetSolo())
                {
                    // The index of the mode that just became soloed goes to both G and R; turning
                    // solo off instead calls R.Restore.
                    G.ClearABSolos(i);
                    R.SetWiseAB(i, true);
                }
                else
                {
                    R.Restore();
                }
            }
            // Restoring the color here limits the yellow to the S button.
            GUI.color = old;

            if (mode.GetMute())
            {
                GUI.color = Color.red;
            }
            if (GUILayout.Button("M", buttonStyle, GUILayout.Width(36 * scale), GUILayout.Height(36 * scale)))
            {
                Debug.Log("M");
                if (G.GetQuizzing()) R.Beep(5);
                mode.ToggleMute();
                // Recomputed straight after each mute toggle, so G's AB odds reflect the new mute
                // state.
                G.UpdateCurrentABOdds();
            }
            GUI.color = old;

            GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();

        GUI.contentColor = Color.white;
        GUILayout.BeginHorizontal();
        // Reset clears both solo and mute on every mode and recomputes AB odds after each mode.
        // A cleared solo sends R back to the last clip, as un-solo does.
        if (GUILayout.Button(clearLabel, buttonStyle, GUILayout.Height(44 * scale)))
        {
            bool soloed = false;
            for (int i = 0; i < I; i++)
            {
                Block mode = G.modes[i];
                if (mode.GetSolo()) soloed = true;
                mode.SetSolo(false);
                mode.SetMute(false);
                G.UpdateCurrentABOdds();
            }
            // Restore runs at most once per Reset, however many modes were soloed.
            if (soloed) R.Restore();
        }
        GUILayout.EndHorizontal();
        
		GUI.color = Color.clear;
		// Invisible catch-all button: body clicks not taken by the controls above close the panel,
		// and Hide sends false for slot 1.
		if (GUI.Button(new Rect(0, 40, 2048, 2048), "")) {
            Hide();
        }

        // Last, so only the 40-pixel title strip drags the window.
        GUI.DragWindow(titleBarRect);
    }
}
