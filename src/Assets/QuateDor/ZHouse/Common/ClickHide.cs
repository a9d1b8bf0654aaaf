using System;
using QuateDor.ZHouse.Unity.Common;
using QuateDor.ZHouse.Unity.Managers;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.Common
{
    /// <summary>
    /// Hides one registered panel when the left button goes down anywhere outside it (the press in
    /// the frame of AddHide is ignored), or at once on Trigger. Registering another panel that is not
    /// inside the current one first hides the current one, as a press outside it would.
    /// </summary>
    public class ClickHide : Singleton<ClickHide>
    {
        private GameObject _panel;
        private Action _onHide;
        private int _addFrame;

        public void AddHide(GameObject panel)
        {
            AddHide(panel, null);
        }

        public void AddHide(GameObject panel, Action onHide)
        {
            if (_panel != null && _panel != panel && !IsInside(panel, _panel) && !IsInside(_panel, panel))
                Trigger();
            _panel = panel;
            _onHide = onHide;
            _addFrame = Time.frameCount;
            if (!Timers.Inst.Exists(Poll))
                Timers.Inst.AddUpdate(Poll);
        }

        /// <summary>
        /// Hides the registered panel now and calls its onHide.
        /// </summary>
        public void Trigger()
        {
            var panel = _panel;
            var onHide = _onHide;
            Clear();
            if (panel == null)
                return;
            panel.SetActive(false);
            if (onHide != null)
                onHide();
        }

        /// <summary>
        /// Forgets the registration without hiding.
        /// </summary>
        public void Clear()
        {
            _panel = null;
            _onHide = null;
            Timers.Inst.Remove(Poll);
        }

        private void Poll(object obj)
        {
            if (_panel == null)
            {
                Clear();
                return;
            }
            if (Time.frameCount == _addFrame || !Input.GetMouseButtonDown(0))
                return;
            if (IsPressOnPanel())
                return;
            Trigger();
        }

        private bool IsPressOnPanel()
        {
            foreach (var result in InputManager.RaycastUI())
            {
                if (result.gameObject != null && IsInside(result.gameObject, _panel))
                    return true;
            }
            return false;
        }

        private static bool IsInside(GameObject go, GameObject panel)
        {
            if (go == null || panel == null)
                return false;
            for (var t = go.transform; t != null; t = t.parent)
            {
                if (t == panel.transform)
                    return true;
            }
            return false;
        }
    }
}
