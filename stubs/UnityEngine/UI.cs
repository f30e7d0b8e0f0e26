// Stands in for Unity's uGUI (Canvas, Button, Image), UnityEvent and TextMesh Pro's text and
// input fields. A listener that throws is printed and the others still run.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (UnityAction call in calls.ToArray())
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                try
                {
                    call(arg0);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// Derives straight from Behaviour, unlike Unity's Button, which is a MonoBehaviour through
    /// Selectable.
    /// </summary>
    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable { get; set; } = true;
        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();
    }

    public class Image : Behaviour
    {
        public Color color { get; set; } = Color.white;
        public Sprite sprite { get; set; }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Behaviour
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : UnityEngine.Behaviour
    {
        public class SubmitEvent : UnityEvent<string>
        {
        }

        public string text { get; set; } = "";
        public SubmitEvent onSubmit { get; } = new SubmitEvent();
    }
}
