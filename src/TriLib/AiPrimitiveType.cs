namespace TriLib
{
    /// <summary>
    /// Bit flags, for example Triangle | Polygon = 0xC (12); used as the mask of primitive types to
    /// sort out.
    /// </summary>
    [System.Flags]
    public enum AiPrimitiveType
    {
        /// <summary>
        /// Point-type of primitives (only defined for completeness, unlikely to be supported by LibAssimp)
        /// </summary>
        Point = 0x1,
        /// <summary>
        /// Point-type of lines (only defined for completeness, unlikely to be supported by LibAssimp)
        /// </summary>
        Line = 0x2,
        /// <summary>
        /// Point-type of triangles.
        /// </summary>
        Triangle = 0x4,
        /// <summary>
        /// Point-type of polygons.
        /// </summary>
        Polygon = 0x8,
    }
}
