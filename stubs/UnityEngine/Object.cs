// Stands in for Unity's object model: Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour and coroutines. The lifecycle itself is driven by Engine.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// No equality operator is defined here, so a destroyed object does not compare equal to null
    /// as it does in Unity.
    /// </summary>
    public class Object
    {
        public string name { get; set; } = "";

        public static void Destroy(Object obj)
        {
            Engine.Destroy(obj);
        }

        /// <summary>
        /// Only one scene is ever loaded here, so every object already lives for the whole run.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        /// <summary>
        /// Unity adds the type in parentheses after the name; here the name alone is returned.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            // The name is copied once, so renaming the GameObject later doesn't rename its
            // components, unlike Unity, where a component's name is the GameObject's.
            component.name = name;
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found)
                    return found;
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : class
        {
            T own = GetComponent<T>();
            if (own != null)
                return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                    return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal bool destroyed;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : class
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : class
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        private Transform parent;

        /// <summary>
        /// The position is not relative to the parent, so children don't follow a moved parent as
        /// they do in Unity.
        /// </summary>
        public Vector3 position { get; set; }
        /// <summary>
        /// The rotation as Euler angles in degrees, each kept in 0..360.
        /// </summary>
        public Vector3 eulerAngles { get; set; }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// Space.Self would turn the translation by the rotation first; the scripts only move in
        /// world space.
        /// </summary>
        public void Translate(Vector3 translation, Space relativeTo)
        {
            position = position + translation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            // The angles are added axis by axis and relativeTo is ignored, unlike Unity, which
            // composes the turn as a rotation in the given space.
            eulerAngles = new Vector3(Wrap(eulerAngles.x + xAngle), Wrap(eulerAngles.y + yAngle), Wrap(eulerAngles.z + zAngle));
        }

        private static float Wrap(float degrees)
        {
            degrees %= 360f;
            return degrees < 0 ? degrees + 360f : degrees;
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;
        internal bool awake;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                    return;
                isEnabled = value;
                if (awake && !destroyed)
                    Engine.Call(this, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Engine.StartCoroutine(this, routine, null);
        }

        /// <summary>
        /// Starts the coroutine method of that name, private ones too.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Engine.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.Log("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.StopCoroutines(this, methodName);
        }

        public void StopAllCoroutines()
        {
            Engine.StopCoroutines(this, null);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private volatile bool done;

        public bool isDone
        {
            get { return done; }
            internal set { done = value; }
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        internal object current;
        internal float resumeAt;
        internal int steppedFrame;
        internal bool stopped;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
        }
    }
}
