using UnityEngine;
using UnityEngine.EventSystems;

namespace Publish.Common
{
    // Use this to enable or disable the EventSystem of the Canvas.
    public class CanvasEventSystem : MonoBehaviour
    {
        /// <summary>
        /// Static so Enable works without a reference. It holds the EventSystem of the instance
        /// that ran Awake most recently.
        /// </summary>
        static EventSystem eventSystem;

        /// <summary>
        /// Only valid while an instance is alive, since the field is null before Awake and after
        /// OnDestroy.
        /// </summary>
        public static bool Enable
        {
            get { return eventSystem.enabled; }
            set { eventSystem.enabled = value; }
        }

        void Awake()
        {
            eventSystem = GetComponent<EventSystem>();
            if (!eventSystem)
                Debug.LogError("Cannot get EventSystem Component!!!");
        }

        void OnDestroy()
        {
            //we need to reset static field otherwise pending enable statement for newly created Canvas getting called within seen-loaded method
            // Only this instance's own: a newer instance may already have run Awake.
            if (eventSystem == GetComponent<EventSystem>())
                eventSystem = null;
        }
    }
}
