/*
 * Forwards begin-drag, drag and end-drag events from Unity's event system to assignable callbacks,
 * passing the event data on unchanged so handlers can read positions and deltas.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuateDor.ZHouse.Unity.Common
{
    /// <summary>
    /// Hands the drag events of its object to assignable callbacks.
    /// </summary>
    public class DragListener : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// A callback left null makes its event a no-op.
        /// </summary>
        public Action<PointerEventData> BeginDrag;
        public Action<PointerEventData> Drag;
        public Action<PointerEventData> EndDrag;

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (BeginDrag != null)
                BeginDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (Drag != null)
                Drag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (EndDrag != null)
                EndDrag(eventData);
        }
    }
}
