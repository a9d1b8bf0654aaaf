using UnityEngine;

namespace QuateDor.ZHouse.Unity.Common
{
    public static class EventListener
    {
        /// <summary>
        /// The listener component on go, added when it is missing. Also callable as go.Get&lt;T&gt;().
        /// </summary>
        public static T Get<T>(this GameObject go) where T : Component
        {
            var listener = go.GetComponent<T>();
            if (listener == null)
                listener = go.AddComponent<T>();
            return listener;
        }
    }
}
