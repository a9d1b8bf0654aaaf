/*
 * Keeps one combined delegate per string key in a static dictionary shared by the whole program,
 * so Add, Remove and Trigger for one key need the same argument type.
 */
using System;
using System.Collections.Generic;

namespace QuateDor.ZHouse.Unity.Common
{
    /// <summary>
    /// Listeners keyed by a string; Trigger calls every listener of the key.
    /// </summary>
    public static class EventDispatcher
    {
        private static readonly Dictionary<string, Delegate> Listeners = new Dictionary<string, Delegate>();

        public static void Add<T>(string key, Action<T> cb)
        {
            if (cb == null)
                return;
            Delegate current;
            Listeners.TryGetValue(key, out current);
            // Combining with a null current yields cb alone. Adding the same callback twice makes
            // it run twice.
            Listeners[key] = Delegate.Combine(current, cb);
        }

        public static void Remove<T>(string key, Action<T> cb)
        {
            Delegate current;
            if (cb == null || !Listeners.TryGetValue(key, out current))
                return;
            current = Delegate.Remove(current, cb);
            // A key whose last listener is removed is dropped from the dictionary.
            if (current == null)
                Listeners.Remove(key);
            else
                Listeners[key] = current;
        }

        public static void Trigger<T>(string key, T arg)
        {
            Delegate current;
            if (!Listeners.TryGetValue(key, out current))
                return;
            // When the stored delegate is not an Action<T> for this T, nothing is called.
            var action = current as Action<T>;
            if (action != null)
                action(arg);
        }
    }
}
