/*
 * Lets any code turn UI input on or off by toggling the scene's EventSystem through the static
 * Enable property.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class GameEventSystem : MonoBehaviour
{
    private static EventSystem eventSystem;

    /// <summary>
    /// Reading or writing this property throws NullReferenceException before Awake has run or after
    /// OnDestroy, because the static field is null then.
    /// </summary>
    public static bool Enable
    {
        get { return eventSystem.enabled; }
        set { eventSystem.enabled = value; }
    }

    #region mono
    void Awake()
    {
        eventSystem = GetComponent<EventSystem>();
        if (eventSystem == null)
        {
            Debug.LogError("Cannot get EventSystem Component!!!");
        }
    }

    void OnDestroy()
    {
        eventSystem = null;
    }
    #endregion
}
