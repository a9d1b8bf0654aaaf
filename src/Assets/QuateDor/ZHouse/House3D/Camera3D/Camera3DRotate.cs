/*
 * Keeps the camera a fixed distance behind a followed transform or a fixed ground point, along the
 * camera's own forward axis, so rotating the camera from other code orbits it around that point.
 * GoToTargetPostion sets the point and starts the following that Update performs. CloseRotate
 * stops it.
 */
using UnityEngine;

namespace Assets.QuateDor.ZHouse.House3D.Camera3D
{
    public class Camera3DRotate : MonoBehaviour
    {

        /// <summary>
        /// 360旋转
        /// </summary>

        bool _rotateChange;

        Transform _target;
        Vector3 _targetpos;
        float _distance = 30f;

        void Update()
        {
            if (_rotateChange)
            {
                if (_target != null)
                {
                    gameObject.transform.position = _target.position - (gameObject.transform.rotation * Vector3.forward) * _distance;
                }
                else
                {
                    gameObject.transform.position = _targetpos - (gameObject.transform.rotation * Vector3.forward) * _distance;
                }
            }
        }

        public void CloseRotate()
        {
            _rotateChange = false;
        }


        public void GoToTargetPostion(float dis, Transform target)
        {
            _distance = dis;
            // A null target keeps the transform that was followed before.
            if (target != null)
            {
                _target = target;
            }
            gameObject.transform.position = _target.position - (gameObject.transform.rotation * Vector3.forward) * _distance;
            _rotateChange = true;
        }

        public void GoToTargetPostion(float dis, Vector3 targetpos)
        {
            _distance = dis;
            _target = null;
            _targetpos = targetpos;
            // The point is flattened onto y = 0. Clearing _target makes Update follow this point
            // instead of a transform.
            _targetpos.y = 0;
            gameObject.transform.position = _targetpos - (gameObject.transform.rotation * Vector3.forward) * _distance;
            _rotateChange = true;
        }
    }
}
