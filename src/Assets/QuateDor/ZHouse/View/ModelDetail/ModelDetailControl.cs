/*
 * Drives the model-detail flow. It opens the detail view either blank for a new model or filled
 * from a server record, and it loads the material list before the view is shown. It also decides
 * whether a model needs compression before upload and loads the attribute option lists. State is
 * shared through the static Model: OpenView sets CurBaseData and IsUpdate, the view reads
 * CurBaseData when it opens, and UploadModelData passes IsUpdate on to the upload. Option lists
 * are filled per key of ModelAttKeys, two locally and the rest by HTTP requests whose replies
 * arrive after GetModelAtttypeDic returns, so remote lists appear in ModelAttTypes only once their
 * replies succeed.
 */
namespace Assets.QuateDor.ZHouse.View.ModelDetail
{
    using Crosstales.FB;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Common;
    using Model;
    using Server;
    using View.BlockList;
    using View.Code;
    using View.Tip;
    using View.Compress;
    using View.Example;
    using View.MsgBox;
    using global::QuateDor.ZHouse.Unity.Common;
    using global::QuateDor.ZHouse.Unity.Http;
    using global::QuateDor.ZHouse.Unity.Managers;


    public class ModelDetailControl : ControlBase<ModelDetailControl, ModelDetailModel>
    {
        /// <summary>
        /// With no data the view opens on default values as a new model. With data, the full record
        /// is first fetched again by its code and the view opens in update mode. Either way the
        /// view is opened only after the material list has loaded, through RequestMaterialData.
        /// </summary>
        public void OpenView(BlockBaseData data = null)
        {
            if (data == null)
            {
                SetDefultData();
                Model.IsUpdate = false;
                RequestMaterialData();
            }
            else
            {
                RequestDetailByCode(data.code, (baseData) =>
                {
                    // IsUpdate is set only on this path, and UploadModelData hands it to the
                    // upload control, so the upload is treated as an edit of the fetched record.
                    Model.IsUpdate = true;
                    Model.CurBaseData = baseData;
                    RequestMaterialData();
                });
            }
        }

        private void RequestDetailByCode(int code, Action<BlockBaseData> complete)
        {
            BlockServer.GetDetailByCode(code, true, (json) =>
            {
                Response<BlockBaseData> response = JsonUtility.FromJson<Response<BlockBaseData>>(json);
                // A reply that cannot be parsed or holds no model (one deleted meanwhile) drops the
                // callback silently, and nothing is opened.
                if (response == null || response.data == null)
                {
                    return;
                }
                complete?.Invoke(response.data);
            });
        }

        private void RequestMaterialData()
        {
            BlockListControl.Model.GetMaterialList(() =>
           {
               ViewManager.Inst.OpenView<ModelDetailView>();
           });
        }

        /// <summary>
        /// The triangle count comes from Model.Preview, which the view sets when the model info
        /// changes, while the texture size comes from the argument. For example, 1500 triangles
        /// with a 512 px texture go straight to a confirm box and then the upload view. 2001
        /// triangles, or a 1024 px texture, open CompressView instead.
        /// </summary>
        public void NextStepClick(ModelPreview preview)
        {
            if (preview == null)
            {
                return;
            }
            int tris = Model.Preview.ModelInfo.TrisCount;
            int textureImgSize = preview.ImageMaxSize;
            if (tris <= 2000 && textureImgSize <= 512)
            {
                Debug.Log("不需要压缩");
                ViewManager.Inst.OpenView<MsgBoxView>().Display("是否上传", () =>
                {
                    // These metrics are written only after the user confirms, and they describe
                    // the model as uncompressed: every face kept and size 512.
                    int textureMemory = preview.ModelInfo.GetTextureMemory();
                    Model.CurModelData.FacePercent = 100;
                    Model.CurModelData.TextureMemory = textureMemory;
                    Model.CurModelData.FaceCount = tris;
                    Model.CurModelData.Size = 512;
                    ViewManager.Inst.OpenView<View.BlockUpload.BlockUploadView>();
                });
                return;
            }
            ViewManager.Inst.OpenView<CompressView>();
        }

        /// <summary>
        /// A fresh uuid is requested first. An empty uuid reports an error message through complete
        /// with the unchanged data, and any other uuid hands the upload to BlockUploadControl.
        /// Callers treat an empty message as success.
        /// </summary>
        public void UploadModelData(BlockBaseData basedata, Action<string, BlockBaseData> complete)
        {
            UploadServer.RequestUUid((uuid) =>
            {
                if (string.IsNullOrEmpty(uuid))
                {
                    complete?.Invoke("uuid获取失败", basedata);
                    return;
                }
                View.BlockUpload.BlockUploadControl.Inst.UploadModel(uuid, basedata, complete, Model.IsUpdate);
            });
        }

        /// <summary>
        /// Replaces CurBaseData with a new record whose strings are empty and whose type fields
        /// take fixed starting values. ModelDetailView reads this record in SetDefultModelData to
        /// build the attribute panel.
        /// </summary>
        public void SetDefultData()
        {
            BlockBaseData data = new BlockBaseData
            {
                name = string.Empty,
                firstCategoryCode = string.Empty,
                secondCategoryCode = string.Empty,
                thirdCategoryCode = string.Empty,
                distanceType = 0,
                axisType = 0,
                distance = 0,
                rotateType = 1,
                forwardType = 0,
                attributeType = 1,
                overlapType = 0,
                threeDimensionX = 0,
                threeDimensionY = 0,
                threeDimensionZ = 0,
                alignType = 11,
                lightingType = 1,
                categoryId = string.Empty
            };
            Model.CurBaseData = data;
        }


        public void OpenFile(Action<string> onComplet)
        {
            ExtensionFilter[] filters = new ExtensionFilter[1];
            filters[0] = new ExtensionFilter("模型文件", "fbx");
            // A stored path takes precedence over the default and is also written back into
            // ModelDefultPath, so later dialogs start in the last folder used.
            Model.ModelDefultPath = string.IsNullOrEmpty(PlayerPrefsData.GetOpenFilePath()) ? Model.ModelDefultPath : PlayerPrefsData.GetOpenFilePath();
            string path = FileBrowser.OpenSingleFile("打开文件", Model.ModelDefultPath, filters);
            // Paths containing Chinese characters are rejected before the empty check. An empty or
            // null path shows a tip instead of calling onComplet.
            if (AppUtility.IncludeChinese(path))
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("路径不能有中文");
                return;
            }
            if (!string.IsNullOrEmpty(path))
            {
                // The path is stored so the next dialog opens in the same folder; the model's own
                // path is stored once the preview has loaded it.
                PlayerPrefsData.SetOpenFilePath(path);
                onComplet?.Invoke(path);
            }
            else
            {
                ViewManager.Inst.OpenView<TipView>().InitShow("尚未上传模型");
            }
        }

        /// <summary>
        /// For each non-empty key, "CD" and "DG" get fixed two-item lists built locally, and every
        /// other key sends a GetHouseCategory request with dictType set to that key. A reply that
        /// is not a success leaves that key absent from ModelAttTypes.
        /// </summary>
        public void GetModelAtttypeDic()
        {
            foreach (string key in Model.ModelAttKeys)
            {
                if (string.IsNullOrEmpty(key))
                {
                    // Empty entries in ModelAttKeys hold places so that attribute indexes line up
                    // in GetAttListByType, and they get no list.
                    continue;
                }
                if (key.Equals("CD"))
                {
                    SetOverLopType(key);
                    continue;
                }
                if (key.Equals("DG"))
                {
                    SetLightType(key);
                    continue;
                }
                List<HttpGetParams> getParams = new List<HttpGetParams>
                {
                    new HttpGetParams("dictType", key)
                };

                HttpManager.RequestGet(RequestType.GetHouseCategory, (respose) =>
                {
                    if (respose.Code == HttpRequestStates.Success)
                    {
                        ModelAttTypeList values = JsonUtility.FromJson<ModelAttTypeList>(respose.Data);
                        // Assigning through the indexer replaces an earlier list for the same key,
                        // so calling the method again refreshes the lists instead of failing on
                        // duplicate keys.
                        Model.ModelAttTypes[key] = values;
                    }

                }, getParams);

            }
        }

        /// <summary>
        /// 是否叠加
        /// </summary>
        private void SetOverLopType(string key)
        {
            // Each item's dictNum is its list index as text, so "0" is the first option and "1" is
            // the second. SetLightType builds its list the same way.
            ModelAttTypeList attTypeList = new ModelAttTypeList();
            List<ModelAttType> attTypes = new List<ModelAttType>();
            List<string> attList = new List<string> { "可重叠", "不可重叠" };
            for (int i = 0; i < attList.Count; i++)
            {
                ModelAttType attType = new ModelAttType();
                attType.dictNum = i.ToString();
                attType.dictValue = attList[i];
                attTypes.Add(attType);
            }
            attTypeList.data = attTypes;
            Model.ModelAttTypes[key] = attTypeList;
        }

        /// <summary>
        /// 光源类型
        /// </summary>
        private void SetLightType(string key)
        {
            ModelAttTypeList attTypeList = new ModelAttTypeList();
            List<ModelAttType> attTypes = new List<ModelAttType>();
            List<string> attList = new List<string> { "无", "有" };
            for (int i = 0; i < attList.Count; i++)
            {
                ModelAttType attType = new ModelAttType();
                attType.dictNum = i.ToString();
                attType.dictValue = attList[i];
                attTypes.Add(attType);
            }
            attTypeList.data = attTypes;
            Model.ModelAttTypes[key] = attTypeList;
        }

        /// <summary>
        /// The enum's numeric value indexes ModelAttKeys to find the dictionary key; for example,
        /// value 3 gives "CD". Null is returned only when no list at all has been stored yet.
        /// </summary>
        public ModelAttTypeList GetAttListByType(ModelAttributeType attribute)
        {
            if (Model.ModelAttTypes == null || Model.ModelAttTypes.Count == 0)
            {
                return null;
            }
            return Model.ModelAttTypes[Model.ModelAttKeys[(int)attribute]];
        }

        /// <summary>
        /// 模型类型转换
        /// </summary>
        public string GetModelType(string code)
        {
            string type = string.Empty;
            // Only "0", "1" and "2" map to a code. Any other input, including null, returns an
            // empty string.
            switch (code)
            {
                case "0":
                    type = "CH";
                    break;
                case "1":
                    type = "YZ";
                    break;
                case "2":
                    type = "RZ";
                    break;
                default:
                    break;
            }
            return type;
        }


        /// <summary>
        /// The same object is changed and returned. A third-level category code not in
        /// LightingBlockType, including a null code, forces lightingType to 0, and otherwise the
        /// value is left as it is.
        /// </summary>
        public BlockBaseData SetLightingType(BlockBaseData data)
        {
            if (!Model.LightingBlockType.Contains(data.thirdCategoryCode))
            {
                data.lightingType = 0;
            }
            return data;
        }
    }
}
