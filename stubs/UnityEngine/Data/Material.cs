// Stand-in for the Unity engine: Shader, Material (named properties stored and returned), and Mesh.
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

        public Color color { set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } }

        /// <summary>
        /// Unity asks the material's shader which properties it has; here only names already set
        /// count, plus _Color and _MainTex, whatever the shader is.
        /// </summary>
        public bool HasProperty(string name) { return props.ContainsKey(name) || name == "_Color" || name == "_MainTex"; }
        T Get<T>(string name, T def) { return props.TryGetValue(name, out var v) && v is T t ? t : def; }

        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public void SetInt(string name, int value) { props[name] = (float)value; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public void SetVector(string name, Vector4 value) { props[name] = value; }

        public void EnableKeyword(string keyword) { keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { keywords.Remove(keyword); }
    }

    public sealed class Mesh : Object
    {
        Vector3[] verts = new Vector3[0];
        List<int[]> subs = new List<int[]> { new int[0] };

        public Vector3[] vertices { get { return (Vector3[])verts.Clone(); } set { verts = value == null ? new Vector3[0] : (Vector3[])value.Clone(); } }

        /// <summary>All submeshes' triangles, in order.</summary>
        public int[] triangles
        {
            get { var all = new List<int>(); foreach (var s in subs) all.AddRange(s); return all.ToArray(); }
        }

        public int subMeshCount
        {
            set { while (subs.Count < value) subs.Add(new int[0]); if (value >= 0 && subs.Count > value) subs.RemoveRange(value, subs.Count - value); }
        }

        internal override Object CloneAsset() { var c = (Mesh)base.CloneAsset(); c.subs = new List<int[]>(subs); return c; }

        /// <summary>
        /// Indices are not checked against the vertex count, which Unity does; an out-of-range
        /// submesh makes the list indexer throw.
        /// </summary>
        public void SetTriangles(int[] triangles, int submesh) { subs[submesh] = triangles == null ? new int[0] : (int[])triangles.Clone(); }
    }
}
