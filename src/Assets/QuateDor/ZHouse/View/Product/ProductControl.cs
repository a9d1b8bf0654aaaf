/*
 * Loads a product for one block or tiling item, prepares it, opens the product editor, and later
 * saves the edits back to the server. OpenView takes one of two paths. For a new product it
 * fetches the attribute template and fills in defaults; for an existing one it fetches the saved
 * product. Both paths end by loading the brand list and opening ProductView. All state lives on
 * the shared ProductModel, and Model.IsBlock picks the block or tiling endpoint. Each request
 * shows a loading view, closes it on reply, and calls its callback only when the reply succeeds;
 * otherwise it shows a tip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Unity.Common;
using QuateDor.ZHouse.Unity.Http;
using QuateDor.ZHouse.Unity.Managers;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Loading;
using Assets.QuateDor.ZHouse.View.Tip;

namespace Assets.QuateDor.ZHouse.View.Product
{
    public class ProductControl : ControlBase<ProductControl, ProductModel>
    {
        /// <summary>
        /// Item may be null when the editor is opened without a list row; ProductView then
        /// refreshes the whole child list on close instead of one row.
        /// </summary>
        public void OpenView(ObjectBaseData baseData, bool isAdd, BlockItem item = null)
        {
            Model.Item = item;
            Model.BaseData = baseData;
            // Copied before either request because RequestProductAttr and RequestProductData read
            // it to choose between the block and tiling endpoints.
            Model.IsBlock = BlockListControl.Model.IsBlock;
            if (isAdd)
            {
                RequestProductAttr(baseData.code, productData =>
                {
                    Model.ProductData = productData;
                    // A new product starts with isOpened at 0, and its name is taken from the base
                    // data.
                    productData.isOpened = 0;
                    Model.ProductData.name = baseData.name;
                    // Defaults are filled in and cities preselected before the view opens, because
                    // ProductView reads them when it builds its rows and its public area.
                    AddDefaultAttr();
                    SetCityDefaultSelect();
                    OpenView();
                });
                // Returning here stops the existing-product request below from also running.
                return;
            }

            RequestProductData(baseData.code, result =>
            {
                Model.ProductData = result;
                OpenView();
            });
        }

        /// <summary>
        /// Fills the classify and size attributes of the template from the base data; other
        /// attributes keep their template values. For a block the three sizes are joined with '*',
        /// so 120, 60 and 30 give "120*60*30". If the base data is neither a tiling nor a block,
        /// the size attribute is left unchanged.
        /// </summary>
        private void AddDefaultAttr()
        {
            List<ProductAttribute> attrList = Model.ProductData.modelProductAttributeList;
            foreach (var attr in attrList)
            {
                if (attr.attributeId.Equals(AttributeId.ClassifyAttrId))
                {
                    attr.attributeValue = BlockListControl.Inst.GetCategoryByCode(Model.BaseData);
                }
                else if (attr.attributeId.Equals(AttributeId.SizeAttrId))
                {
                    TilingBaseData tilingData = Model.BaseData as TilingBaseData;
                    if (tilingData != null)
                    {
                        attr.attributeValue = tilingData.tilingSizeX + "*" + tilingData.tilingSizeY;
                        // A 600 by 300 tile gives "600*300"; the loop goes on with the next
                        // attribute.
                        continue;
                    }

                    BlockBaseData blockData = Model.BaseData as BlockBaseData;
                    if (blockData != null)
                    {
                        attr.attributeValue =
                            blockData.threeDimensionX + "*" + blockData.threeDimensionY + "*" +
                            blockData.threeDimensionZ;
                    }
                }
            }
        }

        /// <summary>
        /// When the open area list has an "ALL" entry, that entry stays selected and every other
        /// entry is cleared. The first loop marks entries up to "ALL", and the second loop clears
        /// the rest. Without "ALL", every city is selected. So [A, B] ends with both at 1, while
        /// [A, ALL, B] ends with only ALL at 1.
        /// </summary>
        private void SetCityDefaultSelect()
        {
            List<CityData> cityList = Model.ProductData.modelProductOpenAreaList;
            bool isExistAll = false;
            foreach (var cityData in cityList)
            {
                cityData.isSelected = 1;
                if (cityData.cityId.Equals("ALL"))
                {
                    isExistAll = true;
                    break;
                }
            }

            if (!isExistAll)
            {
                return;
            }

            foreach (var cityData in cityList)
            {
                if (cityData.cityId.Equals("ALL")) continue;
                
                cityData.isSelected = 0;
            }
        }

        /// <summary>
        /// Brands are loaded first because the brand attribute row lists them. RequestBrandList
        /// calls back even when that load fails, so the view still opens.
        /// </summary>
        private void OpenView()
        {
            Model.RequestBrandList(() => { ViewManager.Inst.OpenView<ProductView>(); });
        }

        /// <summary>
        /// Fetches the attribute template for a new product by its code. On a transport error, or a
        /// reply whose success flag is false, finish is not called, so the editor does not open and
        /// a tip is shown instead.
        /// </summary>
        private void RequestProductAttr(int code, Action<ProductDetail> finish)
        {
            ViewManager.Inst.OpenView<LoadingView>().InitContent("请求商品属性");
            List<HttpGetParams> paramsList = new List<HttpGetParams>
            {
                new HttpGetParams("code", code.ToString())
            };
            HttpManager.RequestGet(Model.IsBlock ? RequestType.HoleAttrByCode : RequestType.TilingAttrByCode,
                response =>
                {
                    // The loading view is closed first on every reply, so it does not stay up
                    // after a failure.
                    ViewManager.Inst.CloseView<LoadingView>();
                    if (response.Code == HttpRequestStates.Ok)
                    {
                        var responseData = JsonUtility.FromJson<Response<ProductDetail>>(response.Data);
                        if (responseData.success)
                        {
                            finish?.Invoke(responseData.data);
                            return;
                        }
                    }

                    ViewManager.Inst.OpenView<TipView>().InitShow("请求商品属性失败!");
                }, paramsList);
        }

        /// <summary>
        /// Same pattern as RequestProductAttr, but fetches the saved product from the data endpoint
        /// for the current block or tiling mode.
        /// </summary>
        private void RequestProductData(int code, Action<ProductDetail> finish)
        {
            ViewManager.Inst.OpenView<LoadingView>().InitContent("请求商品数据");
            List<HttpGetParams> paramsList = new List<HttpGetParams>
            {
                new HttpGetParams("code", code.ToString())
            };
            HttpManager.RequestGet(Model.IsBlock ? RequestType.HoleDataByCode : RequestType.TilingDataByCode,
                response =>
                {
                    ViewManager.Inst.CloseView<LoadingView>();
                    if (response.Code == HttpRequestStates.Ok)
                    {
                        var responseData = JsonUtility.FromJson<Response<ProductDetail>>(response.Data);
                        if (responseData.success)
                        {
                            finish?.Invoke(responseData.data);
                            return;
                        }
                    }

                    ViewManager.Inst.OpenView<TipView>().InitShow("请求商品数据失败!");
                }, paramsList);
        }

        /// <summary>
        /// Posts the whole product as JSON. Unlike the GET requests, success is judged by the
        /// reply's code being 200. Any other code shows the server's message and leaves the local
        /// data untouched, without calling finish.
        /// </summary>
        public void RequestAddOrUpdateProduct(ProductDetail data, Action finish)
        {
            ViewManager.Inst.OpenView<LoadingView>().InitContent("正在保存商品");
            HttpManager.RequestPost(RequestType.AddOrUpdateProduct, JsonUtility.ToJson(data), response =>
            {
                ViewManager.Inst.CloseView<LoadingView>();
                if (response.Code == HttpRequestStates.Ok)
                {
                    var responseData = JsonUtility.FromJson<Response<string>>(response.Data);
                    if (responseData.code == 200)
                    {
                        // On success the base data is marked as having a product and takes the
                        // saved open state. The list row, if there is one, then refreshes its
                        // status.
                        Model.BaseData.hasProduct = 1;
                        Model.BaseData.isOpened = data.isOpened;
                        Model.Item?.SetProductStatus();
                        // finish runs before the success tip is opened; ProductView passes its
                        // close method here.
                        finish?.Invoke();
                        ViewManager.Inst.OpenView<TipView>().InitShow("保存商品成功!");
                    }
                    else
                    {
                        ViewManager.Inst.OpenView<TipView>().InitShow(responseData.message);
                    }

                    return;
                }

                // Reached only when the HTTP request itself failed.
                ViewManager.Inst.OpenView<TipView>().InitShow("保存商品失败!");
            });
        }
    }
}
