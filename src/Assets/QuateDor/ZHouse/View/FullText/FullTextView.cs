/*
 * Shows a popup with the full text of a cut-off label. While registered, it listens for the
 * full-text event. Each event sets the string, sizes the box to a fixed 240 width and a
 * content-fit height, places it beside the target, and shows or hides it by IsShow.
 */
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Common.Extension;
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.FullText
{
    public class FullTextView : ViewBase
    {
        private RectTransform _fullText;
        private Text _text;
        public FullTextView():base(ViewLayer.Top,ViewMode.None) {}

        protected override void OnOpen()
        {
            _fullText=GetChildComponent<RectTransform>(ViewObj, "FullName");
            _text=GetChildComponent<Text>(_fullText.gameObject, "Text");
        }

        private void UpdateFullText(FullTextInfo info)
        {
            const int width = 240;
            
            _text.text = info.Name;
            // Read after the new string is assigned, so the height fits it, plus 30 units of
            // padding.
            var height = _text.preferredHeight+30;
            // Shifted right by half the fixed width, 120 units, from the target's canvas point.
            _fullText.anchoredPosition = FullTextControl.Inst.GetViewPos(info.TagetPos)+(new Vector2(width/2,0));
            _fullText.SetSizeDelta(width, height);

            _fullText.gameObject.SetActive(info.IsShow);
        }

        protected override void OnRegistEvent()
        {
            EventDispatcher.Add<FullTextInfo>(ViewEventKey.UpdataFullText,UpdateFullText);
        }

        protected override void OnRemoveEvent()
        {
            EventDispatcher.Remove<FullTextInfo>(ViewEventKey.UpdataFullText,UpdateFullText);
        }
    }

}
