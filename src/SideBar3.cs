/*
 * Shows a draggable "DSP Options" window listing each Block in G.tasks with solo (S) and mute (M)
 * buttons and a Reset that clears them all. Soloing a task passes its index to G.ClearTaskSolos
 * and R.SetWiseTask. Turning solo off calls R.Restore. Mute changes and Reset recompute G's task
 * odds. The show and targeted flags set the value sent to G.SetBlockClicks for slot 2, which is
 * true only while the panel is shown and not targeted.
 */
using UnityEngine;

public class SideBar3 : MonoBehaviour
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
    private Rect windowRect = new Rect(margin, 1 * mm + margin, 444, 256);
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
        G.SetBlockClicks(2, show && !targeted);
    }
    public void Hide()
    {
        show = false;
        G.SetBlockClicks(2,false);
    }
    public void Show()
    {
        show = true;
        // Repeated Show calls keep the panel open and resend the flag, false if targeted.
        G.SetBlockClicks(2, !targeted);
    }
    public bool GetTarget()
    {
        return targeted;
    }

    void Awake()
    {
        Debug.Log("SideBar3::Awake");
        int width = Screen.width;
        scale = width / (float)1000;
        icon_width = 44 * width / 1000;
        font_size = 20 * width / 1000;

        // Five icon-high rows plus spacing: at width 1000 this is 256 by 276 (220 + 24 + 32) at
        // (8, 66).
        windowRect = new Rect(margin, margin + icon_width + 14 * scale, 256 * scale, icon_width * 5 + 24 * scale + 32);
    }

    void OnGUI()
    {
        if (!show)
            return;

        if (buttonStyle == null)
        {
            buttonStyle = new GUIStyle("Button");
            // Truncates 20 times scale; at 1920 wide this gives (int)38.4 = 38, the same as
            // font_size.
            buttonStyle.fontSize = (int)(20 * scale);
        }

        if (windowStyle == null)
        {
            windowStyle = new GUIStyle("Window");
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

        // Window id 234567 is unique among the panels; the stored rect keeps the dragged position.
        windowRect = GUILayout.Window(234567, windowRect, SideBarWindow, "DSP Options", windowStyle);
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
	        G.SetBlockClicks(2, show && !targeted);
        }

        GUI.color = oldColor;

		Color old = GUI.color;

        GUILayout.BeginHorizontal();
        GUILayout.Label("", defaultLabelStyle, GUILayout.Height(14));
        GUILayout.EndHorizontal();

        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        // Read once per pass; the Reset loop below reuses this count.
        int I = G.tasks.Count;
        for (int i = 0; i < I; i++)
        {
            Block task = G.tasks[i];
            GUILayout.BeginHorizontal();
            GUILayout.Label(task.GetName(), defaultLabelStyle);
            if (G.GetDebug())
                GUILayout.Label(task.GetOdds().ToString(), defaultLabelStyle);
            // A soloed task is forced unmuted with its odds recomputed on every pass, and its S
            // button is drawn yellow.
            if (task.GetSolo())
            {
                GUI.color = Color.yellow;
                task.SetMute(false);
                G.UpdateCurrentTaskOdds();
            }
            if (GUILayout.Button("S", buttonStyle, GUILayout.Width(36 * scale), GUILayout.Height(36 * scale)))
            {
                Debug.Log("S");
                if (G.GetQuizzing()) R.Beep(5);
                task.ToggleSolo();
                if (task.GetSolo())
                {
                    // Passes this task's index to G and R once it is soloed.
                    G.ClearTaskSolos(i);
                    R.SetWiseTask(i, true);
                }
                else
                {
                    R.Restore();
                }
            }
            // Back to the saved color so the mute button starts untinted.
            GUI.color = old;

            if (task.GetMute())
            {
                GUI.color = Color.red;
            }
            if (GUILayout.Button("M", buttonStyle, GUILayout.Width(36 * scale), GUILayout.Height(36 * scale)))
            {
                Debug.Log("M");
                if (G.GetQuizzing()) R.Beep(5);
                task.ToggleMute();
                // Task odds are recomputed right after the mute flips.
                G.UpdateCurrentTaskOdds();
            }
            GUI.color = old;

            GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();

        GUI.contentColor = Color.white;
        GUILayout.BeginHorizontal();
        // Reset clears every task's solo and mute. It recomputes task odds once per task, and a
        // cleared solo sends R back to the last clip.
        if (GUILayout.Button(clearLabel, buttonStyle, GUILayout.Height(44 * scale)))
        {
            bool soloed = false;
            for (int i = 0; i < I; i++)
            {
                Block task = G.tasks[i];
                if (task.GetSolo()) soloed = true;
                task.SetSolo(false);
                task.SetMute(false);
                G.UpdateCurrentTaskOdds();
            }
            // One Restore at most, after all tasks are cleared.
            if (soloed) R.Restore();
        }
        GUILayout.EndHorizontal();
        
		GUI.color = Color.clear;
		// Clicks landing on the body, outside every control, hide the panel and send false for
		// slot 2.
		if (GUI.Button(new Rect(0, 40, 2048, 2048), "")) {
            Hide();
        }

        // Placed last so the controls win their clicks; dragging works only in the title strip.
        GUI.DragWindow(titleBarRect);
    }
}
