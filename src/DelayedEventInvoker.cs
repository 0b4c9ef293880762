/*
 * Fires every UnityEvent in delayedEvent, in array order, after a delay in seconds. The delay is
 * started either through MonoBehaviour.Invoke by method name or through a coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class DelayedEventInvoker : MonoBehaviour
{
    public UnityEvent[] delayedEvent;

    public void InvokeDelayedEvent(float delayTime)
    {
        Invoke("TriggerDelayedEvent", delayTime);
    }

    /// <summary>
    /// The coroutine route stops with this object's other coroutines if its GameObject is
    /// deactivated before the wait ends, and then no event fires.
    /// </summary>
    public void InvokeCoroutineDelayFunction(float delayTime)
    {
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
