/*
 * Converts a world position to the UI canvas's local coordinates, going through the UI camera's
 * screen point, so the full-text popup can be placed there. The model is empty, and FullTextInfo
 * carries one show or hide request.
 */
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.FullText
{
    public class FullTextControl : ControlBase<FullTextControl, FullTextModel>
    {
        public Vector2 GetViewPos(Vector3 targetPos)
        {
            Vector2 viewPos;
            var screenPos = UIRoot.Inst.UiCamera.WorldToScreenPoint(targetPos);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(UIRoot.Inst.UiCanvas.transform.GetRectrf(),
                screenPos, UIRoot.Inst.UiCamera, out viewPos);
            return viewPos;
        }
    }

    public class FullTextModel : ModelBase
    {
    }

    /// <summary>
    /// Event payload: text to show, whether to show it, and the world position to anchor to.
    /// </summary>
    public class FullTextInfo
    {
        public string Name;
        public bool IsShow;
        public Vector3 TagetPos;
        public float MaxWidth;
    }
}
