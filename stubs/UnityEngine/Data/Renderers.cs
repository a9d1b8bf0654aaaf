// Stand-in for the Unity engine: MeshFilter, Renderer (per-renderer material instances as in Unity),
// MeshRenderer, LineRenderer, TextMesh, AnimationClip, and UnityEngine.Rendering's enums. Nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }
    public enum ShadowCastingMode { Off = 0, On = 1 }
}

namespace UnityEngine
{
    /// <summary>
    /// Only sharedMesh exists, as a plain field; Unity's mesh property, which gives the filter its
    /// own copy of the mesh, is absent.
    /// </summary>
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class Renderer : Component
    {
        public bool receiveShadows = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        Material[] mats = new Material[0]; // replaced, never changed in place (Instantiate copies the reference)

        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } }

        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = value == null ? new Material[0] : (Material[])value.Clone(); } }

        /// <summary>Reading makes this renderer's own copies ("name (Instance)") of materials it does not own yet.</summary>
        public Material[] materials
        {
            get
            {
                var changed = false;
                var r = (Material[])mats.Clone();
                for (var i = 0; i < r.Length; i++)
                    if (r[i] != null && r[i].owner != this) { r[i] = Instance(r[i]); changed = true; }
                if (changed) mats = (Material[])r.Clone();
                return r;
            }
            set
            {
                mats = value == null ? new Material[0] : (Material[])value.Clone();
                foreach (var m in mats) if (m != null && m.owner == null) m.owner = this;
            }
        }

        public Material material
        {
            set { if (value != null && value.owner == null) value.owner = this; mats = Replace0(value); }
        }

        Material Instance(Material m) { return new Material(m) { name = m.name + " (Instance)", owner = this }; }

        Material[] Replace0(Material m)
        {
            var r = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1];
            r[0] = m;
            return r;
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1f, endWidth = 1f;
        public bool useWorldSpace = true;
        Vector3[] positions = { new Vector3(0, 0, 0), new Vector3(0, 0, 1) };

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) return; // Unity logs an error
            var p = (Vector3[])positions.Clone();
            p[index] = position;
            positions = p;
        }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class AnimationClip : Object { }
}
