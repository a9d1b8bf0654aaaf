namespace QuateDor.ZHouse.Unity.Http
{
    /// <summary>
    /// One query parameter; a null value is sent empty.
    /// </summary>
    public class HttpGetParams
    {
        public readonly string Key;
        public readonly string Value;

        public HttpGetParams(string key, string value)
        {
            Key = key;
            Value = value;
        }
    }
}
