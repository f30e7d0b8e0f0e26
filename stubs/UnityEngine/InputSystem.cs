// Stands in for Unity's Input System: actions and maps with no bindings; Engine.Act delivers a
// value (or a release) to the enabled actions of a given name.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        internal static readonly List<InputAction> enabledActions = new List<InputAction>();

        public struct CallbackContext
        {
            internal float[] values;

            public T ReadValue<T>() where T : struct
            {
                return InputValue.Convert<T>(values);
            }
        }

        public string name { get; }

        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public InputAction(string name)
        {
            this.name = name;
        }

        public void Enable()
        {
            if (!enabledActions.Contains(this))
                enabledActions.Add(this);
        }

        public void Disable()
        {
            enabledActions.Remove(this);
        }

        /// <summary>Values perform the action; none release it.</summary>
        internal void Deliver(float[] values)
        {
            CallbackContext context = new CallbackContext { values = values };
            try
            {
                if (values.Length > 0)
                    performed?.Invoke(context);
                else
                    canceled?.Invoke(context);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }

    public class InputActionMap
    {
        private readonly List<InputAction> actions = new List<InputAction>();

        /// <summary>
        /// The name is dropped, unlike Unity, where the map keeps it as its name.
        /// </summary>
        public InputActionMap(string name)
        {
        }

        public InputAction AddAction(string name)
        {
            InputAction action = new InputAction(name);
            actions.Add(action);
            return action;
        }

        public void Enable()
        {
            actions.ForEach(a => a.Enable());
        }

        public void Disable()
        {
            actions.ForEach(a => a.Disable());
        }
    }

    public class InputValue
    {
        private readonly float[] values;

        internal InputValue(float[] values)
        {
            this.values = values;
        }

        public T Get<T>() where T : struct
        {
            return Convert<T>(values);
        }

        /// <summary>A Vector2 takes (x, y), a float takes x; missing values read as 0.</summary>
        internal static T Convert<T>(float[] values) where T : struct
        {
            float x = values != null && values.Length > 0 ? values[0] : 0f;
            float y = values != null && values.Length > 1 ? values[1] : 0f;
            if (typeof(T) == typeof(Vector2))
                return (T)(object)new Vector2(x, y);
            if (typeof(T) == typeof(float))
                return (T)(object)x;
            throw new InvalidOperationException("Cannot read a value of type " + typeof(T).Name);
        }
    }
}
