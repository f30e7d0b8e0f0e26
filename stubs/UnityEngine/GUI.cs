// Stands in for Unity's immediate-mode GUI (GUI, GUILayout and their styles). Nothing is
// rendered: each control is recorded for the frame through Engine, and a pending press makes the
// matching button return true or the matching toggle return its flipped value.
using System;

namespace UnityEngine
{
    public enum ImagePosition { ImageLeft, ImageOnly }

    public class GUIContent
    {
        public string text;
        public string tooltip;

        public GUIContent(string text, string tooltip)
        {
            this.text = text;
            this.tooltip = tooltip;
        }
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public class GUIStyle
    {
        public int fontSize;
        public ImagePosition imagePosition;
        public RectOffset padding = new RectOffset();
        public RectOffset border = new RectOffset();
        public RectOffset overflow = new RectOffset();
        public RectOffset margin = new RectOffset();

        public GUIStyle(string styleName)
        {
        }

        /// <summary>
        /// Only the font size and image position are copied and the four offsets stay new and zero,
        /// unlike Unity, where the copy takes every setting of the other style.
        /// </summary>
        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            imagePosition = other.imagePosition;
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle("label") { fontSize = 12 };
    }

    public sealed class GUILayoutOption
    {
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public static Color color = Color.white;
        public static Color contentColor = Color.white;
        public static GUISkin skin { get; } = new GUISkin();

        public static bool Button(Rect position, Texture image)
        {
            return Engine.Control("button", image == null ? "" : image.name);
        }

        public static bool Button(Rect position, string text)
        {
            return Engine.Control("button", text);
        }

        /// <summary>No pointer drags windows here.</summary>
        public static void DragWindow(Rect position)
        {
        }
    }

    public static class GUILayout
    {
        private static readonly GUILayoutOption option = new GUILayoutOption();

        public sealed class AreaScope : IDisposable
        {
            public AreaScope(Rect screenRect)
            {
            }

            public void Dispose()
            {
            }
        }

        /// <summary>
        /// The rect comes back unchanged, unlike Unity, where GUILayout.Window returns it resized
        /// to fit the window's content.
        /// </summary>
        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, GUIStyle style)
        {
            Engine.QueueWindow(id, func, text);
            return screenRect;
        }

        public static bool Button(Texture image, params GUILayoutOption[] options)
        {
            return Engine.Control("button", image == null ? "" : image.name);
        }

        public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return Engine.Control("button", text);
        }

        public static bool Button(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return Engine.Control("button", content.text);
        }

        public static bool Toggle(bool value, GUIContent content, GUIStyle style, params GUILayoutOption[] options)
        {
            return Toggle(value, content.text, style, options);
        }

        public static bool Toggle(bool value, string text, GUIStyle style, params GUILayoutOption[] options)
        {
            return Engine.Control("toggle", text, value) ? !value : value;
        }

        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options)
        {
            Engine.Control("label", text);
        }

        public static void BeginHorizontal(params GUILayoutOption[] options)
        {
        }

        public static void EndHorizontal()
        {
        }

        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
        {
            return scrollPosition;
        }

        public static void EndScrollView()
        {
        }

        public static void Space(float pixels)
        {
        }

        /// <summary>
        /// Each option is the one shared object and its argument is dropped, unlike Unity, which
        /// builds a new option holding the size or flag.
        /// </summary>
        public static GUILayoutOption Width(float width) => option;
        public static GUILayoutOption Height(float height) => option;
        public static GUILayoutOption ExpandWidth(bool expand) => option;
        public static GUILayoutOption ExpandHeight(bool expand) => option;
    }
}
