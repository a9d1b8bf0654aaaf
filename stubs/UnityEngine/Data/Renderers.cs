// Stand-in for the Unity engine: MeshFilter, Renderer (per-renderer material instances as in Unity),
// MeshRenderer, LineRenderer, TextMesh, AnimationClip, and UnityEngine.Rendering's enums. Nothing is drawn.
using System;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering
{
    public enum BlendMode { Zero = 0, One = 1, DstColor = 2, SrcColor = 3, OneMinusDstColor = 4, SrcAlpha = 5, OneMinusSrcColor = 6, DstAlpha = 7, OneMinusDstAlpha = 8, SrcAlphaSaturate = 9, OneMinusSrcAlpha = 10 }
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}

namespace UnityEngine
{
    public sealed class MeshFilter : Component
    {
        public Mesh sharedMesh;
        /// <summary>Unity would copy the mesh on first access; here it is the shared mesh.</summary>
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public bool receiveShadows = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
        Material[] mats = new Material[0]; // replaced, never changed in place (Instantiate copies the reference)

        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = value == null ? new Material[0] : (Material[])value.Clone(); } }
        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { mats = Replace0(value); } }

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
            get
            {
                if (mats.Length == 0 || mats[0] == null) return null;
                if (mats[0].owner != this) mats = Replace0(Instance(mats[0]));
                return mats[0];
            }
            set { if (value != null && value.owner == null) value.owner = this; mats = Replace0(value); }
        }

        Material Instance(Material m) { return new Material(m) { name = m.name + " (Instance)", owner = this }; }

        Material[] Replace0(Material m)
        {
            var r = mats.Length > 0 ? (Material[])mats.Clone() : new Material[1];
            r[0] = m;
            return r;
        }

        /// <summary>World-space box around the MeshFilter's mesh bounds (the object's position when there is none).</summary>
        public Bounds bounds
        {
            get
            {
                var mf = GetComponent<MeshFilter>();
                var m = mf != null ? mf.sharedMesh : null;
                if (m == null) return new Bounds(ToWorld(Vector3.zero), Vector3.zero);
                var lb = m.bounds;
                Vector3 lo = lb.min, hi = lb.max;
                var b = new Bounds(ToWorld(lo), Vector3.zero);
                for (var i = 1; i < 8; i++)
                    b.Encapsulate(ToWorld(new Vector3((i & 1) != 0 ? hi.x : lo.x, (i & 2) != 0 ? hi.y : lo.y, (i & 4) != 0 ? hi.z : lo.z)));
                return b;
            }
        }

        Vector3 ToWorld(Vector3 p)
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var s = t.localScale;
                p = t.localRotation * new Vector3(p.x * s.x, p.y * s.y, p.z * s.z) + t.localPosition;
            }
            return p;
        }
    }

    public class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        public float startWidth = 1f, endWidth = 1f;
        public bool useWorldSpace = true;
        Vector3[] positions = { new Vector3(0, 0, 0), new Vector3(0, 0, 1) };

        public int positionCount
        {
            get { return positions.Length; }
            set { var p = new Vector3[Math.Max(0, value)]; Array.Copy(positions, p, Math.Min(p.Length, positions.Length)); positions = p; }
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length) return; // Unity logs an error
            var p = (Vector3[])positions.Clone();
            p[index] = position;
            positions = p;
        }

        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public sealed class AnimationClip : Object { }
}
