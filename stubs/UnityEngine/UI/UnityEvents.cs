// Stand-in for the Unity engine: UnityEngine.Events (UnityEvent<T0>, UnityAction<T0>).
// Only runtime listeners exist; Instantiate gives a clone fresh, empty events (core resets UnityEventBase fields).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        private readonly List<Delegate> _listeners = new List<Delegate>();

        public UnityEventBase() { }

        protected void Add(Delegate d) { if (d != null) _listeners.Add(d); }

        // A snapshot, so listeners may add or remove listeners while the event runs.
        protected Delegate[] Snapshot() { return _listeners.ToArray(); }

        public void RemoveAllListeners() { _listeners.Clear(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void Invoke(T0 arg0) { foreach (var d in Snapshot()) ((UnityAction<T0>)d)(arg0); }
    }
}
