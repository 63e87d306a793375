// Stand-in for the Unity engine: UnityEngine.UI (Text, Image, Slider, Button) and UnityEngine.Events,
// as state: the host reads the texts and clicks the buttons.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray()) call();
        }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        /// <summary>Host side: the selected control, as the event system would keep it.</summary>
        public static Selectable current;

        public void Select() { current = this; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float m_Value;
        /// <summary>
        /// Plain fields here, so changing the range does not re-clamp the current value, unlike
        /// Unity, whose minValue and maxValue setters clamp it again.
        /// </summary>
        public float minValue;
        public float maxValue = 1f;
        /// <summary>
        /// Only stored: a new value never resizes the fill, unlike Unity, which moves fillRect's
        /// anchors to match the value.
        /// </summary>
        public RectTransform fillRect;
        public SliderEvent onValueChanged = new SliderEvent();

        /// <summary>Clamped to the range; a change calls the listeners.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (v == m_Value) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
