/*
 * Builds each API request from a request type, optional query parameters and identity headers held
 * in static fields, then hands it to HttpUtility.Send. The phone and header values apply to every
 * later request, so they need to be set before the calls that use them. A field that is still null
 * is left out of the headers.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Assets.QuateDor.ZHouse.Common;

namespace QuateDor.ZHouse.Unity.Http
{
    /// <summary>
    /// The main API: each RequestType goes to ApiServer + "/" + its name, with the headers set after
    /// login.
    /// </summary>
    public static class HttpManager
    {
        private static string _phone;
        private static string _userId;
        private static string _passportId;
        private static string _companyId;

        public static void SetPhone(string phone)
        {
            _phone = phone;
        }

        public static void SetHeaderInfo(string userId, string passportId, string companyId)
        {
            _userId = userId;
            _passportId = passportId;
            _companyId = companyId;
        }

        public static void RequestGet(RequestType type, Action<HttpResponse> cb, List<HttpGetParams> getParams = null)
        {
            // A GET sends a null body and no Content-Type header.
            HttpUtility.Send(BuildUrl(type, getParams), null, BuildHeaders(false), cb);
        }

        /// <summary>
        /// A null json sends an empty body.
        /// </summary>
        public static void RequestPost(RequestType type, string json, Action<HttpResponse> cb,
            List<HttpGetParams> getParams = null)
        {
            var body = json == null ? new byte[0] : Encoding.UTF8.GetBytes(json);
            HttpUtility.Send(BuildUrl(type, getParams), body, BuildHeaders(true), cb);
        }

        private static string BuildUrl(RequestType type, List<HttpGetParams> getParams)
        {
            // The enum member's name is the path segment, so renaming a RequestType member changes
            // the URL it calls.
            var url = new StringBuilder(AppConfig.ServerConfig.ApiServer).Append('/').Append(type.ToString());
            if (getParams != null)
            {
                var first = true;
                foreach (var param in getParams)
                {
                    // Parameters that are null or have an empty key are skipped, and the first one
                    // kept gets the '?'. Keys and values are percent-escaped, so key "q" with
                    // value "a b" adds "?q=a%20b".
                    if (param == null || string.IsNullOrEmpty(param.Key))
                        continue;
                    url.Append(first ? '?' : '&')
                        .Append(Uri.EscapeDataString(param.Key))
                        .Append('=')
                        .Append(Uri.EscapeDataString(param.Value ?? ""));
                    first = false;
                }
            }
            return url.ToString();
        }

        private static Dictionary<string, string> BuildHeaders(bool json)
        {
            var headers = new Dictionary<string, string>();
            // Only POST bodies are marked as JSON.
            if (json)
                headers["Content-Type"] = "application/json";
            if (_phone != null)
                headers["phone"] = _phone;
            if (_userId != null)
                headers["userId"] = _userId;
            if (_passportId != null)
                headers["passportId"] = _passportId;
            if (_companyId != null)
                headers["companyId"] = _companyId;
            return headers;
        }
    }
}
