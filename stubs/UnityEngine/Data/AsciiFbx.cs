// Stand-in for the Unity engine: its model import (host side, not Unity API): a small ASCII FBX 7.x reader shared by
// the AssetBundle stand-in and the TriLib stand-in. Reads Geometry (Vertices, PolygonVertexIndex, per-polygon
// LayerElementMaterial), Model (name, Lcl Translation/Rotation/Scaling), Material (name, DiffuseColor),
// Texture/Video (RelativeFilename, FileName) and the "C:" connections. Binary FBX or garbage gives null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace EngineHost
{
    public static class AsciiFbx
    {
        sealed class Node
        {
            public string Name;
            public List<string> Props = new List<string>();
            public List<Node> Kids = new List<Node>();
            public Node Kid(string n) { return Kids.Find(k => k.Name == n); }
            public string Str(int i) { return i < Props.Count ? Props[i] : null; }
        }

        /// <summary>Reads the file; the root is named after the file without extension; textures are looked up beside it.</summary>
        public static GameObject Load(string path)
        {
            byte[] data;
            try { data = File.ReadAllBytes(path); } catch (Exception) { return null; }
            return Load(data, Path.GetFileNameWithoutExtension(path), Path.GetDirectoryName(Path.GetFullPath(path)));
        }

        /// <summary>A new scene GameObject named <paramref name="name"/> with a child per Model, or null when unreadable.</summary>
        public static GameObject Load(byte[] data, string name, string folder = null)
        {
            List<Node> roots;
            try { roots = Parse(data); } catch (Exception) { return null; }
            var objects = roots?.Find(n => n.Name == "Objects");
            if (objects == null) return null;
            try { return Build(objects, roots.Find(n => n.Name == "Connections"), name, folder); }
            catch (Exception) { return null; }
        }

        // ---- tokenizer and parser ----
        static List<Node> Parse(byte[] data)
        {
            if (data == null || data.Length < 8) return null;
            // Any zero byte in the first 4096 bytes makes the file count as binary, so binary FBX
            // gives null here. Unity's model importer and TriLib both read binary FBX.
            for (var i = 0; i < Math.Min(data.Length, 4096); i++) if (data[i] == 0) return null; // binary FBX or other binary
            var r = new Reader { s = Encoding.UTF8.GetString(data) };
            return r.List(false);
        }

        sealed class Reader
        {
            public string s;
            int i;
            char kind; string text; bool peeked;

            char Peek() { if (!peeked) { Scan(); peeked = true; } return kind; }
            char Next() { Peek(); peeked = false; return kind; }

            void Scan()
            {
                text = null;
                while (i < s.Length)
                {
                    var c = s[i];
                    if (c == ';') { while (i < s.Length && s[i] != '\n') i++; continue; }
                    if (c == '\n') { i++; kind = '\n'; return; }
                    if (char.IsWhiteSpace(c)) { i++; continue; }
                    break;
                }
                if (i >= s.Length) { kind = '\0'; return; }
                var ch = s[i];
                if (ch == ',' || ch == '{' || ch == '}') { i++; kind = ch; return; }
                if (ch == '"')
                {
                    var j = s.IndexOf('"', i + 1);
                    if (j < 0) throw new FormatException("unterminated string");
                    text = s.Substring(i + 1, j - i - 1); i = j + 1; kind = 's'; return;
                }
                var st = i;
                while (i < s.Length && !char.IsWhiteSpace(s[i]) && ",{}\";:".IndexOf(s[i]) < 0) i++;
                if (i == st) throw new FormatException("unexpected '" + ch + "'");
                text = s.Substring(st, i - st);
                if (i < s.Length && s[i] == ':') { i++; kind = 'n'; } else kind = 'v';
            }

            public List<Node> List(bool nested)
            {
                var list = new List<Node>();
                while (true)
                {
                    var k = Next();
                    if (k == '\n' || k == ',') continue;
                    if (k == '\0') { if (nested) throw new FormatException("missing }"); return list; }
                    if (k == '}') { if (!nested) throw new FormatException("stray }"); return list; }
                    if (k != 'n') throw new FormatException("node name expected");
                    var node = new Node { Name = text };
                    list.Add(node);
                    var afterComma = false;
                    while (true)
                    {
                        k = Peek();
                        if (k == 's' || k == 'v') { Next(); node.Props.Add(text); afterComma = false; }
                        else if (k == ',') { Next(); afterComma = true; }
                        else if (k == '\n' && afterComma) Next(); // a value list wrapped over lines
                        else if (k == '{') { Next(); node.Kids = List(true); break; }
                        else break;
                    }
                }
            }
        }

        // ---- building ----
        static double[] Nums(Node n)
        {
            if (n == null) return new double[0];
            var src = n.Kid("a")?.Props ?? n.Props;
            var r = new List<double>(src.Count);
            foreach (var p in src) if (!p.StartsWith("*")) r.Add(double.Parse(p, NumberStyles.Float, CultureInfo.InvariantCulture));
            return r.ToArray();
        }

        static string ObjName(Node n)
        {
            var s = n.Str(1) ?? "";
            var k = s.IndexOf("::", StringComparison.Ordinal);
            return k >= 0 ? s.Substring(k + 2) : s;
        }

        static Vector3? Prop3(Node obj, string prop)
        {
            var p70 = obj.Kid("Properties70");
            if (p70 == null) return null;
            foreach (var p in p70.Kids)
                if (p.Name == "P" && p.Str(0) == prop && p.Props.Count >= 7)
                    return new Vector3(F(p.Props[4]), F(p.Props[5]), F(p.Props[6]));
            return null;
        }

        static float F(string s) { return (float)double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }

        static Mesh BuildMesh(Node geo)
        {
            var v = Nums(geo.Kid("Vertices"));
            var verts = new Vector3[v.Length / 3];
            // Vertices keep the file's own axes and units. Unity's FBX importer converts them to
            // its left-handed space and applies the file's unit scale.
            for (var i = 0; i < verts.Length; i++) verts[i] = new Vector3((float)v[i * 3], (float)v[i * 3 + 1], (float)v[i * 3 + 2]);
            var idx = Nums(geo.Kid("PolygonVertexIndex"));
            var lem = geo.Kid("LayerElementMaterial");
            var matIdx = lem != null && lem.Kid("MappingInformationType")?.Str(0) == "ByPolygon" ? Nums(lem.Kid("Materials")) : new double[0];
            var subs = new List<List<int>>();
            var poly = new List<int>();
            var polyNo = 0;
            foreach (var d in idx)
            {
                var x = (int)d;
                var last = x < 0;
                if (last) x = ~x;
                if (x >= verts.Length) throw new FormatException("vertex index out of range");
                poly.Add(x);
                if (!last) continue;
                var sub = polyNo < matIdx.Length ? Math.Max(0, (int)matIdx[polyNo]) : 0;
                while (subs.Count <= sub) subs.Add(new List<int>());
                for (var k = 1; k + 1 < poly.Count; k++) subs[sub].AddRange(new[] { poly[0], poly[k], poly[k + 1] });
                poly.Clear();
                polyNo++;
            }
            var mesh = new Mesh { name = ObjName(geo), vertices = verts };
            mesh.subMeshCount = Math.Max(1, subs.Count);
            for (var s = 0; s < subs.Count; s++) mesh.SetTriangles(subs[s].ToArray(), s);
            return mesh;
        }

        static GameObject Build(Node objects, Node connections, string name, string folder)
        {
            var byId = new Dictionary<long, Node>();
            foreach (var n in objects.Kids) if (n.Props.Count > 0 && long.TryParse(n.Props[0], out var id)) byId[id] = n;
            var links = new List<(long child, long parent, string prop)>();
            if (connections != null)
                foreach (var c in connections.Kids)
                    if (c.Name == "C" && c.Props.Count >= 3 && long.TryParse(c.Props[1], out var ch) && long.TryParse(c.Props[2], out var pa))
                        links.Add((ch, pa, c.Str(3)));

            // everything that can fail is read before any GameObject exists
            var meshes = new Dictionary<long, Mesh>();
            var mats = new Dictionary<long, Material>();
            var texCache = new Dictionary<string, Texture2D>();
            foreach (var kv in byId)
            {
                if (kv.Value.Name == "Geometry") meshes[kv.Key] = BuildMesh(kv.Value);
                else if (kv.Value.Name == "Material")
                {
                    var m = new Material(Shader.Find("Standard")) { name = ObjName(kv.Value) };
                    var dc = Prop3(kv.Value, "DiffuseColor");
                    if (dc.HasValue) m.color = new Color(dc.Value.x, dc.Value.y, dc.Value.z, 1f);
                    mats[kv.Key] = m;
                }
            }
            foreach (var l in links)
            {
                if (!mats.TryGetValue(l.parent, out var mat) || !byId.TryGetValue(l.child, out var tn) || tn.Name != "Texture") continue;
                var tex = LoadTexture(tn, l.child, byId, links, folder, texCache);
                if (tex == null) continue;
                var slot = l.prop == null || l.prop == "DiffuseColor" ? "_MainTex" : l.prop == "NormalMap" || l.prop == "Bump" ? "_BumpMap" : null;
                if (slot != null) mat.SetTexture(slot, tex);
            }

            var root = new GameObject(name);
            var gos = new Dictionary<long, GameObject>();
            foreach (var kv in byId)
            {
                if (kv.Value.Name != "Model") continue;
                var go = new GameObject(ObjName(kv.Value));
                var t = Prop3(kv.Value, "Lcl Translation"); var r = Prop3(kv.Value, "Lcl Rotation"); var s = Prop3(kv.Value, "Lcl Scaling");
                if (t.HasValue) go.transform.localPosition = t.Value;
                if (r.HasValue) go.transform.localEulerAngles = r.Value;
                if (s.HasValue) go.transform.localScale = s.Value;
                gos[kv.Key] = go;
            }
            foreach (var kv in gos)
            {
                GameObject parent = null;
                var matList = new List<Material>();
                Mesh mesh = null;
                foreach (var l in links)
                {
                    if (l.child == kv.Key && parent == null && l.parent != kv.Key) gos.TryGetValue(l.parent, out parent);
                    if (l.parent != kv.Key) continue;
                    if (mesh == null && meshes.TryGetValue(l.child, out var m)) mesh = m;
                    if (mats.TryGetValue(l.child, out var mat)) matList.Add(mat);
                }
                kv.Value.transform.SetParent((parent ?? root).transform, false);
                if (mesh == null) continue;
                kv.Value.AddComponent<MeshFilter>().sharedMesh = mesh;
                kv.Value.AddComponent<MeshRenderer>().sharedMaterials = matList.ToArray();
            }
            return root;
        }

        static Texture2D LoadTexture(Node tn, long id, Dictionary<long, Node> byId, List<(long child, long parent, string prop)> links, string folder, Dictionary<string, Texture2D> cache)
        {
            var names = new List<string> { tn.Kid("RelativeFilename")?.Str(0), tn.Kid("FileName")?.Str(0) };
            foreach (var l in links)
                if (l.parent == id && byId.TryGetValue(l.child, out var v) && v.Name == "Video")
                { names.Add(v.Kid("RelativeFilename")?.Str(0)); names.Add(v.Kid("Filename")?.Str(0)); }
            foreach (var n in names)
            {
                if (string.IsNullOrEmpty(n)) continue;
                var rel = n.Replace('\\', '/');
                var candidates = folder == null ? new[] { rel } : new[] { Path.Combine(folder, rel), Path.Combine(folder, Path.GetFileName(rel)), rel };
                foreach (var p in candidates)
                {
                    if (!File.Exists(p)) continue;
                    var full = Path.GetFullPath(p);
                    if (cache.TryGetValue(full, out var hit)) return hit;
                    var tex = new Texture2D(2, 2) { name = Path.GetFileNameWithoutExtension(p) };
                    if (!tex.LoadImage(File.ReadAllBytes(p))) continue;
                    return cache[full] = tex;
                }
            }
            return null;
        }
    }
}
