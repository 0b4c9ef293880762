/*
 * Fires inspector-assigned UnityEvent arrays at the Awake, OnEnable and OnDisable lifecycle
 * points, and after a delay on request. For an object that is active at load, the Awake events run
 * before the OnEnable events. The delayed path works as in DelayedEventInvoker: Invoke by name or
 * a coroutine, and both end in TriggerDelayedEvent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace Gameplay
{
    public class OnActivitiveChange : MonoBehaviour
    {
        [SerializeField]
        private UnityEvent[] onEnableEvent;
        [SerializeField]
        private UnityEvent[] onDisableEvent;
        [SerializeField]
        private UnityEvent[] delayedEvent;
        [SerializeField]
        private UnityEvent[] awakeEvent;


        private void Awake()
        {
            for (int i = 0; i < awakeEvent.Length; i++)
            {
                awakeEvent[i].Invoke();
            }
        }

        private void OnEnable()
        {
            for (int i = 0; i < onEnableEvent.Length; i++)
            {
                onEnableEvent[i].Invoke();
            }
        }

        private void OnDisable()
        {
            for (int i = 0; i < onDisableEvent.Length; i++)
            {
                onDisableEvent[i].Invoke();
            }
        }

        /// <summary>
        /// Deactivating the object makes Unity call OnDisable, so onDisableEvent fires as a result.
        /// </summary>
        void DisableObject()
        {
            gameObject.SetActive(false);
        }

        public void InvokeDelayedEvent(float delayTime)
        {
            Invoke("TriggerDelayedEvent", delayTime);
        }

        public void InvokeCoroutineDelayFunction(float delayTime)
        {
            // Coroutines stop when the GameObject is deactivated, so this delayed event is dropped
            // if the object is hidden first, for example by DisableObject.
            StartCoroutine(CoroutineInvokeDelayFunction(delayTime));
        }

        private void TriggerDelayedEvent()
        {
            for (int i = 0; i < delayedEvent.Length; i++)
            {
                delayedEvent[i].Invoke();
            }
        }

        IEnumerator CoroutineInvokeDelayFunction(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            TriggerDelayedEvent();
        }
    }
}
