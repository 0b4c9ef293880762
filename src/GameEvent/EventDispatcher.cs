/*
 * Keeps, for each event type, one multicast delegate built from its listeners and invokes it
 * synchronously on Dispatch. Listeners are keyed by the exact static type T, so they are found
 * only when the event is dispatched as that same T.
 */
using System;
using System.Collections.Generic;
using Common.Utilities;
using GameEvent.Contracts;

namespace GameEvent
{
    /// <summary>
    /// Delivers each game event, synchronously, to the listeners added for its type.
    /// </summary>
    public class EventDispatcher : Singleton<EventDispatcher>
    {
        private readonly Dictionary<Type, Delegate> listeners = new Dictionary<Type, Delegate>();

        public void AddListener<T>(Action<T> listener) where T : IGameEvent
        {
            // A missing key leaves current null, and Combine(null, listener) is just listener.
            listeners.TryGetValue(typeof(T), out Delegate current);
            listeners[typeof(T)] = Delegate.Combine(current, listener);
        }

        public void RemoveListener<T>(Action<T> listener) where T : IGameEvent
        {
            if (listeners.TryGetValue(typeof(T), out Delegate current))
            {
                // Remove drops the last matching entry; removing the only listener stores null,
                // which Dispatch skips.
                listeners[typeof(T)] = Delegate.Remove(current, listener);
            }
        }

        public void Dispatch<T>(T gameEvent) where T : IGameEvent
        {
            if (listeners.TryGetValue(typeof(T), out Delegate current))
            {
                ((Action<T>) current)?.Invoke(gameEvent);
            }
        }
    }
}
