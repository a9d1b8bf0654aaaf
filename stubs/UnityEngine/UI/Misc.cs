// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect, CanvasScaler and GraphicRaycaster (stored values only;
// there is no layout or raycasting) and UnityEngine.RectTransformUtility.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        [SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800, 600);

        public Vector2 referenceResolution { set { m_ReferenceResolution = value; } }
    }

    public class GraphicRaycaster : UIBehaviour { }
}

namespace UnityEngine
{
    // Screen space is the canvas space here (an overlay canvas with no scaling).
    public static class RectTransformUtility
    {
        // There is no layout engine, so no point is ever inside a rect (as raycasts hit nothing).
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            return false;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint;
            return true;
        }
    }
}
