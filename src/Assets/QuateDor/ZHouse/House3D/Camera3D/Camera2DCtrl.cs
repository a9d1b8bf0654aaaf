/*
 * Drives a top-down orthographic camera. LateUpdate reads pan and scroll input into a target
 * position and a target size, then eases the transform and the camera toward them every frame.
 * Input is read only after AllowRefinementMove, while the pointer is off UI and the camera is
 * enabled. The other public methods set those targets directly.
 */
using QuateDor.ZHouse.Unity.Managers;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.House3D.Camera3D
{
    public class Camera2DCtrl : MonoBehaviour
    {
        private const int MaxSize = 50;
        private const float MinSize = 1;
        private float _size;
        private bool _refinementMove;
        private Vector3 _positon;
        private UnityEngine.Camera _camera;
        public float TargetHeight = 7;
        public bool SingleMove = true;

        public void ForbidRefinementMove()
        {
            _refinementMove = false;
        }

        public void AllowRefinementMove()
        {
            _refinementMove = true;
        }

        public float GetCameraSize()
        {
            return _size;
        }

        public void Awake()
        {
            _positon = transform.position;
            // The camera may sit on this object or on a child, active or not, and one must exist
            // because the next line reads its size.
            _camera = GetComponentInChildren<UnityEngine.Camera>(true);
            _size = _camera.orthographicSize;
        }

        public float GetCurrentOrthographicSize()
        {
            return _size;
        }

        public void OnEnable()
        {
            _size = _camera.orthographicSize;
        }

        public void LateUpdate()
        {
            //判断是否有UI元素
            if (InputManager.HitUI)
                return;
            if (!_camera.enabled)
                return;

            var offset = Vector3.zero;
            float zoom = 0;
            if (_refinementMove)
            {
                var pos = SingleMove ? InputManager.GetSingleMove() : Vector2.zero;
                if (pos == Vector2.zero)
                    pos = InputManager.GetDoubleMove();

                // The offset scales with the current size, so panning feels the same at any zoom.
                // A 100-pixel drag at size 10 moves 100 × 0.002 × 10 = 2 units, and subtracting it
                // moves the camera against the drag.
                offset = (transform.right*pos.x + transform.up*pos.y) * 0.002f * _camera.orthographicSize;
                zoom = InputManager.GetAxisScrollWheel() * 0.01f;
            }
            _positon -= offset;
            _positon.y = TargetHeight;
            _size -= zoom;
            // Size stays within 1 to 50, and each frame the camera closes 5 × deltaTime of the
            // remaining gap.
            _size = Mathf.Clamp(_size, MinSize, MaxSize);
            _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, _size, Time.deltaTime * 5);
            transform.position = Vector3.Lerp(transform.position, _positon, Time.deltaTime * 5);
        }

        /// <summary>
        /// Sets the transform only, so LateUpdate then eases it back toward the stored target
        /// unless RefreshPosition copies the new position in.
        /// </summary>
        public void Move(Vector3 pos)
        {
            transform.position = pos;
        }

        /// <summary>
        /// Sets both the target and the camera, so the size jumps. LerpOrthographicSize sets only
        /// the target and lets LateUpdate ease toward it.
        /// </summary>
        public void SetOrthographicSize(float size)
        {
            _size = Mathf.Clamp(size, MinSize, MaxSize);
            _camera.orthographicSize = _size;
        }

        public void LerpOrthographicSize(float size)
        {
            _size = Mathf.Clamp(size, MinSize, MaxSize);
        }

        public void MoveTo(Vector3 location)
        {
            _positon = new Vector3(location.x, TargetHeight, location.z);
        }

        public void SetCenter(Vector3 location)
        {
            _positon = new Vector3(location.x, TargetHeight, location.z);
        }

        public void RefreshPosition()
        {
            _positon = transform.position;
        }
    }
}
