using UnityEngine;

namespace TriLib
{
    /// <summary>
    /// Describes the AssetAdvancedConfig value's type.
    /// </summary>
    public enum AssetAdvancedConfigType
    {
        /// <summary>
        /// Says which value kind a config entry holds; None when no value is set.
        /// </summary>
        None,
        Bool,
        Integer,
        Float,
        String,
        AiComponent,
        AiPrimitiveType,
        AiUVTransform,
        AiMatrix
    }
}
