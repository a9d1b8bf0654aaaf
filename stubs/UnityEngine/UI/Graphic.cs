// Stand-in for the Unity engine: UnityEngine.UI.Graphic, MaskableGraphic, Image and RawImage, plus
// UnityEngine.ICanvasRaycastFilter. Nothing is drawn; the values are stored and read back.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_RaycastTarget = true;
        [SerializeField] private Material m_Material;

        public virtual Color color { set { m_Color = value; } }
        public virtual bool raycastTarget { set { m_RaycastTarget = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }

        // Like Unity, a graphic with no material of its own answers a default UI material.
        public virtual Material material
        {
            get
            {
                if (m_Material == null) m_Material = new Material(Shader.Find("UI/Default"));
                return m_Material;
            }
        }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        // No layout engine: the sprite's pixel size is not applied.
        public virtual void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] private Texture m_Texture;

        public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
    }
}
