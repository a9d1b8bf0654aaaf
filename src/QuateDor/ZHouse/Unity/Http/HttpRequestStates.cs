namespace QuateDor.ZHouse.Unity.Http
{
    public enum HttpRequestStates
    {
        Success,
        OK = Success,
        Ok = Success,
        /// <summary>The server could not be reached (no HTTP status came back).</summary>
        NetError,
        /// <summary>The server answered with an HTTP error status.</summary>
        Failed
    }
}
