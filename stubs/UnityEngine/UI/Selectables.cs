// Stands in for Unity's UnityEngine.UI controls (Button, Toggle, InputField, ScrollRect, GraphicRaycaster).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : MonoBehaviour
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool state = true;

        // Setting a new value tells the listeners, as Unity does.
        public bool isOn
        {
            get => state;
            set { if (state == value) return; state = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class ScrollRect : MonoBehaviour { }

    public class GraphicRaycaster : MonoBehaviour { }
}
