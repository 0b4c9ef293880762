/*
 * Fires each disableEvent in array order whenever Unity calls OnDisable on this component.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
public class OnDisableInvoker : MonoBehaviour
{
    public UnityEvent[] disableEvent;

    void OnDisable()
    {
        for (int i = 0; i < disableEvent.Length; i++)
        {
            disableEvent[i].Invoke();
        }
    }

}
