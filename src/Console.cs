/*
 * Collects the text of each log message received while the component is enabled and, when shown,
 * draws the lines in a draggable scrolling IMGUI window. OnEnable and OnDisable attach and detach
 * HandleLog. Awake fixes the window rectangle from the screen size, and OnGUI builds its styles
 * lazily the first time it draws.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Floating "Console" window that ToolbarX opens in debug mode. It keeps every line the log
/// brings; Loader clears them when a quiz loads.
/// </summary>
public class Console : MonoBehaviour
{
    private List<string> lines = new List<string>();
    private Vector2 scrollPosition;
    private bool show = false;
    private const int margin = 8;
    private Rect windowRect;
    /// <summary>
    /// A 40 px strip wider than any window, so dragging works across the whole title row.
    /// </summary>
    private Rect titleBarRect = new Rect(0, 0, 10000, 20 * 2);

    private GUIStyle defaultLabelStyle;
    private GUIStyle windowStyle;
    private float scale = 1.0f;
    private int icon_width;
    private int font_size;

    void Awake()
    {
        Debug.Log("Console::Awake");
        int width = Screen.width;
        // At 1000 px wide this gives scale 1, icon_width 44 and font_size 20; integer division
        // truncates, so 1280 px gives icon_width 56. The window then sits at x 272 and y 66, is
        // 444 wide and, on an 800 px screen, 702 tall.
        scale = width / (float)1000;
        icon_width = 44 * width / 1000;
        font_size = 20 * width / 1000;

        // Right of the side panels, below the toolbar row.
        windowRect = new Rect(margin + 256 * scale + margin, margin + icon_width + 14 * scale, 444 * scale, Screen.height - (margin + icon_width + 14 * scale) - 32);
    }

    void OnEnable()
    {
        Application.logMessageReceived += HandleLog;
    }

    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }

    void HandleLog(string condition, string stackTrace, LogType type)
    {
        // Only the message is kept; the stack trace and log type are dropped.
        lines.Add(condition);
    }

    public void Reset()
    {
        lines.Clear();
    }

    public void SetShow(bool b)
    {
        show = b;
    }

    public void ShowHide()
    {
        show = !show;
    }

    void OnGUI()
    {
        if (!show)
            return;

        if (windowStyle == null)
        {
            windowStyle = new GUIStyle("Window");
            windowStyle.fontSize = font_size;
            windowStyle.padding.top = font_size + 4;
        }

        if (defaultLabelStyle == null)
        {
            defaultLabelStyle = new GUIStyle(GUI.skin.label);
            defaultLabelStyle.fontSize = font_size;
            defaultLabelStyle.padding.left = 4;
            defaultLabelStyle.margin.left = font_size - 8;
        }

        // Storing the returned rectangle keeps the window where it was dragged.
        windowRect = GUILayout.Window(765432, windowRect, ConsoleWindow, "Console", windowStyle);
    }

    void ConsoleWindow(int windowID)
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);
        foreach (string line in lines)
        {
            GUILayout.Label(line, defaultLabelStyle);
        }
        GUILayout.EndScrollView();

        GUI.DragWindow(titleBarRect);
    }
}
