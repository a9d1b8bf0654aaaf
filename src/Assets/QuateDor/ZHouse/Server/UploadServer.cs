/*
 * Talks to the model server: it fetches a new id, uploads a model file and thumbnail images as
 * multipart forms, and queries upload status. Uploads go through RequestPost, a coroutine on
 * Timers.Inst. It returns the raw response text only when the call has no error and the JSON msg
 * is "ok"; otherwise it returns an empty string. Callers turn that result into a file name, a
 * server path, or empty. Status queries skip the msg check and pass back whatever text arrives.
 * ImageParam supplies the encoded bytes and the file name for image uploads.
 */
using System;
using System.Collections;
using System.IO;
using QuateDor.ZHouse.Unity.Common;
using QuateDor.ZHouse.Unity.Http;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.ModelDetail;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.QuateDor.ZHouse.Server
{
    [Serializable]
    public class UUidInfo
    {
        public string uuid;
    }

    public class UploadResponse
    {
        public string msg;
    }

    [Serializable]
    public class ProgressResponse
    {
        public int code;
        public string msg;
        public int stat;
        public int progress;
    }

    public class ImageParam
    {
        public string Category;
        public Texture2D CurImage;
        public string Ext = "jpg";
        public string UUid = string.Empty;
        public string Prefix = "icon";

        public ImageParam(string uuid, Texture2D texture2D, string ext = "jpg")
        {
            UUid = uuid;
            CurImage = texture2D;
            Ext = ext;
        }

        public byte[] Data
        {
            // Encodes on every read: JPEG when Ext is exactly "jpg", PNG for any other value.
            get { return Ext == "jpg" ? CurImage.EncodeToJPG() : CurImage.EncodeToPNG(); }
        }

        public string GetName()
        {
            // With the defaults, id ab12 gives icon_ab12.jpg.
            return Prefix + "_" + UUid + "." + Ext;
        }
    }

    [Serializable]
    public class DeleteBlockParm
    {
        public string companyId;
        public string id;
        public string userId;
        public string passportId;
    }

    public class UploadServer
    {
        /// <summary>
        /// An empty string tells finish that the request failed; on success finish gets the id
        /// parsed from the JSON.
        /// </summary>
        public static void RequestUUid(Action<string> finish)
        {
            string url = AppConfig.ServerConfig.ModelServer + "/getuuid/";
            HttpUtility.RequestPost(url, response =>
            {
                if (response.Code == HttpRequestStates.Success)
                {
                    UUidInfo info = JsonUtility.FromJson<UUidInfo>(response.Data);
                    finish?.Invoke(info.uuid);
                }
                else
                {
                    finish?.Invoke(string.Empty);
                }
            });
        }

        public static string GetModelNameByUUid(string uuid)
        {
            // For example, uuid ab12 gives zbj_ab12.zbj. RequestUploadFbx uses the same name for
            // the uploaded file and reports it on success.
            return "zbj_" + uuid + ".zbj";
        }

        public static void RequestUploadFbx(string uuid, ModelData data, Action<string> finish)
        {
            string url = AppConfig.ServerConfig.ModelServer + "/upload/";

            WWWForm form = new WWWForm();

            string fileName = GetModelNameByUUid(uuid);
            form.AddField("uuid", uuid);
            form.AddField("category", data.Category);
            form.AddField("size", data.Size);
            // Sent as text with three decimals, so 0.5 becomes "0.500".
            form.AddField("face", data.FacePercent.ToString("0.000"));
            // The whole file at data.Path is read synchronously into memory before the coroutine
            // starts, so file errors surface here and not through finish.
            byte[] bytes = File.ReadAllBytes(data.Path);
            form.AddBinaryData("file", bytes, fileName);

            // On success finish gets the uploaded file name, not the server text; an empty result
            // from RequestPost stays empty.
            Timers.Inst.StartCoroutine(RequestPost(form, url, responseText => finish?.Invoke(responseText == string.Empty ? string.Empty : fileName)));
        }

        public static void RequestUploadImg(ImageParam param, Action<string> finish)
        {
            string url = AppConfig.ServerConfig.ModelServer + "/imgupload/";

            WWWForm form = new WWWForm();

            form.AddField("uuid", param.UUid);
            form.AddField("category", param.Category);
            form.AddBinaryData("file", param.Data, param.GetName());

            Timers.Inst.StartCoroutine(RequestPost(form, url,
                responseText =>
                {
                    if (!string.IsNullOrEmpty(responseText))
                    {
                        // On success finish gets the server-side path built from category, id and
                        // file name, for example upload/chairs/ab12/icon_ab12.jpg.
                        finish?.Invoke("upload/" + param.Category + "/" + param.UUid + "/" + param.GetName());
                    }
                    else
                    {
                        finish?.Invoke(string.Empty);
                    }
                }
            ));
        }

        static IEnumerator RequestPost(WWWForm form, string url, Action<string> finish)
        {
            WWW www = new WWW(url, form);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            {
                UploadResponse uploadResponse = JsonUtility.FromJson<UploadResponse>(www.text);
                // Only a body whose msg is "ok" counts as success; any other body falls through to
                // the empty-string result below.
                if (uploadResponse.msg == "ok")
                {
                    finish?.Invoke(www.text);
                    // Disposed here because yield break skips the Dispose call at the end.
                    www.Dispose();
                    yield break;
                }
            }

            finish?.Invoke(string.Empty);
            www.Dispose();
        }

        public static void RequestUploadStatus(string uuid, Action<string> finish)
        {
            string url = AppConfig.ServerConfig.ModelServer + "/getstat/";
            WWWForm form = new WWWForm();

            form.AddField("uuid", uuid);
            Timers.Inst.StartCoroutine(RequestStatus(form, url, finish));
        }

        /// <summary>
        /// Unlike RequestPost, this passes any error-free body through unparsed, so the caller has
        /// to read stat and progress itself. Errors are logged and reported as an empty string.
        /// </summary>
        static IEnumerator RequestStatus(WWWForm form, string url, Action<string> finish)
        {
            WWW www = new WWW(url, form);
            yield return www;
            if (string.IsNullOrEmpty(www.error))
            { 
                finish?.Invoke(www.text); 
            }
            else
            {
                Debug.Log(www.error);
               finish?.Invoke(string.Empty);
            }
            www.Dispose();
        }
    }
}
