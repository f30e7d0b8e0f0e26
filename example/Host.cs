/*
 * Turns text commands into input for the loaded scene and reports what it shows. Start builds the
 * scene and settles it. Each Do parses one line and hands it to Engine's Click, Type, Press or
 * Act. It then runs Settle, which sleeps 15 ms between frames and passes the measured gap as
 * deltaTime, so about 0.2 s of game time follows each command. Wait instead runs fixed 0.02 s
 * frames at once. Show reads Engine.drawn, which holds only the latest frame's controls, plus live
 * component state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part: loads the scene, turns the start's commands into clicks, typing, presses
/// and input, and runs frames. After each command frames run for 0.2 s of real time, so that the
/// scripts' 0.1 s click block lands as it would for a person.
/// </summary>
public class Host
{
    /// <summary>
    /// Frame length used by Wait and by the single frame that Press runs.
    /// </summary>
    private const float step = 0.02f;

    public readonly Scene scene;

    private Host(Scene scene)
    {
        this.scene = scene;
    }

    public static Host Start()
    {
        // Set before the scene loads, because Console.Awake scales its window from Screen.width
        // during the load; a width of 1000 gives a scale of 1.
        Screen.width = 1000;
        Screen.height = 800;
        // A desktop player's machine has a Desktop folder, and .NET names it only when it exists.
        Directory.CreateDirectory(Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? "", "Desktop"));
        Host host = new Host(Scene.Build());
        // Start methods and the first OnGUI run only inside a frame, so settling here fills
        // Engine.drawn before the first command arrives.
        host.Settle();
        return host;
    }

    /// <summary>
    /// Runs one command line and then the settling frames. Returns false for quit.
    /// </summary>
    public bool Do(string line)
    {
        // Runs of spaces collapse into one separator, and a blank line returns true without
        // settling.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return true;
        string rest = words.Length > 1 ? string.Join(" ", words.Skip(1)) : "";
        switch (words[0])
        {
            case "quit":
                return false;
            case "click":
                if (scene.buttons.TryGetValue(rest, out Button button))
                    Engine.Click(button);
                else
                    Say("no button '" + rest + "'");
                break;
            case "type":
                // The field is the second word and the text is all the rest, so "type Quiz 440"
                // submits "440" to Quiz; with no text, an empty string is still submitted.
                string field = words.Length > 1 ? words[1] : "";
                string text = words.Length > 2 ? string.Join(" ", words.Skip(2)) : "";
                if (scene.fields.ContainsKey(field))
                    Engine.Type(scene.fields[field], text);
                else
                    Say("no field '" + field + "'");
                break;
            case "press":
                Press(words.Skip(1).ToList());
                break;
            case "act":
                // "act Move 1 0" calls Act("Move", 1, 0); a word that is not a number makes Number
                // throw out of Do.
                Engine.Act(rest.Split(' ')[0], words.Skip(2).Select(Number).ToArray());
                break;
            case "wait":
                Wait(Number(rest));
                break;
            case "show":
                // Printed before Settle, so it shows the frame left behind by the previous
                // command.
                System.Console.Write(Show());
                break;
            default:
                Say("unknown command '" + words[0] + "'");
                break;
        }
        Settle();
        return true;
    }

    /// <summary>
    /// Lets game time pass in frames of 0.02 s, without waiting for the clock.
    /// </summary>
    public void Wait(float seconds)
    {
        // Stopping half a step early absorbs float drift: Wait(0.1) runs exactly 5 frames,
        // Wait(0.01) runs none and Wait(0.011) runs one.
        for (float passed = 0; passed < seconds - step / 2; passed += step)
            Engine.Frame(step);
    }

    /// <summary>
    /// The screen as text: IMGUI windows and controls, popup, background, audio, target text,
    /// disabled band buttons and the player.
    /// </summary>
    public string Show()
    {
        StringBuilder screen = new StringBuilder();
        screen.AppendLine("-- screen");
        foreach (Engine.Drawn drawn in Engine.drawn)
        {
            if (drawn.kind == "window")
                screen.AppendLine("-- window " + drawn.text);
            else if (drawn.kind == "label" && drawn.text.Trim() != "")
                screen.AppendLine("   " + drawn.text.Trim());
            else if (drawn.kind == "button")
                screen.AppendLine("   [" + (drawn.text == "" ? "empty area" : drawn.text) + "]" + Tint(drawn.color));
            else if (drawn.kind == "toggle")
                screen.AppendLine("   " + (drawn.on ? "[x] " : "[ ] ") + drawn.text.Trim());
        }
        screen.AppendLine("popup: " + (scene.popup.enabled ? scene.popupText.text : "(hidden)"));
        screen.AppendLine("background: " + Name(scene.background.color) + ", image " + (scene.background.sprite == null ? "none" : scene.background.sprite.name));
        RandWeight R = scene.R;
        foreach (var source in new[] { ("audio", R.audioSource), ("beep", R.beepSource), ("cheer", R.cheerSource), ("jeer", R.jeerSource), ("hint", R.hintSource) })
        {
            AudioClip clip = source.Item2.clip;
            screen.AppendLine(source.Item1 + ": " + (clip == null ? "no clip" : clip.name) + (source.Item2.isPlaying ? " playing" : " stopped") + string.Format(CultureInfo.InvariantCulture, ", volume {0:0.00}", source.Item2.volume));
        }
        screen.AppendLine("quiz canvas: " + (scene.quizCanvas.enabled ? "shown" : "hidden") + ", target " + scene.target.text + ", Submit " + (scene.buttons["Submit"].interactable ? "enabled" : "disabled"));
        // Pairs each band name with the button at the same index, which relies on BH.buttons being
        // built in Bands order.
        IEnumerable<string> disabled = Scene.Bands.Where((band, i) => !scene.BH.buttons[i].interactable);
        screen.AppendLine("disabled bands: " + (disabled.Any() ? string.Join(" ", disabled) : "none"));
        screen.AppendLine("player: position " + scene.player.position + ", rotation " + scene.player.eulerAngles);
        return screen.ToString();
    }

    private void Press(List<string> words)
    {
        int number = 1;
        // A trailing integer picks which match to click: "press Quiz 2" clicks the second control
        // whose text is Quiz, while "press 3" alone looks for the third non-label control with
        // empty text.
        if (words.Count > 0 && int.TryParse(words[words.Count - 1], out int n))
        {
            number = n;
            words.RemoveAt(words.Count - 1);
        }
        string text = string.Join(" ", words);
        Engine.Press(text, number);
        // Engine.Press only arms the click; this frame's OnGUI delivers it, and pressLanded is
        // read straight after.
        Engine.Frame(step);
        if (!Engine.pressLanded)
            Say("nothing to press: '" + text + "' " + number);
    }

    private void Settle()
    {
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        // Because deltaTime is the measured gap, Time.time advances by the real elapsed time, a
        // little over 0.2 s, so a 0.1 s WaitForSeconds resumes within one settle.
        while (clock.Elapsed.TotalSeconds < 0.2)
        {
            Thread.Sleep(15);
            double now = clock.Elapsed.TotalSeconds;
            Engine.Frame((float)(now - last));
            last = now;
        }
    }

    private static float Number(string word)
    {
        // Invariant culture makes "0.5" parse the same whatever the machine's locale.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static void Say(string text)
    {
        System.Console.WriteLine("host: " + text);
    }

    private static string Tint(Color color)
    {
        return color.Equals(Color.white) || color.Equals(Color.clear) ? "" : " " + Name(color);
    }

    private static string Name(Color color)
    {
        // Compares for exact equality with Unity's named colours; any other colour prints through
        // Color.ToString.
        foreach (var named in new[] { ("white", Color.white), ("red", Color.red), ("green", Color.green), ("yellow", Color.yellow), ("grey", Color.grey), ("clear", Color.clear) })
        {
            if (color.Equals(named.Item2))
                return named.Item1;
        }
        return color.ToString();
    }
}
