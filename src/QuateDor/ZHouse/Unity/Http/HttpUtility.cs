/*
 * Sends HTTP requests through Unity's WWW inside a coroutine started on Timers.Inst and reports
 * the result to a single HttpResponse callback. The RequestPost overloads build the body and
 * headers and pass them to Send. Send starts SendRoutine, which waits for the WWW to finish, sorts
 * the result into Success, Failed or NetError, and then calls the callback if one was given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;

namespace QuateDor.ZHouse.Unity.Http
{
    /// <summary>
    /// Requests to full URLs, answered on the main thread.
    /// </summary>
    public static class HttpUtility
    {
        public static void RequestPost(string url, string json, Action<HttpResponse> cb)
        {
            var headers = new Dictionary<string, string> {{"Content-Type", "application/json"}};
            // A null json is sent as an empty body, so the request is still a JSON POST rather
            // than a GET.
            Send(url, Encoding.UTF8.GetBytes(json ?? ""), headers, cb);
        }

        /// <summary>
        /// A POST with an empty body.
        /// </summary>
        public static void RequestPost(string url, Action<HttpResponse> cb)
        {
            // This is a non-null empty array, so the request stays a POST; Send treats a null
            // postData as a GET.
            Send(url, new byte[0], new Dictionary<string, string>(), cb);
        }

        /// <summary>
        /// Null postData sends a GET. The callback runs once: Success with the body, Failed on an
        /// HTTP error status, NetError when no status came back.
        /// </summary>
        internal static void Send(string url, byte[] postData, Dictionary<string, string> headers,
            Action<HttpResponse> cb)
        {
            // The work is deferred to the coroutine, so the callback always runs after this method
            // returns, never during it.
            Timers.Inst.StartCoroutine(SendRoutine(url, postData, headers, cb));
        }

        private static IEnumerator SendRoutine(string url, byte[] postData, Dictionary<string, string> headers,
            Action<HttpResponse> cb)
        {
            WWW www = null;
            string startError = null;
            try
            {
                // If the WWW constructor throws, there is no request to wait on, and the exception
                // message becomes the NetError text.
                www = new WWW(url, postData, headers);
            }
            catch (Exception e)
            {
                startError = e.Message;
            }

            var response = new HttpResponse();
            if (www == null)
            {
                response.Code = HttpRequestStates.NetError;
                response.Data = startError;
            }
            else
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                {
                    response.Code = HttpRequestStates.Success;
                    response.Data = www.text;
                }
                else
                {
                    // Both branches have a non-empty error. A STATUS header shows the server did
                    // answer, so the error is an HTTP failure; without one, nothing came back.
                    response.Code = HasStatus(www) ? HttpRequestStates.Failed : HttpRequestStates.NetError;
                    response.Data = www.error;
                }
            }

            if (cb != null)
                cb(response);
        }

        private static bool HasStatus(WWW www)
        {
            var headers = www.responseHeaders;
            if (headers == null)
                return false;
            foreach (var key in headers.Keys)
            {
                // Unity's WWW stores the status line under a "STATUS" key. The match ignores case
                // because the key's casing can vary.
                if (string.Equals(key, "STATUS", StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            return false;
        }
    }
}
