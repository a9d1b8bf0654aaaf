/*
 * Sits on a Text and asks the full-text popup to appear on pointer enter, but only when the text's
 * preferred width exceeds its rect width. On exit it asks the popup to hide. The request carries
 * the text as it stands at hover time and is sent through the shared event dispatcher.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Common.Extension;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.FullText
{
    public class ShowFullText : BehaviourBase
    {
        private Text _text;

        protected override void Awake()
        {
            base.Awake();
            _text = GetComponent<Text>();
            // Without a Text the hover handlers return early, so nothing is ever sent.
            if (_text == null)
            {
                Debug.Log("当前对象无Text组件");
            }
        }
        protected override void Start()
        {
            base.Start();
        }

        protected override void AddEvent()
        {
            base.AddEvent();
            EventListener.Get<ClickListener>(gameObject).OnEnter = OnEnter;
            EventListener.Get<ClickListener>(gameObject).OnExit = OnExit;
        }

        protected override void Dispose()
        {
            base.Dispose();
        }

        protected override void RemoveEvent()
        {
            base.RemoveEvent();
            EventListener.Get<ClickListener>(gameObject).OnEnter-= OnEnter;
            EventListener.Get<ClickListener>(gameObject).OnExit-= OnExit;
        }

        private void OnEnter(GameObject go)
        {
            if (_text==null)
            {
                return;
            }
            // Only overflowing text triggers the popup; preferred width 300 in a 200-wide rect
            // would show it.
            if (_text.preferredWidth<=_text.rectTransform.sizeDelta.x )
            {
                return;
            }
            var info = new FullTextInfo()
            {
                Name = _text.text,
                IsShow = true,
                TagetPos = transform.position,
                MaxWidth = 210,
            };
            EventDispatcher.Trigger(ViewEventKey.UpdataFullText, info);
        }
        private void OnExit(GameObject go)
        {
            if (_text == null)
            {
                return;
            }
            // Exit always sends a hide request, even when enter sent none, so the popup is never
            // left open.
            var info = new FullTextInfo()
            {
                Name = _text.text,
                IsShow = false,
                TagetPos = transform.position,
                MaxWidth = 210,
            };
            EventDispatcher.Trigger(ViewEventKey.UpdataFullText, info);
        }
    }
}
