using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuateDor.ZHouse.Unity.Managers
{
    /// <summary>
    /// Mouse input read once a frame: the pointer's movement, drags by button, the wheel and double
    /// clicks. Lives on its own scene object, made again on demand when that object has been
    /// destroyed.
    /// </summary>
    public class InputManager : MonoBehaviour
    {
        private const float DoubleClickTime = 0.3f;

        private static InputManager _inst;

        /// <summary>
        /// Raised when the left button goes down twice within 0.3 s.
        /// </summary>
        public Action DoubleClick;

        private Vector3 _lastMousePos;
        private bool _hasLastPos;
        private Vector2 _deltaPos;
        private float _lastDownTime = float.NegativeInfinity;

        public static InputManager Inst
        {
            get
            {
                if (_inst == null)
                {
                    var go = new GameObject("InputManager");
                    _inst = go.AddComponent<InputManager>();
                }
                return _inst;
            }
        }

        /// <summary>
        /// True when the pointer is over a UI element.
        /// </summary>
        public static bool HitUI
        {
            get { return RaycastUI().Count > 0; }
        }

        /// <summary>
        /// The UI elements under the pointer; none without an event system.
        /// </summary>
        public static List<RaycastResult> RaycastUI()
        {
            var results = new List<RaycastResult>();
            var eventSystem = EventSystem.current;
            if (eventSystem == null)
                return results;
            var data = new PointerEventData(eventSystem)
            {
                position = Input.mousePosition
            };
            eventSystem.RaycastAll(data, results);
            return results;
        }

        /// <summary>
        /// Pointer movement since the last frame, in pixels.
        /// </summary>
        public static Vector2 DeltaPos
        {
            get { return Inst._deltaPos; }
        }

        /// <summary>
        /// The movement of a left-button drag this frame; zero when not dragging with it alone.
        /// </summary>
        public static Vector2 GetSingleMove()
        {
            if (Input.GetMouseButton(0) && !Input.GetMouseButton(1) && !Input.GetMouseButton(2))
                return DeltaPos;
            return Vector2.zero;
        }

        /// <summary>
        /// The movement of a right- or middle-button drag this frame; zero otherwise.
        /// </summary>
        public static Vector2 GetDoubleMove()
        {
            if (Input.GetMouseButton(1) || Input.GetMouseButton(2))
                return DeltaPos;
            return Vector2.zero;
        }

        /// <summary>
        /// The wheel this frame, about 10 per notch.
        /// </summary>
        public static float GetAxisScrollWheel()
        {
            return Input.mouseScrollDelta.y * 10;
        }

        private void Update()
        {
            var pos = Input.mousePosition;
            _deltaPos = _hasLastPos ? new Vector2(pos.x - _lastMousePos.x, pos.y - _lastMousePos.y) : Vector2.zero;
            _lastMousePos = pos;
            _hasLastPos = true;

            if (Input.GetMouseButtonDown(0))
            {
                if (Time.time - _lastDownTime <= DoubleClickTime)
                {
                    // A third press starts a new pair instead of firing again.
                    _lastDownTime = float.NegativeInfinity;
                    if (DoubleClick != null)
                        DoubleClick();
                }
                else
                {
                    _lastDownTime = Time.time;
                }
            }
        }
    }
}
