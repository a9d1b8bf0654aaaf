using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Counts and sizes of a loaded model.
/// </summary>
public static class ModelUtil
{
    /// <summary>
    /// Sums triangles and vertices over every mesh under go and measures their bounds in go's own
    /// axes. Returns go's x rotation (-180..180): a model turned upright from Z-up gives about ±90,
    /// an unrotated one 0.
    /// </summary>
    public static float GetTrisVerts(GameObject go, out int tris, out int verts, out Vector3 size)
    {
        tris = 0;
        verts = 0;
        size = Vector3.zero;
        if (go == null)
            return 0;

        var root = go.transform;
        var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        var max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        var any = false;
        foreach (var filter in go.GetComponentsInChildren<MeshFilter>())
        {
            var mesh = filter.sharedMesh;
            if (mesh == null)
                continue;
            tris += mesh.triangles.Length / 3;
            var vertices = mesh.vertices;
            verts += vertices.Length;
            foreach (var v in vertices)
            {
                var p = root.InverseTransformPoint(filter.transform.TransformPoint(v));
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
                any = true;
            }
        }
        if (any)
            size = max - min;

        var angle = root.localEulerAngles.x;
        if (angle > 180)
            angle -= 360;
        return angle;
    }

    /// <summary>
    /// Bytes of the mesh data: position, normal and uv per vertex, 16-bit indices.
    /// </summary>
    public static int GetMeshMemory(int tris, int verts)
    {
        return verts * (12 + 12 + 8) + tris * 3 * 2;
    }

    /// <summary>
    /// Bytes of the distinct main and normal textures of go's renderers, at 4 bytes a pixel.
    /// </summary>
    public static int GetTextureMemory(GameObject go)
    {
        if (go == null)
            return 0;
        var seen = new HashSet<Texture>();
        var memory = 0;
        foreach (var renderer in go.GetComponentsInChildren<Renderer>())
        {
            foreach (var mat in renderer.sharedMaterials)
            {
                if (mat == null)
                    continue;
                memory += Count(mat.mainTexture, seen);
                if (mat.HasProperty("_BumpMap"))
                    memory += Count(mat.GetTexture("_BumpMap"), seen);
            }
        }
        return memory;
    }

    private static int Count(Texture tex, HashSet<Texture> seen)
    {
        if (tex == null || !seen.Add(tex))
            return 0;
        return tex.width * tex.height * 4;
    }
}
