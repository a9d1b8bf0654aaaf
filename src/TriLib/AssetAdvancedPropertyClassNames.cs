/*
 * Enumerates advanced importer settings, one member per setting. Most names start with the file
 * format they affect (AC, ASE, Collada, FBX, IFC, LWO, MD2, Ogre and others) or with the
 * processing step they tune (normals, tangents, debone, splitting, UV transforms).
 */
namespace TriLib
{
    /// <summary>
    /// No member has an explicit value, so each member's number is its position:
    /// ACImportEvalSubdivision is 0 and the last member is 62. Inserting or reordering members
    /// renumbers every later one and changes the meaning of any stored value.
    /// </summary>
    public enum AssetAdvancedPropertyClassNames
    {
        ACImportEvalSubdivision,
        ACImportSeparateBackfaceCull,
        ASEImportReconstructNormals,
        CalculateNormalsMaxSmoothingAngle,
        CalculateTangentsMaxSmoothingAngle,
        CalculateTangentsTextureChannelIndex,
        /// <summary>
        /// The Collada entries are split: this one sits with the other import flags, and
        /// ColladaImportUseColladaNames comes at the very end.
        /// </summary>
        ColladaImportIgnoreUpDirection,
        DeboneThreshold,
        DeboneAllOrNone,
        FBXImportReadAllMaterials,
        FBXImportOptimizeEmptyAnimationCurves,
        FBXImportEmbeddedTextureLegacyNaming,
        FBXImportStrictMode,
        FBXImportReadLights,
        FBXImportReadMaterials,
        FBXImportPreservePivots,
        FBXImportReadAllGeometryLayers,
        FBXImportReadTextures,
        FBXImportReadCameras,
        FBXImportReadAnimations,
        FindDegeneratesRemove,
        FindInvalidDataAnimAccuracy,
        IFCImportSkipSpaceRepresentations,
        IFCImportCylindricalTesselation,
        IFCImportSmoothingAngle,
        IFCImportCustomTriangulation,
        ImportNoSkeletonMeshes,
        ImportFavourSpeed,
        ImportGlobalKeyframe,
        ImproveCacheLocalityPostTransformCacheSize,
        IRRImportAnimFPS,
        LimitBoneWeightsMaxWeights,
        LWOImportOneLayerOnly,
        LWSImportAnimStart,
        LWSImportAnimEnd,
        MD2ImportKeyframe,
        MD3ImportShaderSource,
        MD3ImportKeyframe,
        MD3ImportSkinName,
        MD3ImportHandleMultiPart,
        MD5ImportNoAnimAutoLoad,
        MDCImportKeyframe,
        MDLmportKeyframe,
        MDLImportColormap,
        OgreImportMaterialFile,
        OgreImportTextureTypeFromFilename,
        OptimizeGraphExcludeList,
        PreTransformVerticesNormalize,
        PreTransformVerticesKeepHierarchy,
        PreTransformVerticesRootTransformation,
        PreTransformVerticesAddRootTransformation,
        RemoveComponentFlags,
        RemoveRedundantMaterialsExcludeList,
        SMDImportKeyframe,
        SortByPrimitiveTypeRemove,
        SplitByBoneCountMaxBones,
        SplitLargeMeshesTriangleLimit,
        SplitLargeMeshesVertexLimit,
        TerImportMakeUVs,
        TransformUVCoordsEvaluate,
        UnrealImportKeyframe,
        UnrealHandleFlags,
        /// <summary>
        /// Being last, this member has the highest value, 62, so new members added after it do not
        /// shift any earlier number.
        /// </summary>
        ColladaImportUseColladaNames
    }
}
