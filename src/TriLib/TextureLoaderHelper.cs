using System;
using UnityEngine;
using Material = UnityEngine.Material;

namespace TriLib
{
    /// <summary>
    /// Callback used when a texture is loaded.
    /// </summary>
    public delegate void TextureLoadHandle(string sourcePath, Material material, string propertyName, Texture2D texture);

    /// <summary>
    /// Callback used when a texture is pre-loaded.
    /// </summary>
    public delegate void TexturePreLoadHandle(IntPtr scene, string path, string name, Material material, string propertyName, ref bool checkAlphaChannel,
        TextureWrapMode textureWrapMode = TextureWrapMode.Repeat, string basePath = null, TextureLoadHandle onTextureLoaded = null,
        TextureCompression textureCompression = TextureCompression.None, bool isNormalMap = false);
}
