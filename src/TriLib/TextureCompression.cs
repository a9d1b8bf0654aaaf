/*
 * Selects texture compression; TexturePreLoadHandle defaults it to None.
 */
namespace TriLib
{
    public enum TextureCompression
    {
        None,
        NormalQuality,
        HighQuality
    }
}
