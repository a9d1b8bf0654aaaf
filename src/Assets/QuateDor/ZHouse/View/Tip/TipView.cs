/*
 * A pop-up text tip that can be open several times at once. InitShow sets the text, sizes the
 * background to the text plus padding, and closes the tip after two seconds.
 */
using Assets.QuateDor.ZHouse.View.Code;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.Tip
{
    public class TipView : ViewBase
    {
        private Text _showContent;
        private RectTransform _contentBg;

        public TipView()
            : base(ViewLayer.PopUp, ViewMode.Multiple)
        {

        }
        protected override void OnOpen()
        {
            _showContent = GetChildComponent<Text>(ViewObj, "DebugText/Image/Text");
            _contentBg = GetChildComponent<RectTransform>(ViewObj, "DebugText/Image");
        }

        public void InitShow(string content)
        {
            // Empty content hides the tip at once and starts no close timer.
            if (string.IsNullOrEmpty(content))
            {
                Hide();
                return;
            }

            _showContent.text = content;

            // Adds 50 units of width and 20 of height around the text's preferred size.
            _contentBg.sizeDelta = new Vector2(_showContent.preferredWidth + 50, _showContent.preferredHeight + 20);
            Timers.Inst.StartCoroutine(HidePanel());
        }

        private IEnumerator HidePanel()
        {
            yield return new WaitForSeconds(2.0f);
            Close();
        }
    }
}
