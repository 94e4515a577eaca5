/*
 * Type-keyed publish and subscribe hub in which each event type maps to one multicast delegate,
 * and Broadcast invokes it with the event value. Removal matches by delegate equality, so it needs
 * the same method and target that was added.
 */
using System;
using System.Collections.Generic;

namespace MaskRush
{
    internal class EventBus
    {
        internal void AddListener<TEvent>(Action<TEvent> callback)
        {
            var eventType = typeof(TEvent);
            // Adding the same callback twice makes it run twice per broadcast.
            _listeners[eventType] = _listeners.TryGetValue(eventType, out var existing)
                ? Delegate.Combine(existing, callback)
                : callback;
        }

        internal void RemoveListener<TEvent>(Action<TEvent> callback)
        {
            var eventType = typeof(TEvent);
            if (!_listeners.TryGetValue(eventType, out var existing)) return;
            var next = Delegate.Remove(existing, callback);
            // Delegate.Remove returns null once the last listener is gone, so the entry is
            // dropped.
            if (next == null)
                _listeners.Remove(eventType);
            else
                _listeners[eventType] = next;
        }

        internal void Broadcast<TEvent>(TEvent evt = default)
        {
            var eventType = typeof(TEvent);
            // A type with no listeners is ignored; evt defaults to null for reference types.
            if (!_listeners.TryGetValue(eventType, out var del)) return;
            (del as Action<TEvent>)?.Invoke(evt);
        }
        
        private readonly Dictionary<Type, Delegate> _listeners = new();
    }
}
