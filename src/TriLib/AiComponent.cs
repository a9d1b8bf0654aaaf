using System;
using TriLib;

namespace TriLib
{
    /// <summary>
    /// Bit flags to combine with OR, for example Normals | TexCoords = 0x12 (18). Values follow the
    /// native library's bits, there is no 0x1 and no zero member, so they must not be renumbered.
    /// </summary>
    [System.Flags]
    public enum AiComponent
    {
        /// <summary>
        /// Normals are calculated when model is loaded.
        /// </summary>
        Normals = 0x2,
        /// <summary>
        /// Tangents and Bitangents are calculated when model is loaded.
        /// </summary>
        TangentsAndBitangents = 0x4,
        /// <summary>
        /// Colors are forwarded from the model's vertices.
        /// </summary>
        Colors = 0x8,
        /// <summary>
        /// Uv's are forwarded from the model's vertices.
        /// </summary>
        TexCoords = 0x10,
        /// <summary>
        /// BoneWeights are forwarded from the model's vertices.
        /// </summary>
        BoneWeights = 0x20,
        /// <summary>
        /// Animations are forwarded from the file.
        /// </summary>
        Animations = 0x40,
        /// <summary>
        /// Textures are loaded from the file.
        /// </summary>
        Textures = 0x80,
        /// <summary>
        /// Lights are loaded from the file.
        /// </summary>
        Lights = 0x100,
        /// <summary>
        /// Cameras are loaded from the file.
        /// </summary>
        Cameras = 0x200,
        /// <summary>
        /// Meshes are loaded from the file.
        /// </summary>
        Meshes = 0x400,
        /// <summary>
        /// Materials are loaded from the file.
        /// </summary>
        Materials = 0x800
    }
}
