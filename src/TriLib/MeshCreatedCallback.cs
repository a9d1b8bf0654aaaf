using UnityEngine;

namespace TriLib
{
    /// <summary>
    /// Callback used when a mesh has been created.
    /// </summary>
    public delegate void MeshCreatedHandle(uint meshIndex, Mesh mesh);
}
