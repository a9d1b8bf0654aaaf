namespace QuateDor.ZHouse.Unity.Http
{
    /// <summary>
    /// What every HTTP callback receives: the outcome and the response body (the error text when it
    /// failed).
    /// </summary>
    public class HttpResponse
    {
        public HttpRequestStates Code;
        public string Data;
    }
}
