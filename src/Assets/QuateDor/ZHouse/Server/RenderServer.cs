/*
 * Sends a captured texture to the render server as a new task, polls that task's status, and
 * downloads the rendered PNG, all through one static task id. RequestRenderImg must run first,
 * because it creates the id in _uuid, and RequestTaskStatus and GetRenderImage both read it. A
 * later request therefore replaces the task the other two calls refer to. If one of the POST calls
 * fails, no callback runs at all, while a failed download passes null to its callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using QuateDor.ZHouse.Unity.Common;
using QuateDor.ZHouse.Unity.Http;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View;
using Assets.QuateDor.ZHouse.View.Tip;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.Server
{
    public class RenderServer
    {
        /// <summary>
        /// The texture is JPEG-encoded and Base64-wrapped inside a TilingData JSON string, and that
        /// string is nested as a field of the request body, so the server receives JSON within
        /// JSON. finish runs only when the POST succeeds and the reply's msg is exactly "ok"; any
        /// other reply opens a tip view instead.
        /// </summary>
        public static void RequestRenderImg(Texture2D texture, string code, Action finish)
        {
            TilingData data = new TilingData()
            {
                code = code,
                texture = Convert.ToBase64String(texture.EncodeToJPG()),
            };
            string url = AppConfig.ServerConfig.RenderServer + "/newtask";
            // Format "N" gives 32 hex digits with no hyphens. The id is stored before the request
            // goes out, so later status polls use it even if this task fails to start.
            _uuid = Guid.NewGuid().ToString("N");
            NewTaskRequest param = new NewTaskRequest()
            {
                uuid = _uuid,
                task = JsonUtility.ToJson(data),
            };

            HttpUtility.RequestPost(url, JsonUtility.ToJson(param), response =>
            {
                if (response.Code == HttpRequestStates.Success)
                {
                    NewTaskResponse respons = JsonUtility.FromJson<NewTaskResponse>(response.Data);
                    if (respons.msg != "ok")
                    {
                        ViewManager.Inst.OpenView<TipView>().InitShow("开始渲染任务失败");
                        return;
                    }

                    finish?.Invoke();
                }
            });
        }

        private static string _uuid;

        /// <summary>
        /// A status of 0 returns without calling finish, so the caller has to poll again. Any other
        /// status value is passed through unchanged.
        /// </summary>
        public static void RequestTaskStatus(Action<int> finish)
        {
            string url = AppConfig.ServerConfig.RenderServer + "/gettaskstatus";
            TaskStatusRequest param = new TaskStatusRequest()
            {
                uuid = _uuid,
            };

            HttpUtility.RequestPost(url, JsonUtility.ToJson(param), response =>
            {
                if (response.Code == HttpRequestStates.Success)
                {
                    TaskStatus respons = JsonUtility.FromJson<TaskStatus>(response.Data);
                    if(respons.status == 0)
                        return;

                    finish?.Invoke(respons.status);
                }
            });
        }

        public static void GetRenderImage(Action<Texture2D> finish)
        {
            // The download name is built from the stored id; for example, id ab12 gives
            // /download/ab12_render.png.
            string url = AppConfig.ServerConfig.RenderServer + "/download/" + _uuid + "_render.png";
            Timers.Inst.StartCoroutine(LoadTexture(url, finish));
        }

        /// <summary>
        /// Runs as a coroutine on Timers.Inst. On a WWW error, finish receives null instead of not
        /// being called, and the WWW is disposed after the callback in both cases.
        /// </summary>
        private static IEnumerator LoadTexture(string url, Action<Texture2D> finish)
        {
            WWW www = new WWW(url);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                finish?.Invoke(www.texture);
            }
            else
            {
                finish?.Invoke(null);
            }
            www.Dispose();
        }
    }

    [Serializable]
    public class NewTaskRequest
    {
        public string uuid;
        public string task;
    }

    [Serializable]
    public class TaskStatusRequest
    {
        public string uuid;
    }
    [Serializable]
    public class TaskStatus
    {
        public int status;
    }

    public class NewTaskResponse
    {
        public string msg;
    }

    [Serializable]
    public class TilingData
    {
        public string code;
        public string texture;
    }
}
