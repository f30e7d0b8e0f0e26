using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the program for each test: the singletons cleared as in a new process, HOME
/// in a new temporary folder (PlayerPrefs and the Desktop quiz files), the repository's root as
/// the current folder, and the scene built by the start's own Host.
/// </summary>
static class App
{
    public static readonly List<string> log = new List<string>();
    public static string home;
    public static readonly string root;

    static App()
    {
        // The runner's threads hold the pool's few; Global.SetBlockClicks's timer needs one free.
        System.Threading.ThreadPool.SetMinThreads(8, 8);
        Application.logMessageReceived += (line, stackTrace, type) => log.Add(line);
        string dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Assets", "Resources", "XML", "local.xml")))
            dir = Path.GetDirectoryName(dir);
        Directory.SetCurrentDirectory(dir);
        root = dir;
    }

    /// <summary>Starts the program; again keeps HOME, as a second run on the same machine.</summary>
    public static Host Start(bool again = false)
    {
        if (!again)
        {
            home = Path.Combine(Path.GetTempPath(), "eq-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            Environment.SetEnvironmentVariable("HOME", home);
        }
        typeof(Global).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(Loader).GetProperty("instance").SetValue(null, null);
        typeof(Prefs).GetProperty("instance").SetValue(null, null);
        log.Clear();
        return Host.Start();
    }

    public static Global G => Global.GetInstance();

    /// <summary>The texts of what the last frame drew in the window of that title.</summary>
    public static List<string> Window(string title)
    {
        return Engine.drawn.Where(d => d.window == title && d.kind != "window").Select(d => d.text.Trim()).ToList();
    }

    public static List<string> Windows()
    {
        return Engine.drawn.Where(d => d.kind == "window").Select(d => d.text).ToList();
    }

    public static string Popup(Host host)
    {
        return host.scene.popup.enabled ? host.scene.popupText.text : null;
    }

    public static string Clip(Host host)
    {
        return host.scene.R.audioSource.clip.name;
    }

    /// <summary>Answers the clip that plays, rightly or wrongly, as a person clicks.</summary>
    public static void Answer(Host host, bool right)
    {
        int band = host.scene.R.GetLastEQRand();
        host.Do("click " + Scene.Bands[right ? band : (band + 1) % 10]);
    }
}
