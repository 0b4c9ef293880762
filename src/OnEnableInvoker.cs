/*
 * Fires each enableEvent in array order whenever Unity calls OnEnable, including the first
 * activation.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class OnEnableInvoker : MonoBehaviour
{
    public UnityEvent[] enableEvent;

    void OnEnable()
    {
        for (int i = 0; i < enableEvent.Length; i++)
        {
            enableEvent[i].Invoke();
        }
    }
}
