namespace TriLib
{
    /// <summary>
    /// Callback called when an embedded texture is found.
    /// </summary>
    public delegate EmbeddedTextureData EmbeddedTextureLoadCallback(string path);
}
