namespace QuateDor.ZHouse.Unity.Loader
{
    public static class LoaderConfig
    {
        /// <summary>
        /// The platform folder of the asset bundles on the asset server.
        /// </summary>
        public static string Platform = "windows";
    }
}
