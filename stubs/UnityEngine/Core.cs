// Stands in for Unity's core services: Debug, Application, SystemInfo, Screen, Time, Random,
// PlayerPrefs and Resources, and the value types Vector2, Vector3, Color and Rect.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum LogType { Log, Exception }

    public static class Debug
    {
        public static void Log(object message)
        {
            string text = message == null ? "Null" : message.ToString();
            System.Console.WriteLine(text);
            Application.Log(text, "", LogType.Log);
        }

        public static void LogException(Exception exception)
        {
            string text = exception.GetType().FullName + ": " + exception.Message;
            System.Console.WriteLine(text + Environment.NewLine + exception.StackTrace);
            Application.Log(text, exception.StackTrace ?? "", LogType.Exception);
        }
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Always LinuxPlayer in this stub, unlike Unity, which reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        /// <summary>
        /// There is no browser or mail client here: the URL is printed and kept in Engine.openedURL.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.openedURL = url;
            System.Console.WriteLine("OpenURL: " + url);
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                foreach (string path in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                {
                    if (File.Exists(path))
                        return File.ReadAllText(path).Trim();
                }
                return Environment.MachineName;
            }
        }
    }

    /// <summary>The host sets the screen's size before it loads the scene.</summary>
    public static class Screen
    {
        /// <summary>
        /// Settable here, unlike Unity, where Screen.width and Screen.height are read-only.
        /// </summary>
        public static int width { get; set; } = 1000;
        public static int height { get; set; } = 800;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>An int from min up to but not including max; min when max is not above it.</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    /// <summary>
    /// Kept as JSON in $HOME/.playerprefs.json, so the settings outlast a run.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Environment.GetEnvironmentVariable("HOME") ?? Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".playerprefs.json");

        private static Dictionary<string, string> Values()
        {
            string path = FilePath;
            if (loadedFrom != path)
            {
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                loadedFrom = path;
            }
            return values;
        }

        public static string GetString(string key, string defaultValue)
        {
            return Values().TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values()));
        }
    }

    /// <summary>
    /// Loads Assets/Resources/&lt;path&gt;.wav as an AudioClip and .png as a Sprite, from the
    /// current folder; null when there is no such file.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine("Assets", "Resources", path);
            if (File.Exists(file + ".wav"))
                return AudioClip.FromWav(path, File.ReadAllBytes(file + ".wav"));
            if (File.Exists(file + ".png"))
                return new Sprite { name = path };
            if (File.Exists(file + ".xml"))
                return new TextAsset { name = path, text = File.ReadAllText(file + ".xml") };
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        /// <summary>Nothing is held beyond the object itself, which the collector frees.</summary>
        public static void UnloadAsset(Object assetToUnload)
        {
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0, 1);
        public static Color green => new Color(0, 1, 0, 1);
        public static Color yellow => new Color(1, 0.92f, 0.016f, 1);
        public static Color grey => new Color(0.5f, 0.5f, 0.5f, 1);
        public static Color white => new Color(1, 1, 1, 1);
        public static Color clear => new Color(0, 0, 0, 0);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})", r, g, b, a);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }
}
