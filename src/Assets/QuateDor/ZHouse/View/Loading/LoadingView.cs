/*
 * Shows a pop-up loading panel with a message and a spinning icon. Opening the view registers a
 * per-frame rotation callback with the timer service, and closing it removes the same callback, so
 * the two calls must stay paired. The icon and text are found by child path on every access.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.Loading
{
    /// <summary>
    /// Loading界面
    /// </summary>
    public class LoadingView : Code.ViewBase
    {
        private const string DefualtContent = "资源加载中";

        public LoadingView() : base(ViewLayer.PopUp, ViewMode.None) { }

        #region Tools

        /// <summary>
        /// loading图片
        /// </summary>
        private RectTransform RotateIcon { get { return this.GetChildComponent<RectTransform>(ViewObj, "Content/Icon"); } }

        /// <summary>
        /// 显示的文字
        /// </summary>
        private Text Content { get { return this.GetChildComponent<Text>(ViewObj, "Content/Text"); } }

        /// <summary>
        /// 初始化设置文字
        /// </summary>
        public void InitContent(string content = DefualtContent)
        {
            Content.text = content;
        }

        #endregion Tools

        protected override void OnOpen()
        {
            Timers.Inst.AddUpdate(UpdateRotation);
        }


        protected override void OnClose()
        {
            Timers.Inst.Remove(UpdateRotation);
        }

        /// <summary>
        /// 图片旋转
        /// </summary>
        private void UpdateRotation(object ob)
        {
            // The icon turns in 30-degree ticks, 20 per second, cycling through 12 positions. For
            // example, at Time.time 1.0, (int)20 % 12 = 8, which gives -240 degrees.
            RotateIcon.localRotation = Quaternion.Euler(0, 0, -((int)(Time.time * 20) % 12) * 30);
        }
    }
}
