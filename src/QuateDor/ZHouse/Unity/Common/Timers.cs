using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuateDor.ZHouse.Unity.Common
{
    /// <summary>
    /// Per-frame callbacks and coroutines for classes that are not MonoBehaviours. Lives on its own
    /// scene object, made again on demand when that object has been destroyed.
    /// </summary>
    public class Timers : MonoBehaviour
    {
        private static Timers _inst;

        private readonly List<Action<object>> _updates = new List<Action<object>>();

        public static Timers Inst
        {
            get
            {
                if (_inst == null)
                {
                    var go = new GameObject("Timers");
                    _inst = go.AddComponent<Timers>();
                }
                return _inst;
            }
        }

        /// <summary>
        /// Calls f every frame; adding a callback that is already there does nothing.
        /// </summary>
        public void AddUpdate(Action<object> f)
        {
            if (f == null || _updates.Contains(f))
                return;
            _updates.Add(f);
        }

        /// <summary>
        /// Removing a callback that is not there does nothing.
        /// </summary>
        public void Remove(Action<object> f)
        {
            if (f == null)
                return;
            _updates.Remove(f);
        }

        public bool Exists(Action<object> f)
        {
            return f != null && _updates.Contains(f);
        }

        private void Update()
        {
            // A copy, so callbacks may add or remove while the frame runs; one removed earlier in
            // this frame is not called.
            var copy = _updates.ToArray();
            foreach (var f in copy)
            {
                if (_updates.Contains(f))
                    f(null);
            }
        }
    }
}
