using System;
using System.Collections.Generic;
using Common.Utilities;
using UnityEngine;

/// <summary>
/// Back press (Escape) handling. The first use makes the Singleton object, which polls Escape each
/// frame and calls the newest listener whose object is still active.
/// </summary>
public class ApplicationHandler : Singleton<ApplicationHandler>
{
    private readonly List<KeyValuePair<Action, GameObject>> listeners = new List<KeyValuePair<Action, GameObject>>();
    private bool isAllowBack = true;

    /// <summary>
    /// While false, Escape calls no listener.
    /// </summary>
    public static bool IsAllowBack
    {
        get { return Instance.isAllowBack; }
        set { Instance.isAllowBack = value; }
    }

    /// <summary>
    /// Registering the same action and object again moves it to the top instead of adding a copy.
    /// </summary>
    public static void AddBackPressListenner(Action onBack, GameObject owner)
    {
        var list = Instance.listeners;
        list.RemoveAll(listener => listener.Key == onBack && listener.Value == owner);
        list.Add(new KeyValuePair<Action, GameObject>(onBack, owner));
    }

    private void Update()
    {
        if (!isAllowBack || !Input.GetKeyDown(KeyCode.Escape))
        {
            return;
        }

        // Listeners whose object is destroyed or hidden are dropped; they register again on enable.
        for (int i = listeners.Count - 1; i >= 0; i--)
        {
            if (listeners[i].Value != null && listeners[i].Value.activeInHierarchy)
            {
                listeners[i].Key();
                return;
            }

            listeners.RemoveAt(i);
        }
    }
}
