/*
 * Gives UI panels a lifecycle. `Init` binds the GameObject, parents it to its layer, runs
 * `OnOpen`, wires click handlers on all Button/Toggle descendants, and then calls `OnRegistEvent`.
 * `Show` and `Hide` toggle the panel with CanvasGroup alpha fades, using DOTween. `Close` detaches
 * the view and its events, runs `OnClose`, then fades out and destroys the object. Subclasses
 * customise this through the `On*` hooks.
 */
using System;

using QuateDor.ZHouse.Unity.Common;

using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using Assets.QuateDor.ZHouse.Common;

namespace Assets.QuateDor.ZHouse.View.Code
{
    public class ViewBase
    {
        protected GameObject ViewObj;
        protected string ViewName = string.Empty;
        /// <summary>
        /// Readonly, so the layer can only be chosen in the constructor.
        /// </summary>
        private readonly ViewLayer _viewLayer = ViewLayer.Normal;
        private readonly ViewMode _viewMode;

        protected bool IsFadeIn = true;
        protected bool IsFadeOut = true;
        protected float AnimTime = 0.3f;

        private bool _isShow;

        /// <summary>
        /// A call with no arguments binds to this constructor rather than the optional-parameter
        /// one, keeping the Normal layer and the default mode.
        /// </summary>
        public ViewBase()
        {
            _isShow = false;
        }

        public ViewBase(ViewLayer layer = ViewLayer.Normal, ViewMode mode = ViewMode.None)
        {
            _viewLayer = layer;
            _viewMode = mode;
        }

        public ViewMode Mode
        {
            get { return _viewMode; }
        }

        public bool IsShow
        {
            get { return _isShow; }
        }

        public virtual void Init(GameObject go)
        {
            _isShow = false;
            ViewObj = go;
            ViewName = go.name;
            ViewManager.Inst.SetPanelParent(go, _viewLayer);
            // `OnOpen` runs before click wiring and `OnRegistEvent`, so subclasses can create or
            // find the objects their handlers use.
            OnOpen();
            AddEvent(ViewObj.transform);
            OnRegistEvent();
        }
        protected virtual void OnOpen()
        {
        }

        public void Show()
        {
            // Does nothing before `Init`, after `Close`, or when already shown.
            if (ViewObj == null || _isShow)
            {
                return;
            }

            ViewObj.SetActive(true);
            _isShow = true;
            FadeInAnim();
            OnShow();
        }

        protected virtual void FadeInAnim()
        {
            if (!IsFadeIn)
            {
                return;
            }
            // A CanvasGroup is added on demand so that fading works on any panel.
            var group = ViewObj.GetComponent<CanvasGroup>();
            if (group == null)
            {
                group = ViewObj.AddComponent<CanvasGroup>();
            }
            // Alpha is reset to 0 so that every show fades from invisible to 1 over `AnimTime`.
            group.alpha = 0;
            group.DOFade(1, AnimTime);
        }

        protected virtual void FadeOutAnim(TweenCallback finish)
        {
            // With fading off, `finish` runs right away, so `Hide` and `Close` still complete
            // their work.
            if (!IsFadeOut)
            {
                if (finish != null)
                {
                    finish();
                }
                return;
            }
            var group = ViewObj.GetComponent<CanvasGroup>();
            if (group == null)
            {
                group = ViewObj.AddComponent<CanvasGroup>();
            }
            group.DOFade(0, AnimTime).OnComplete(finish);
        }

        public void Hide()
        {
            if (ViewObj == null || !_isShow)
            {
                return;
            }
            // Cleared before the fade. The callback reads `_isShow` again, so a `Show` during the
            // fade leaves the object active.
            _isShow = false;
            FadeOutAnim(() =>
            {
                ViewObj.SetActive(_isShow);
                OnHide();
            });
        }

        public void Close()
        {
            if (ViewObj == null)
            {
                return;
            }
            // The view is removed from the manager and its events are unhooked before `OnClose`.
            // Destruction waits until the fade has finished.
            _isShow = false;
            ViewManager.Inst.RemoveViewFromDict(ViewName);
            OnRemoveEvent();

            OnClose();
            FadeOutAnim(() =>
            {
                OnFadeOut();
                UnityEngine.Object.Destroy(ViewObj);
                ViewObj = null;
                // Runs after `Destroy` so that assets used only by this panel can be unloaded.
                Resources.UnloadUnusedAssets();
            });
        }

        protected virtual void OnFadeOut()
        {
        }

        protected virtual void OnFadeIn()
        {
        }

        protected virtual void OnShow()
        {
        }

        protected virtual void OnHide()
        {
        }

        protected virtual void OnClose()
        {
        }

        protected virtual void OnRegistEvent()
        {
        }

        protected virtual void OnRemoveEvent()
        {
        }

        /// <summary>
        /// 添加一个点击事件
        /// </summary>
        /// <param name="go">需要添加点击事件的对象</param>
        protected void AddClickEvent(GameObject go)
        {
            if (go == null)
            {
                Debug.LogWarning("需要添加点击事件的对象为NULL");
                return;
            }
            // Assignment rather than `+=`, so each object has exactly one click handler, this
            // view's `OnClick`.
            EventListener.Get<ClickListener>(go).OnClick = OnClick;
        }

        private void AddEvent(Transform trans)
        {
            // Depth-first over all descendants; the root object itself is not checked.
            for (int i = 0; i < trans.childCount; i++)
            {
                Transform child = trans.GetChild(i);
                Button btn = child.GetComponent<Button>();
                var toggle = child.GetComponent<Toggle>();
                if (btn != null || toggle != null)
                {
                    AddClickEvent(child.gameObject);
                }
                if (child.childCount > 0)
                {
                    AddEvent(child);
                }
            }
        }

        /// <summary>
        /// 处理按钮点击事件的虚函数
        /// </summary>
        /// <param name="go">触发点击事件的物体</param>
        protected virtual void OnClick(GameObject go)
        {
        }

        protected T GetChildComponent<T>(GameObject go, string path) where T : Component
        {
            Transform tran = go.transform.Find(path);
            // A missing path is logged and returns null. A found child without the component also
            // gives null from `GetComponent`.
            if (tran == null)
            {
                Debug.Log("找不到子物体：" + path);
                return null;
            }
            return tran.GetComponent<T>();
        }

        protected void SetText(GameObject go, string path, string content)
        {
            Text t = GetChildComponent<Text>(go, path);
            if (t == null)
            {
                Debug.Log("找不到子物体：" + path);
                return;
            }
            t.text = content;
        }
        protected void SetText(GameObject go, string path, string content, int fontSize)
        {
            Text t = GetChildComponent<Text>(go, path);
            if (t == null)
            {
                Debug.Log("找不到子物体：" + path);
                return;
            }
            t.text = content;
            t.fontSize = fontSize;
        }
        /// <summary>
        /// Writes to a child named "Text" directly under `go`.
        /// </summary>
        protected void SetText(GameObject go, string content)
        {
            SetText(go, "Text", content);
        }
    }
}
