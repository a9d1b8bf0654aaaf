namespace Assets.QuateDor.ZHouse.View
{
    public class ViewEvent
    {
        /// <summary>
        /// Event names raised when a thumbnail changes; listeners match on these strings.
        /// </summary>
        public const string UpdateModelThumbnail = "UpdateModelThumbnail";
        public const string UpdateTilingThumbnail = "UpdateTilingThumbnail";
    }
}
