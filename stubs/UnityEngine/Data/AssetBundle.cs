// Stand-in for the Unity engine: AssetBundle. The conversion server's Unity build is not rebuilt, so a bundle holds
// the uploaded model file itself; LoadAsset builds the model (an asset, not in the scene) with EngineHost.AsciiFbx,
// in metres as the conversion's import leaves it (file units are centimetres).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        byte[] data;
        bool unloaded;
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        AssetBundle() { }

        /// <summary>Null when there are no bytes.</summary>
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null || binary.Length == 0) return null;
            return new AssetBundle { data = binary };
        }

        public T LoadAsset<T>(string name) where T : Object { return LoadAsset(name, typeof(T)) as T; }

        /// <summary>The model as a GameObject asset named <paramref name="name"/> (the same object on each call);
        /// null for other types or an unreadable file.</summary>
        public Object LoadAsset(string name, Type type)
        {
            if (name == null) throw new ArgumentNullException(nameof(name));
            if (unloaded || !type.IsAssignableFrom(typeof(GameObject))) return null;
            if (loaded.TryGetValue(name, out var hit) && hit != null) return hit;
            GameObject go;
            using (EngineHost.Scene.AssetScope()) go = EngineHost.AsciiFbx.Load(data, name);
            if (go == null) return null;
            // The conversion's import turns the file's centimetres into metres, as the FBX path's ModelInfo expects.
            foreach (var t in go.GetComponentsInChildren<Transform>(true)) if (t != go.transform) t.localPosition /= 100f;
            foreach (var filter in go.GetComponentsInChildren<MeshFilter>(true))
            {
                var verts = filter.sharedMesh.vertices;
                for (var i = 0; i < verts.Length; i++) verts[i] /= 100f;
                filter.sharedMesh.vertices = verts;
            }
            loaded[name] = go;
            return go;
        }

        /// <summary>With true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            unloaded = true;
            if (unloadAllLoadedObjects) foreach (var o in loaded.Values) if (o != null) DestroyImmediate(o);
            loaded.Clear();
            data = null;
        }
    }
}
