/*
 * Orbits a perspective camera around a target transform. Drags that begin on the image passed to
 * SetDragImage change the yaw and pitch goals, and Camerarotate eases the angles toward those
 * goals. Scroll changes the distance, and a double move pans the target on the ground plane.
 * LateUpdate then eases the camera toward the point that lies distance units behind the target
 * along the camera's forward axis. SetDistance sizes the distance range from a model's bounds.
 */
using UnityEngine;
using QuateDor.ZHouse.Unity.Common;
using QuateDor.ZHouse.Unity.Managers;
using Camera = UnityEngine.Camera;

namespace Assets.QuateDor.ZHouse.House3D.Camera3D
{
    public class Camera3DCtrl : MonoBehaviour
    {
        [SerializeField] private Transform _target;
        public float MaxDistance = 22.5f, MinDistance = 5;
        private float _distance = 15;
        public float YMin = 10f;
        public float YMax = 90f;
        /// <summary>
        /// _x and _y are the yaw and pitch goals; _x1 and _y1 are the angles the camera currently
        /// uses as they ease toward those goals.
        /// </summary>
        private float _x;
        private float _y;

        private float _x1;
        private float _y1;

        private Camera _myCamera;
        private float _t;
        private bool damping,_isEasing;

        private Quaternion _rotation;
        private Vector3 _position;

        private float _speed;
        private Vector3 _startPos;
        private bool _isMouseOnTarget = true;
        private float _scrollDelta;
        private bool _isCanDrag;

        private void Awake()
        {
            _startPos = _target.position;
            _myCamera = GetComponent<Camera>();
            // Double-click moves the target back to where the loaded model placed it (taken in
            // SetDistance). The handler is removed in OnDestroy.
            InputManager.Inst.DoubleClick += ResetPosition;
            CameraInitialize();
        }

        public void SetDragImage(GameObject obj)
        {
            // A drag must begin on this object for rotation and panning to run, and pointer enter
            // and exit decide whether scroll input is read.
            EventListener.Get<DragListener>(obj).BeginDrag = OnBeginDrag;
            EventListener.Get<ClickListener>(obj).OnEnter = OnMouseEnter;
            EventListener.Get<ClickListener>(obj).OnExit = OnMouseExit;
        }

        void OnMouseEnter(GameObject go)
        {
            _isMouseOnTarget = true;
        }

        void OnMouseExit(GameObject go)
        {
            _isMouseOnTarget = false;
        }

        void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            _isCanDrag = true;
        }

        public void ResetPosition()
        {
            _target.position = _startPos;
        }

        void OnDestroy()
        {
            InputManager.Inst.DoubleClick -= ResetPosition;
        }

        public void CameraInitialize()
        {
            Vector2 angles = transform.eulerAngles;
            _x1 = angles.y;
            _y1 = angles.x;
            _x = _x1;
            _y = _y1;
            _y1 = ClampAngle(_y1, YMin, YMax);
            _rotation = Quaternion.Euler(_y1, _x1, 0);
            _position = _rotation*new Vector3(0, 0, -_distance) + _target.position;
            transform.rotation = _rotation;
            transform.position = _position;
        }

        public void SetDistance(Vector3 size, bool isClose)
        {
            // Atan(20°) is about 0.336, so the distance is about 2.98 times the largest extent. A
            // largest extent of 4 gives about 11.9, with MinDistance about 6 and MaxDistance 23,
            // so the clamp leaves 11.9 unchanged.
            _distance = Mathf.Max(size.x, size.y, size.z)/Mathf.Atan(20*Mathf.PI/180);
            MinDistance = _distance * 0.5f;
            MaxDistance = 23;
            // When half the fitted distance is above 23, the upper bound doubles to 46.
            if (MinDistance > MaxDistance)
                MaxDistance *= 2;
            _distance = Mathf.Clamp(_distance, MinDistance, MaxDistance);
            _startPos = _target.position;
        }
        //true to the most far, false to the most close
        public void CameraFar(bool isFar)
        {
            // With MinDistance 6 and MaxDistance 23, far gives 18.4 and near gives 7.5, both
            // inside the range.
            if (isFar)
                _distance = MaxDistance*0.8f;
            else
                _distance = MinDistance/0.8f;
        }

        public void Camerarotate()
        {
            // _t grows on each call, so the lerp factor rises and the angles close in on their
            // goals; _speed sets how fast that happens.
            _t += Time.deltaTime * _speed;
            // Both the pitch goal and the current pitch are held within YMin and YMax, which are
            // 10 to 90 degrees by default.
            if (_y >= YMax)
            {
                _y = YMax;
            }
            if (_y <= YMin)
            {
                _y = YMin;
            }
            _x1 = Mathf.Lerp(_x1, _x, _t);
            _y1 = Mathf.Lerp(_y1, _y, _t);
            if (_y1 >= YMax)
            {
                _y1 = YMax;
            }
            if (_y1 <= YMin)
            {
                _y1 = YMin;
            }
            _rotation = Quaternion.Euler(_y1, _x1, 0);
            if (damping)
            {
                _position = _target.position - (transform.rotation*Vector3.forward)*_distance;
            }
            else
            {
                _position = _rotation*new Vector3(0, 0, -_distance) + _target.position;
            }

            transform.rotation = _rotation;
            transform.position = _position;
        }

        internal void LateUpdate()
        {
            if (!_target || !_myCamera.enabled)
                return;

            if (_isEasing)
            {
                // Stops easing once both yaw and pitch are within 0.01 of their targets.
                if (Mathf.Abs(_x1 - _x) < 0.01f && Mathf.Abs(_y1 - _y) < 0.01f)
                    _isEasing = false;
                Camerarotate();
            }

            // Needs the left button without the right, after a drag began on the image. A drag
            // across the whole screen width turns the yaw goal by 250 degrees, so 192 pixels on a
            // 1920-wide screen gives 25. Resetting _t restarts the ease from the current angles.
            if (Input.GetMouseButton(0) && !Input.GetMouseButton(1) && _isCanDrag)
            {
                _isEasing = false;
                _speed = 3F;
                _t = 0;
                _x += InputManager.DeltaPos.x / Screen.width * 250;
                _y -= InputManager.DeltaPos.y / Screen.height * 250;
                _isEasing = true;
            }

            if (Input.GetMouseButtonUp(0) && _isCanDrag)
            {
                _isCanDrag = false;
                // After release, the lower speed makes the remaining turn ease out slowly.
                _speed = 0.03f;
            }

            // New scroll input is read only while dragging or while the pointer is over the drag
            // image. Otherwise the value eases towards 0.
            _scrollDelta = Mathf.Lerp(_scrollDelta, (_isCanDrag || _isMouseOnTarget) ? Input.GetAxis("Mouse ScrollWheel") * 10 : 0, Time.deltaTime * 5);
            var scroll = _scrollDelta;
            // Positive scroll shortens the distance, and each direction applies only while the
            // distance is still inside its limit on that side.
            if (scroll > 0 && _distance > MinDistance)
            {
                _distance -= scroll;
                Camerarotate();
            }
            if (scroll < 0 && _distance < MaxDistance)
            {
                _distance -= scroll;
                Camerarotate();
            }

            var pos = _isCanDrag ? InputManager.GetDoubleMove() : Vector2.zero;
            if (pos != Vector2.zero)
            {
                // Only the larger axis is kept, so a pan moves along one axis at a time.
                if (Mathf.Abs(pos.x) > Mathf.Abs(pos.y))
                    pos.y = 0;
                else
                    pos.x = 0;
                // The rotation is built from yaw and roll only, so forward stays level and pans
                // move along the ground.
                var rot = Quaternion.Euler(new Vector3(0, transform.eulerAngles.y, transform.eulerAngles.z));
                var offset = (transform.right * pos.x + rot * Vector3.forward * pos.y) * _distance * 0.001f;
                offset.y = 0;
                _target.position -= offset;
            }
            // Runs every frame, so distance and pan changes are reached gradually at a rate of 10
            // × deltaTime.
            transform.position = Vector3.Lerp(transform.position, _target.position - (transform.rotation * Vector3.forward) * _distance, Time.deltaTime * 10f);
        }

        /// <summary>
        /// Wraps by one turn at most and then clamps, so -370 becomes -10 before the clamp.
        /// </summary>
        private float ClampAngle(float angle, float min, float max)
        {
            if (angle <= -360)
                angle += 360;
            if (angle > 360)
                angle -= 360;

            return Mathf.Clamp(angle, min, max);
        }
    }
}
