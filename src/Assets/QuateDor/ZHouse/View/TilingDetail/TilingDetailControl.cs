/*
 * Opens the tile detail view in one of two ways: blank for a new tile, or for an existing tile
 * after fetching it again by code. In both cases the material list is loaded before the view
 * opens. It also lets the user pick a local jpg, with the last path remembered, and loads that
 * file into a Texture2D on a coroutine. It then uploads a tile as a chain of callbacks on a cloned
 * texture. The steps get a uuid, upload the scaled image or images and the icon, and finally save
 * the tile. Control and view share state through the model: the update flag, the current tile data
 * and the dialog's default path.
 */
using System;
using System.Collections;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.Server;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.Code;
using UnityEngine;
using Crosstales.FB;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.TilingDetail
{
    public class TilingDetailControl : ControlBase<TilingDetailControl, TilingDetailModel>
    {
        private const int TextureSize = 512;
        private const int HighSize = 1024;

        /// <summary>
        /// A null argument means create: the model gets a fresh TilingBaseData and IsUpdate false.
        /// Otherwise IsUpdate is set to true at once, and CurTilingData is replaced only when the
        /// fetch by code returns.
        /// </summary>
        public void OpenView(TilingBaseData data = null)
        {
            if (data == null)
            {
                data = new TilingBaseData();
                Model.IsUpdate = false;
                Model.CurTilingData = data;
                RequestMaterialData();
                return;
            }

            Model.IsUpdate = true;
            RequestDetailByCode(data.code, (tilingBaseData =>
            {
                Model.CurTilingData = tilingBaseData;
                RequestMaterialData();
            }));
        }

        private void RequestDetailByCode(int code, Action<TilingBaseData> complete)
        {
            BlockServer.GetDetailByCode(code, false, (data =>
            {
                // A response that does not parse or holds no tile (one deleted meanwhile) leaves the
                // view unopened, because the completion callback is never invoked.
                var result = JsonUtility.FromJson<Response<TilingBaseData>>(data);
                if (result == null || result.data == null) return;
                complete?.Invoke(result.data);
            }));
        }

        /// <summary>
        /// The view is opened inside the material list callback, so it can rely on that list
        /// already being loaded when OnOpen runs.
        /// </summary>
        private void RequestMaterialData()
        {
            BlockListControl.Model.GetMaterialList(() =>
            {
                ViewManager.Inst.OpenView<TilingDetailView>();
            });
        }

        public void OpenFile(Action<string> onComplet)
        {
            var extensions = new[] {new ExtensionFilter("贴图文件", "jpg")};
            // A stored path wins when it is non-empty; otherwise the model's current default is
            // kept as the dialog's starting path.
            Model.ModelDefultPath = string.IsNullOrEmpty(PlayerPrefsData.GetTilingFilePath()) ? Model.ModelDefultPath : PlayerPrefsData.GetTilingFilePath();
            var filePath = FileBrowser.OpenSingleFile("打开文件", Model.ModelDefultPath, extensions);
            if (!string.IsNullOrEmpty(filePath))
            {
                // The full chosen file path is stored and offered as the starting path next time.
                PlayerPrefsData.SetTilingFilePath(filePath);
                onComplet?.Invoke(filePath);
            }
            else
            {
                // An empty result, such as a cancelled dialog, shows a tip and does not invoke the
                // callback.
                ViewManager.Inst.OpenView<Tip.TipView>().InitShow("尚未上传贴图");
            }
        }

        public void GetTexture(string path, Action<Texture2D> complete)
        {
            Timers.Inst.StartCoroutine(LoadTexture(path, complete));
        }

        private IEnumerator LoadTexture(string path, Action<Texture2D> complete)
        {
            var url = path.StartsWith("https:") ? path : "file://" + path;
            var www = new WWW(url);
            yield return www;
            // The callback runs only when the request finished without an error; on failure
            // nothing is reported to the caller.
            if (www.isDone&&string.IsNullOrEmpty(www.error))
            {
                var texture = www.texture;
                yield return new WaitForFixedUpdate();
                complete?.Invoke(texture);
            }
        }

        /// <summary>
        /// Copies the pixels into a new texture of the same size, so later scaling touches only the
        /// copy. GetPixels requires the source texture to be readable.
        /// </summary>
        private Texture2D CloneTexture(Texture2D texture)
        {
            var tex = new Texture2D(texture.width,texture.height);
            tex.SetPixels(texture.GetPixels());
            tex.Apply();
            return tex;
        }

        /// <summary>
        /// Works on a copy so the scaling below does not alter the texture shown in the view; the
        /// copy is destroyed when the chain ends. Order is uuid, then the large image(s), then the
        /// 120 px icon, then the tile save; the first failure reports a message and stops the chain.
        /// </summary>
        public void AddOrUpdateTiling(Texture2D texture, TilingBaseData data, Action<string, TilingBaseData> complete,bool isUpdate)
        {
            texture = CloneTexture(texture);
            // The original callback is kept in a local before complete is reassigned. If the new
            // lambda called complete itself, it would call itself endlessly.
            var finish = complete;
            complete = (message, result) => { UnityEngine.Object.Destroy(texture); finish?.Invoke(message, result); };
            var category = data.GetCategory();
            UploadServer.RequestUUid((uuid =>
            {
                if (string.IsNullOrEmpty(uuid))
                {
                    complete?.Invoke("获取uuid失败",null);
                    return;
                }

                // A single ImageParam serves every upload. Prefix is changed before each step and
                // its image is scaled in place, so each step sees the size left by the one before;
                // the icon must come after the large images.
                var param = new ImageParam(uuid, texture, "jpg") {Category = category};
                UploadBigImage(param, data, (bigUrl =>
                {
                    if (string.IsNullOrEmpty(bigUrl))
                    {
                        complete?.Invoke("上传大图失败",null);
                        return;
                    }

                    param.Prefix = "icon";
                    UploadImage(param, 120, (url =>
                    {
                        if (string.IsNullOrEmpty(url))
                        {
                            complete?.Invoke("上传icon失败",null);
                            return;
                        }

                        data.icon = url;
                        // The server save receives the wrapped callback, so the cloned texture is
                        // destroyed whether the save succeeds or fails.
                        BlockServer.AddOrUpdateTiling(data, complete,isUpdate);
                    }));
                }));
            }));
        }

        /// <summary>
        /// Scales only when a side exceeds limitSize; the image is changed in place on the param,
        /// and smaller images are uploaded unchanged.
        /// </summary>
        private void UploadImage(ImageParam param, float limitSize, Action<string> finish)
        {
            var tex = param.CurImage;
            if (tex.width > limitSize || tex.height > limitSize)
            {
                var size = AppUtility.GetMatchSize(tex.width, tex.height, limitSize);
                TextureUtility.ThreadData.ScalePoint(tex, (int) size.x, (int) size.y);
            }
            UploadServer.RequestUploadImg(param, finish);
        }

        /// <summary>
        /// Images larger than 512 on either side are first uploaded as "high", capped at 1024, and
        /// then as "big", capped at 512. For example, 2000x1000 gets both uploads, while 400x300
        /// gets only the big one. pathUrl always takes the big URL; highModelUrl takes the high
        /// URL, or the big URL when no high upload happened.
        /// </summary>
        private void UploadBigImage(ImageParam param, TilingBaseData data, Action<string> finish)
        {
            Action<string> upload = highUrl =>
            {
                param.Prefix = "big";
                UploadImage(param, TextureSize, url =>
                {
                    if (string.IsNullOrEmpty(url))
                    {
                        // An empty string is the failure signal; AddOrUpdateTiling tests it with
                        // IsNullOrEmpty and stops the chain.
                        finish?.Invoke(string.Empty);
                        return;
                    }

                    data.highModelUrl = string.IsNullOrEmpty(highUrl) ? url : highUrl;
                    data.pathUrl = url;
                    finish?.Invoke(url);
                });
            };

            var tex = param.CurImage;
            // This test uses the image's size before any scaling in this chain.
            if (tex.width > TextureSize || tex.height > TextureSize)
            {
                param.Prefix = "high";
                UploadImage(param, HighSize, url =>
                {
                    if (string.IsNullOrEmpty(url))
                    {
                        finish?.Invoke(string.Empty);
                        return;
                    }
                    upload(url);
                });
            }
            else
            {
                upload(string.Empty);
            }
        }
    }
}
