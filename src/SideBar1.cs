/*
 * Shows a draggable "Scoring" window with the attempt, correct and percent counts from R, plus
 * toggles that write the cheers, jeers, hints and stealth settings back into R each time the
 * window is drawn. Awake sizes everything from the screen width once. Update rebuilds the three
 * count strings while the panel is shown. OnGUI caches the styles and hands drawing to
 * SideBarWindow. The show and targeted flags decide the value passed to G.SetBlockClicks for slot
 * 0, which is true only while the panel is shown and not targeted.
 */
using UnityEngine;

public class SideBar1 : MonoBehaviour {
    public RandWeight R;
    public Texture2D icon;

    /// <summary>
    /// Shared Global instance, taken when the component is constructed; every call this panel makes
    /// to it passes 0 as the slot.
    /// </summary>
    Global G = Global.GetInstance();
    private Vector2 scrollPosition;
    private bool show = false;
    private bool targeted = false;
    private bool cheers = true;
    private bool jeers = true;
    private bool stealth = false;
    private bool hints = false;

    private GUIContent clearLabel = new GUIContent("Reset", "Reset the Score.");
    private GUIContent cheersLabel = new GUIContent(" Cheers", "Play the Cheers.");
    private GUIContent jeersLabel = new GUIContent(" Jeers", "Play the Jeers.");

    /// <summary>
    /// Placeholder texts until Update first runs with the panel open; Update then rewrites them
    /// with a leading space.
    /// </summary>
    private string attemptNumLabel = "Attempts: " + 0.ToString();
    private string correctNumLabel = "Correct: " + 0.ToString();
    private string percentNumLabel = "Percent: " + 0.ToString() + " %";

    private const int margin = 8;
    /// <summary>
    /// Replaced in Awake; mm is a const, so using it here before its declaration compiles.
    /// </summary>
    private Rect windowRect = new Rect(margin, 1 * mm + margin, 256, 332);
    /// <summary>
    /// Drag area for GUI.DragWindow: the top 40 pixels of the window, at any width.
    /// </summary>
    private Rect titleBarRect = new Rect(0, 0, 10000, 20 * 2);

    private const int mm = 60;

    private GUIStyle toggleBoxStyle;
    private GUIStyle toggleLabelStyle;
    private GUIStyle defaultLabelStyle;
    private GUIStyle buttonStyle;
    private GUIStyle windowStyle;
    private int defaultTextSize;
    private float scale = 1.0f;
    private int icon_width;
    private int font_size;

    void Awake ()
    {
        Debug.Log("SideBar::Awake");
        int width = Screen.width;
        // At 1920 pixels wide, scale is 1.92, icon_width is 84480/1000 = 84 and font_size is
        // 38400/1000 = 38, because integer division drops the fractions; at 1000 pixels they are
        // 1, 44 and 20.
        scale = width / (float)1000;
        icon_width = 44 * width / 1000;
        font_size = 20 * width / 1000;

        // Height fits seven icon-high rows plus spacing; at width 1000 this is a 256 by 348 rect
        // at (8, 66).
        windowRect = new Rect(margin, margin + icon_width + 14 * scale, 256 * scale, icon_width * 7 + 24 * scale + 16);            
    }

    void Update ()
    {
        if (!show)
            return;

        // Counts are read from R every frame, so a Reset or any other change to R shows on the
        // next frame.
        attemptNumLabel = " Attempts: " + R.attempts.ToString();
        correctNumLabel = " Correct: " + R.correct.ToString();
        // Truncating integer percent: 5 correct of 7 attempts gives 500/7 = 71; zero attempts
        // yields 0 instead of dividing by zero.
        int percent = (R.attempts > 0)?(100 * R.correct / R.attempts):0;
        percentNumLabel = " Percent: " + percent.ToString() + " %";
    }

    public void ShowHide()
    {
        // The logged value is computed before show flips.
        Debug.Log("PJEFOWH " + (show && !targeted).ToString());
        // Opening sends true unless targeted; closing always sends false, since show is then
        // false.
        show = !show;
        G.SetBlockClicks(0, show && !targeted);
    }
    public void Hide()
    {
        show = false;
        // Hide sends false whatever targeted is.
        G.SetBlockClicks(0,false);
    }

    public bool GetTarget()
    {
        return targeted;
    }

    void OnGUI()
    {
        if (!show)
            return;

        // Styles are built once, on the first OnGUI call with the panel shown, since GUI.skin and
        // named skin styles are only usable inside OnGUI; the null checks stop later frames from
        // rebuilding them.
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

        // The returned rect is stored so a drag persists; the id 123456 differs from the other
        // panels' window ids.
        windowRect = GUILayout.Window(123456, windowRect, SideBarWindow, "Scoring", windowStyle);

        if (defaultLabelStyle == null)
        {
            defaultLabelStyle = new GUIStyle(GUI.skin.label);
            defaultTextSize = GUI.skin.label.fontSize;
        }
        if (toggleBoxStyle == null)
        {
            toggleBoxStyle = new GUIStyle("Toggle");
            toggleBoxStyle.border.left = 0;
            toggleBoxStyle.border.right = 0;
            toggleBoxStyle.border.top = 0;
            toggleBoxStyle.border.bottom = 2;
            toggleBoxStyle.overflow.bottom = 0;
            toggleBoxStyle.overflow.top = 0;
            toggleBoxStyle.overflow.left = 0;
            toggleBoxStyle.overflow.right = 0;
            // ImageOnly plus a left padding of icon_width keeps the toggle's own text from being
            // drawn; a separate Label beside each toggle shows the caption.
            toggleBoxStyle.imagePosition = ImagePosition.ImageOnly;
            toggleBoxStyle.padding.right = 0;
            toggleBoxStyle.padding.bottom = 0;
            toggleBoxStyle.padding.left = icon_width;
            toggleBoxStyle.padding.top = 4;
            toggleBoxStyle.margin.left = font_size - 8;
        }
        if (toggleLabelStyle == null)
        {
            toggleLabelStyle = new GUIStyle("Label");
            toggleLabelStyle.fontSize = font_size;
            toggleLabelStyle.padding.top = 9;
            // The spacer style is adjusted inside this block, so its margin is set only once
            // toggleLabelStyle is first built.
            defaultLabelStyle.border.left = 4;
            defaultLabelStyle.margin.left = font_size - 8;
        }
    }

    private void SideBarWindow(int windowID)
    {
        Color oldColor = GUI.color;

        // The target button is grey while targeted and red otherwise; oldColor is restored right
        // after, so only that button is tinted.
        if (targeted)
            GUI.color = Color.grey;
        else
            GUI.color = Color.red;
        
        // Top-right corner: 28 by 24, 5 pixels in from the right edge and from the top.
        if (GUI.Button(new Rect(windowRect.width - 28 - 5, 5, 28, 24), icon))
        {
            Debug.Log("target");
			targeted = !targeted;
	        // Resends the slot 0 flag, so it turns false once targeted and true again when
	        // untargeted while shown.
	        G.SetBlockClicks(0, show && !targeted);
        }

        GUI.color = oldColor;

		GUI.contentColor = Color.white;

        GUILayout.BeginHorizontal();
        // Empty fixed-height labels act as vertical spacers between rows.
        GUILayout.Label("", defaultLabelStyle, GUILayout.Height(14));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(attemptNumLabel, toggleLabelStyle, GUILayout.Height(icon_width));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(correctNumLabel, toggleLabelStyle, GUILayout.Height(icon_width));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label(percentNumLabel, toggleLabelStyle, GUILayout.Height(icon_width));
        GUILayout.EndHorizontal();


        GUILayout.BeginHorizontal();
        cheers = GUILayout.Toggle(cheers, cheersLabel, toggleBoxStyle, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false), GUILayout.Height(icon_width));
        // The toggle value is copied into R on every call of the window function, not only when it
        // changes.
        R.playCheers = cheers;
        GUILayout.Label("Cheers", toggleLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("", defaultLabelStyle, GUILayout.Height(8));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        jeers = GUILayout.Toggle(jeers, jeersLabel, toggleBoxStyle, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false), GUILayout.Height(icon_width));
        R.playJeers = jeers;
        GUILayout.Label("Jeers", toggleLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("", defaultLabelStyle, GUILayout.Height(8));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        hints = GUILayout.Toggle(hints, "Aural Hints", toggleBoxStyle, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false), GUILayout.Height(icon_width));
        R.hints = hints;
        GUILayout.Label("Hints", toggleLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("", defaultLabelStyle, GUILayout.Height(8));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        stealth = GUILayout.Toggle(stealth, "Stealth Mode", toggleBoxStyle, GUILayout.ExpandWidth(false), GUILayout.ExpandHeight(false), GUILayout.Height(icon_width));
        // SetStealth is likewise called on every pass, whether or not the toggle moved.
        R.SetStealth(stealth);
        GUILayout.Label("Stealth Mode", toggleLabelStyle);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("", defaultLabelStyle, GUILayout.Height(8));
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        if (GUILayout.Button(clearLabel, buttonStyle, GUILayout.Height(icon_width)))
        {
            // With both counts at zero, the next Update takes the zero-attempts branch and shows 0
            // %.
            R.attempts = 0;
            R.correct = 0;
        }
        GUILayout.EndHorizontal();

		// This transparent button covers the whole window body below the 40-pixel title bar. It is
		// drawn last, so it only catches clicks that the controls above did not take, and those
		// clicks close the panel.
		GUI.color = Color.clear;
		if (GUI.Button(new Rect(0, 40, 2048, 2048), "")) {
            Hide();
        }

        // Called last, so the controls above take their clicks first and only the title strip
        // drags.
        GUI.DragWindow(titleBarRect);

    }
}
