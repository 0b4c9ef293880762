// Stands in for Unity's UnityEngine.EventSystems: EventSystem and EventTrigger; a test fires a trigger with StandInFire.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour { }

    public class BaseEventData
    {
        /// <summary>
        /// The event system argument is discarded, whereas Unity's BaseEventData keeps it.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public enum EventTriggerType { PointerDown }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public void StandInFire(EventTriggerType type)
        {
            foreach (Entry e in triggers.ToArray())
                if (e.eventID == type) e.callback.Invoke(new BaseEventData(null));
        }
    }
}
