namespace TriLib
{
    /// <summary>
    /// Order matches the native metadata type codes 0 to 6; do not reorder.
    /// </summary>
    public enum AssimpMetadataType
    {
        AI_BOOL,
        AI_INT32,
        AI_UINT64,
        AI_FLOAT,
        AI_DOUBLE,
        AI_AISTRING,
        AI_AIVECTOR3D
    }
    /// <summary>
    /// Callback called when a metadata is processed.
    /// </summary>
    public delegate void MetadataProcessedHandle(AssimpMetadataType metadataType, uint metadataIndex, string metadataKey, object metadataValue);
}
