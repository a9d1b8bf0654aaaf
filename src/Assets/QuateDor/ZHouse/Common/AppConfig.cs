namespace Assets.QuateDor.ZHouse.Common
{
    public static class AppConfig
    {
        /// <summary>
        /// The service addresses; set by the start class from the settings file when still null.
        /// </summary>
        public static ServerConfig ServerConfig;

        /// <summary>
        /// Sent lowercased as the login's source.
        /// </summary>
        public static RunDevice Device = RunDevice.Ipad;
    }

    /// <summary>
    /// The service addresses under one base URL, none ending in '/'.
    /// </summary>
    public class ServerConfig
    {
        public string ApiServer;
        public string ModelServer;
        public string RenderServer;
        public string AssetServer;

        public ServerConfig(string baseUrl)
        {
            var root = (baseUrl ?? "").TrimEnd('/');
            ApiServer = root + "/api";
            ModelServer = root + "/model";
            RenderServer = root + "/render";
            AssetServer = root + "/asset";
        }
    }
}
