// Stands in for the Unity player loop. This is the host's side of the stand-in: it loads a scene,
// runs frames (Start, FixedUpdate, Update, coroutines, OnGUI), records what IMGUI draws, and
// delivers clicks, typed text and input actions as the engine's event system would.
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection;
using System.Threading;
using TMPro;
using UnityEngine.InputSystem;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// One control that IMGUI drew in the last frame: its window title (null on the bare
        /// screen), its kind (window, button, toggle, label), its text, tint and toggle state.
        /// </summary>
        public sealed class Drawn
        {
            public string window;
            public string kind;
            public string text;
            public Color color;
            public bool on;
        }

        /// <summary>
        /// As in Unity, an await on the main thread resumes there: what is posted from any thread
        /// runs in the next frame, after Update.
        /// </summary>
        private sealed class MainThreadContext : SynchronizationContext
        {
            internal readonly ConcurrentQueue<(SendOrPostCallback, object)> posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

            public override void Post(SendOrPostCallback d, object state)
            {
                posted.Enqueue((d, state));
            }
        }

        private static readonly MainThreadContext context = new MainThreadContext();
        private static readonly List<Component> components = new List<Component>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Object> toDestroy = new List<Object>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        private static readonly List<(string title, int id, GUI.WindowFunction function)> windows = new List<(string, int, GUI.WindowFunction)>();
        private static List<Drawn> drawing = new List<Drawn>();
        private static bool loading;
        private static int frameCount;
        private static string currentWindow;
        private static string pressText;
        private static int pressNumber;
        private static int pressSeen;

        /// <summary>The controls drawn in the last frame, in drawing order.</summary>
        public static List<Drawn> drawn { get; private set; } = new List<Drawn>();
        /// <summary>Whether the last Press found its control.</summary>
        public static bool pressLanded { get; private set; }
        /// <summary>The last URL that Application.OpenURL was given.</summary>
        public static string openedURL { get; internal set; }

        /// <summary>
        /// Loads a fresh scene: build creates the GameObjects, adds their components and sets their
        /// inspector fields; then Awake and OnEnable run for every component, as after a scene
        /// load. Whatever an earlier load left is unloaded first.
        /// </summary>
        public static void LoadScene(Action build)
        {
            foreach (Component old in components.ToArray())
                Unload(old);
            components.Clear();
            coroutines.Clear();
            toDestroy.Clear();
            drawn = new List<Drawn>();
            openedURL = null;
            Time.time = 0;
            SynchronizationContext.SetSynchronizationContext(context);
            loading = true;
            try
            {
                build();
            }
            finally
            {
                loading = false;
            }
            foreach (Component component in components.ToArray())
                Awaken(component);
            DestroyPending();
        }

        /// <summary>
        /// One frame of deltaTime seconds.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            Each(behaviour =>
            {
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            });
            Each(behaviour => Call(behaviour, "FixedUpdate"));
            Each(behaviour => Call(behaviour, "Update"));

            SynchronizationContext.SetSynchronizationContext(context);
            for (int n = context.posted.Count; n > 0 && context.posted.TryDequeue(out var post); n--)
            {
                try
                {
                    post.Item1(post.Item2);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            foreach (Coroutine coroutine in coroutines.ToArray())
            {
                if (!coroutine.stopped && coroutine.steppedFrame < frameCount && Ready(coroutine))
                    Step(coroutine);
            }
            coroutines.RemoveAll(c => c.stopped);

            drawing = new List<Drawn>();
            pressSeen = 0;
            Each(behaviour =>
            {
                currentWindow = null;
                GUI.color = Color.white;
                Call(behaviour, "OnGUI");
                RunWindows();
            });
            drawn = drawing;
            pressText = null;
            DestroyPending();
        }

        /// <summary>
        /// Clicks, in the next frame, the number-th (from 1) IMGUI button or toggle whose text (a
        /// texture's name for a texture button) is text, blanks aside.
        /// </summary>
        public static void Press(string text, int number)
        {
            pressText = text.Trim();
            pressNumber = number;
            pressLanded = false;
        }

        /// <summary>A pointer click on a uGUI button: nothing while it is not interactable.</summary>
        public static void Click(Button button)
        {
            if (button.interactable && button.enabled)
                button.onClick.Invoke();
        }

        /// <summary>Types text into the field and submits it.</summary>
        public static void Type(TMP_InputField field, string text)
        {
            field.text = text;
            field.onSubmit.Invoke(text);
        }

        /// <summary>
        /// Performs every enabled input action of that name with the values (x, y), or with none
        /// releases it.
        /// </summary>
        public static void Act(string action, params float[] values)
        {
            foreach (InputAction inputAction in InputAction.enabledActions.ToArray())
            {
                if (inputAction.name == action)
                    inputAction.Deliver(values);
            }
        }

        internal static void Added(Component component)
        {
            components.Add(component);
            if (!loading)
                Awaken(component);
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null)
                toDestroy.Add(obj);
        }

        internal static void Call(Behaviour behaviour, string message)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), message);
            if (method == null || method.GetParameters().Length != 0)
                return;
            try
            {
                ((Action)Delegate.CreateDelegate(typeof(Action), behaviour, method))();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static MethodInfo FindMethod(System.Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found))
                return found;
            for (System.Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
            methods[(type, name)] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine, string methodName)
        {
            Coroutine coroutine = new Coroutine(owner, routine, methodName);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine coroutine in coroutines)
            {
                if (coroutine.owner == owner && (methodName == null || coroutine.methodName == methodName))
                    coroutine.stopped = true;
            }
        }

        /// <summary>
        /// Records one IMGUI control and says whether the pending press clicks it.
        /// </summary>
        internal static bool Control(string kind, string text, bool on = false)
        {
            bool hit = false;
            if (kind != "label" && pressText != null && (text ?? "").Trim() == pressText)
            {
                pressSeen++;
                hit = pressSeen == pressNumber;
                if (hit)
                    pressLanded = true;
            }
            drawing.Add(new Drawn { window = currentWindow, kind = kind, text = text ?? "", color = GUI.color, on = kind == "toggle" ? on != hit : on });
            return hit;
        }

        /// <summary>
        /// GUILayout.Window queues its function, which runs once the caller's OnGUI has returned.
        /// </summary>
        internal static void QueueWindow(int id, GUI.WindowFunction function, string title)
        {
            windows.Add((title, id, function));
        }

        private static void RunWindows()
        {
            var queued = windows.ToArray();
            windows.Clear();
            foreach (var window in queued)
            {
                currentWindow = window.title;
                GUI.color = Color.white;
                drawing.Add(new Drawn { window = window.title, kind = "window", text = window.title, color = Color.white });
                try
                {
                    window.function(window.id);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            currentWindow = null;
        }

        /// <summary>
        /// Runs for each script that is enabled and not destroyed when its turn comes, in load
        /// order; scripts added meanwhile wait for the next pass.
        /// </summary>
        private static void Each(Action<Behaviour> run)
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour behaviour && behaviour.enabled && !behaviour.destroyed)
                    run(behaviour);
            }
        }

        private static void Awaken(Component component)
        {
            if (!(component is Behaviour behaviour))
                return;
            behaviour.awake = true;
            Call(behaviour, "Awake");
            if (behaviour.enabled && !behaviour.destroyed)
                Call(behaviour, "OnEnable");
        }

        private static bool Ready(Coroutine coroutine)
        {
            if (coroutine.current is WaitForSeconds)
                return Time.time >= coroutine.resumeAt;
            if (coroutine.current is AsyncOperation operation)
                return operation.isDone;
            return true;
        }

        private static void Step(Coroutine coroutine)
        {
            coroutine.steppedFrame = frameCount;
            bool more;
            try
            {
                more = coroutine.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                coroutine.stopped = true;
                return;
            }
            coroutine.current = coroutine.routine.Current;
            if (coroutine.current is WaitForSeconds wait)
                coroutine.resumeAt = Time.time + wait.seconds;
        }

        private static void Unload(Component component)
        {
            if (component is Behaviour behaviour && behaviour.awake && behaviour.enabled && !behaviour.destroyed)
                Call(behaviour, "OnDisable");
            component.destroyed = true;
        }

        private static void DestroyPending()
        {
            foreach (Object obj in toDestroy.ToArray())
            {
                List<Component> doomed = obj is GameObject gameObject ? new List<Component>(gameObject.components) : new List<Component> { obj as Component };
                foreach (Component component in doomed)
                {
                    if (component == null || component.destroyed)
                        continue;
                    Unload(component);
                    component.gameObject.components.Remove(component);
                    components.Remove(component);
                    if (component is MonoBehaviour owner)
                        StopCoroutines(owner, null);
                }
            }
            toDestroy.Clear();
        }
    }
}
