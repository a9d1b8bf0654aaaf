/*
 * Holds the state that ProductControl fills and ProductView reads and edits for one product. It
 * also loads the brand list offered by the brand attribute row. The brand list is cached: once
 * loaded, later RequestBrandList calls skip the request and call back at once. A failed load
 * leaves the list null but still calls finish so the caller goes on, and the next call tries
 * again.
 */
using System;
using System.Collections.Generic;
using QuateDor.ZHouse.Unity.Common;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Loading;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.Product
{
    public class ProductModel : ModelBase
    {
        /// <summary>
        /// Set true when ProductView opens and false when it closes.
        /// </summary>
        public bool IsActive;

        public ObjectBaseData BaseData; //保存块瓷砖基础数据

        public ProductDetail ProductData; //商品属性

        /// <summary>
        /// The list row this product belongs to, or null when the editor was opened without one.
        /// </summary>
        public BlockItem Item;

        public List<BrandData> BrandList;

        /// <summary>
        /// Copied from the block list model on each OpenView; chooses between the block and tiling
        /// endpoints.
        /// </summary>
        public bool IsBlock;

        /// <summary>
        /// 获取品牌列表下拉属性数据
        /// </summary>
        public void RequestBrandList(Action finish)
        {
            // A non-null list means an earlier load succeeded, so no request is sent.
            if (BrandList != null)
            {
                finish?.Invoke();
                return;
            }

            ViewManager.Inst.OpenView<LoadingView>().InitContent("获取品牌列表");
            HttpManager.RequestGet(RequestType.BrandList, response =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                if (response.Code == HttpRequestStates.Ok)
                {
                    var responseData = JsonUtility.FromJson<Response<List<BrandData>>>(response.Data);
                    if (responseData.success)
                    {
                        BrandList = responseData.data;
                        finish?.Invoke();
                        return;
                    }
                }

                // BrandList stays null here, so the next call requests it again.
                Debug.Log("获取品牌列表失败");
                finish?.Invoke();
            });
        }
    }

    /// <summary>
    /// Serializable so JsonUtility can fill it from the brand list reply.
    /// </summary>
    [Serializable]
    public class BrandData
    {
        public string id;

        public string name;
    }
}
