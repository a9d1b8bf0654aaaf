/*
 * Lists the main API's calls. Because a request's path is the member's name, renaming or
 * respelling a member changes the URL it is sent to.
 */
namespace QuateDor.ZHouse.Unity.Http
{
    /// <summary>
    /// The main API's requests; each is sent to ApiServer + "/" + its name.
    /// </summary>
    public enum RequestType
    {
        Login,
        ToolVersion,
        EntUser,
        LimitQuery,
        RequestCategory,
        RequestMaterial,
        RequestTaskTag,
        RequestBlock,
        RequestTilling,
        RequestBlock_Pub,
        RequestTilling_Pub,
        AddTiling,
        GetTiling_Pub,
        AddBlock,
        GetBlock_Pub,
        DeleteBlock,
        DeleteTiling,
        DeleteBlock_Pub,
        /// <summary>
        /// The odd spelling and casing must stay exactly as they are, since this text itself is the
        /// path segment.
        /// </summary>
        DetetTIling_Pub,
        PublicBlock,
        PublicTiling,
        PutWayBlock,
        PutWayTiling,
        OffsBlock,
        OffsTiling,
        PutWayBlockCancel,
        PutWayTilingCancel,
        GetBlockByCode,
        GetTilingByCode,
        RequestDefaultAttributes,
        GetHouseCategory,
        BrandList,
        HoleAttrByCode,
        TilingAttrByCode,
        HoleDataByCode,
        TilingDataByCode,
        AddOrUpdateProduct,
        GetNoReadCount,
        SetAllRead,
        GetMessageList
    }
}
