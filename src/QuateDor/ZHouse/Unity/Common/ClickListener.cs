/*
 * Forwards the click, press, release, enter and exit events that Unity's event system sends to
 * this object. Each assigned callback gets the object itself instead of the event data, so one
 * handler can serve several objects.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuateDor.ZHouse.Unity.Common
{
    /// <summary>
    /// Hands pointer events of its object to assignable callbacks, each given the object itself.
    /// </summary>
    public class ClickListener : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Public fields. An unassigned one makes its event a no-op, and plain assignment replaces
        /// any earlier handler rather than adding to it.
        /// </summary>
        public Action<GameObject> OnClick;
        public Action<GameObject> OnDown;
        public Action<GameObject> OnUp;
        public Action<GameObject> OnEnter;
        public Action<GameObject> OnExit;

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClick != null)
                OnClick(gameObject);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (OnDown != null)
                OnDown(gameObject);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (OnUp != null)
                OnUp(gameObject);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (OnEnter != null)
                OnEnter(gameObject);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (OnExit != null)
                OnExit(gameObject);
        }
    }
}
