// Stand-in for the Unity engine: Shader, Material (named properties stored and returned), Mesh and Bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> Known = new Dictionary<string, Shader>();
        Shader() { }

        /// <summary>No shader is compiled: every name gives one placeholder shader of that name.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (Known)
            {
                if (!Known.TryGetValue(name, out var s)) Known[name] = s = new Shader { name = name };
                return s;
            }
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        readonly HashSet<string> keywords = new HashSet<string>();
        internal Renderer owner; // the renderer whose instance this is (Renderer.materials)

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;

        Material() : this(Shader.Find("Standard")) { } // placeholder
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            shader = source.shader; renderQueue = source.renderQueue; name = source.name;
            props = new Dictionary<string, object>(source.props);
            keywords = new HashSet<string>(source.keywords);
        }

        internal override Object CloneAsset()
        {
            var c = new Material(this) { name = name + "(Clone)" };
            return c;
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public bool HasProperty(string name) { return props.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
        T Get<T>(string name, T def) { return props.TryGetValue(name, out var v) && v is T t ? t : def; }

        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public float GetFloat(string name) { return Get(name, 0f); }
        public void SetFloat(string name, float value) { props[name] = value; }
        public int GetInt(string name) { return (int)Get(name, 0f); }
        public void SetInt(string name, int value) { props[name] = (float)value; }
        public Color GetColor(string name) { return Get(name, name == "_Color" ? Color.white : new Color(0, 0, 0, 0)); }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, new Vector4(0, 0, 0, 0)); }
        public void SetVector(string name, Vector4 value) { props[name] = value; }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
        public bool IsKeywordEnabled(string keyword) { return keywords.Contains(keyword); }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = size * 0.5f; }

        public Vector3 size { get { return extents * 2f; } set { extents = value * 0.5f; } }
        public Vector3 min { get { return center - extents; } set { SetMinMax(value, max); } }
        public Vector3 max { get { return center + extents; } set { SetMinMax(min, value); } }

        public void SetMinMax(Vector3 min, Vector3 max) { extents = (max - min) * 0.5f; center = min + extents; }

        public void Encapsulate(Vector3 point)
        {
            Vector3 a = min, b = max;
            SetMinMax(new Vector3(Math.Min(a.x, point.x), Math.Min(a.y, point.y), Math.Min(a.z, point.z)),
                      new Vector3(Math.Max(b.x, point.x), Math.Max(b.y, point.y), Math.Max(b.z, point.z)));
        }

        public void Encapsulate(Bounds bounds) { Encapsulate(bounds.min); Encapsulate(bounds.max); }

        public bool Contains(Vector3 p)
        {
            Vector3 a = min, b = max;
            return p.x >= a.x && p.y >= a.y && p.z >= a.z && p.x <= b.x && p.y <= b.y && p.z <= b.z;
        }

        public override string ToString() { return "Center: " + center + ", Extents: " + extents; }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        Vector3[] norms = new Vector3[0];
        Vector2[] uvs = new Vector2[0];
        List<int[]> subs = new List<int[]> { new int[0] };

        public Bounds bounds { get; set; }
        public int vertexCount { get { return verts.Length; } }
        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])norms.Clone(); } set { norms = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }
        public Vector2[] uv { get { return (Vector2[])uvs.Clone(); } set { uvs = value == null ? new Vector2[0] : (Vector2[])value.Clone(); } }

        /// <summary>All submeshes' triangles, in order; setting it leaves one submesh.</summary>
        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var s in subs) all.AddRange(s); return all.ToArray(); }
            set { subs = new List<int[]> { value == null ? new int[0] : (int[])value.Clone() }; }
        }

        public int subMeshCount
        {
            get { return subs.Count; }
            set { while (subs.Count < value) subs.Add(new int[0]); if (value >= 0 && subs.Count > value) subs.RemoveRange(value, subs.Count - value); }
        }

        internal override Object CloneAsset() { var c = (Mesh)base.CloneAsset(); c.subs = new List<int[]>(subs); return c; }

        public int[] GetTriangles(int submesh) { return (int[])subs[submesh].Clone(); }
        public void SetTriangles(int[] triangles, int submesh) { subs[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone(); }

        public void RecalculateBounds()
        {
            if (verts.Length == 0) { bounds = new Bounds(); return; }
            var b = new Bounds(verts[0], Vector3.zero);
            foreach (var v in verts) b.Encapsulate(v);
            bounds = b;
        }

        public void RecalculateNormals()
        {
            var n = new Vector3[verts.Length];
            foreach (var s in subs)
                for (var i = 0; i + 2 < s.Length; i += 3)
                {
                    Vector3 a = verts[s[i]], b = verts[s[i + 1]], c = verts[s[i + 2]];
                    Vector3 u = b - a, v = c - a;
                    var f = new Vector3(u.y * v.z - u.z * v.y, u.z * v.x - u.x * v.z, u.x * v.y - u.y * v.x);
                    n[s[i]] += f; n[s[i + 1]] += f; n[s[i + 2]] += f;
                }
            for (var i = 0; i < n.Length; i++)
            {
                var m = (float)Math.Sqrt(n[i].x * n[i].x + n[i].y * n[i].y + n[i].z * n[i].z);
                n[i] = m > 0 ? n[i] / m : Vector3.zero;
            }
            norms = n;
        }
    }
}
