using Material = UnityEngine.Material;

namespace TriLib
{
    /// <summary>
    /// Callback used for when a material is created.
    /// </summary>
    public delegate void MaterialCreatedHandle(uint materialIndex, bool isOverriden, Material material);
}
