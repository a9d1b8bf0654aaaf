/*
 * Wraps the server calls behind the block and tiling material screens. Each static method builds
 * query parameters or a JSON body, picks a RequestType and sends it through HttpManager, whose
 * asynchronous callback then reports to the caller's delegate. User, city and company identity
 * come from AppGlobal.UserId and AppGlobal.User. Several methods read
 * BlockListControl.Model.IsPublic to choose between the regular and public endpoint sets, so that
 * flag must be set before they run. List requests hand raw JSON back for the UI to pass to
 * ParseBlockList, while the other calls parse Response<T> wrappers themselves and reduce failure
 * to null, a message, 0 or false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using QuateDor.ZHouse.Unity.Http;
using Assets.QuateDor.ZHouse.Common;
using QuateDor.ZHouse.Unity.Managers;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.Code;
using QuateDor.ZHouse.Unity.Utility;

namespace Assets.QuateDor.ZHouse.Server
{
    /// <summary>
    /// Keeps no fields. Results only ever reach the caller through the delegate passed in, after
    /// the HTTP reply arrives.
    /// </summary>
    public class BlockServer
    {

        #region 海量材质 分类
        //请求1级分类
        public static void RequestCategory(string useType, bool isBlock, Action<FirstCategoryData> finish)
        {
            // Reads the Response wrapper and hands over its data only when success is true, so an
            // unsuccessful reply and a transport failure both reach finish as null.
            Action<string> parseData = json =>
            {
                Response<FirstCategoryData> response = JsonUtility.FromJson<Response<FirstCategoryData>>(json);
                finish?.Invoke(response.success ? response.data : null);
            };

            // categoryType is "1" for blocks and "2" otherwise. cityId and companyId become null
            // through the ?. operator when AppGlobal.User is not set.
            List<HttpGetParams> parms = new List<HttpGetParams>()
            {
                new HttpGetParams("categoryCode",useType),
                new HttpGetParams("userId",AppGlobal.UserId),
                new HttpGetParams("cityId",AppGlobal.User?.cityId),
                new HttpGetParams("companyId",AppGlobal.User?.companyId),
                new HttpGetParams("categoryType",isBlock?"1":"2"),
            };

            HttpManager.RequestGet(RequestType.RequestCategory, (response) =>
            {
                if (response.Code == HttpRequestStates.OK)
                {
                    parseData(response.Data);
                }
                else
                {
                    finish?.Invoke(null);
                }
            }, parms);
        }
        #endregion

        #region 海量材质 工艺页
        //请求材质列表
        public static void RequestMaterailList(Action<List<MaterialData>> finish)
        {
            // createUserId and companyId are sent as empty strings here, unlike the child-list and
            // search requests, which fill them from AppGlobal.
            QueryRequest request = new QueryRequest()
            {
                condition = new RequestCondition()
                {
                    createUserId = string.Empty
                },
                companyId = string.Empty
            };

            HttpManager.RequestPost(RequestType.RequestMaterial, JsonUtility.ToJson(request), (response) =>
            {
                if (response.Code == HttpRequestStates.OK)
                {
                    // A non-OK code and a body whose success flag is false both fall through to
                    // the single null call at the end, so the caller sees one failure value for
                    // both.
                    var result = JsonUtility.FromJson<Response<MaterialList>>(response.Data);
                    if (result.success)
                    {
                        finish?.Invoke(result.data.list);
                        return;
                    }
                }
                finish?.Invoke(null);
            });
        }

        //请求工艺列表
        public static void RequestTagList(string code, Action<List<TagList>> finish)
        {
            List<HttpGetParams> parms = new List<HttpGetParams>()
            {
                new HttpGetParams("categoryCode",code)
            };

            // The category code is the only query parameter. The reply is parsed below into a
            // Response holding a list of TagList.
            HttpManager.RequestGet(RequestType.RequestTaskTag, (response) =>
            {
                if (response.Code == HttpRequestStates.OK)
                {
                    var result = JsonUtility.FromJson<Response<List<TagList>>>(response.Data);
                    if (result.success)
                    {
                        // Returns straight after a successful call so that the null call below
                        // runs only on failure.
                        finish?.Invoke(result.data);
                        return;
                    }
                }
                finish?.Invoke(null);
            }, parms);
        }
        #endregion

        #region 海量材质 次级页
        //请求材质次级分类列表或搜索结果
        public static void RequestChildList(bool isBlock, bool isPublic, Action<string> finish, string code = "")
        {
            // Sorts newest first by update time, using create time where the update time is null,
            // then by display order and id. With the default code "" the categoryCode sent is
            // empty.
            QueryRequest request = new QueryRequest()
            {
                condition = new RequestCondition()
                {
                    categoryCode = code,
                    createUserId = AppGlobal.UserId
                },
                orders = "ORDER BY IFNULL(t.update_time, t.`create_time`) DESC,t.`display_order`,t.id"
            };

            RequestBlockList(request, isBlock, isPublic, finish);
        }

        /// <summary>
        /// Search sends no orders string and places the key in nameOrCode, leaving categoryCode
        /// unset. Filtering and ordering are therefore left to whatever the endpoint does by
        /// default.
        /// </summary>
        public static void Search(string key, bool isBlock, bool isPublic, Action<string> finish)
        {
            QueryRequest request = new QueryRequest()
            {
                condition = new RequestCondition()
                {
                    createUserId = AppGlobal.UserId
                }
            };
            request.condition.nameOrCode = key;
            RequestBlockList(request, isBlock, isPublic, finish);
        }

        /// <summary>
        /// Fills companyId here so both callers share it. isBlock and isPublic together pick one of
        /// four endpoints; for example, isBlock false with isPublic true gives RequestTilling_Pub.
        /// </summary>
        private static void RequestBlockList(QueryRequest request, bool isBlock, bool isPublic, Action<string> finish)
        {
            request.companyId = AppGlobal.User?.companyId;
            
            RequestType type = isBlock ? RequestType.RequestBlock : RequestType.RequestTilling;
            if (isPublic)
            {
                type = isBlock ? RequestType.RequestBlock_Pub : RequestType.RequestTilling_Pub;
            }
            HttpManager.RequestPost(type, JsonUtility.ToJson(request), (response) =>
            {
                if (response.Code == HttpRequestStates.OK)
                {
                    // Passes the body on unparsed. A non-OK reply gives an empty string instead,
                    // which ParseBlockList turns into an empty list.
                    finish.Invoke(response.Data);
                }
                else
                {
                    finish?.Invoke(string.Empty);
                }
            });
        }

        //UI层调用解析接口数据
        public static List<ObjectBaseData> ParseBlockList(string json,bool isBlock = true)
        {
            // Null or empty input, such as the empty string from a failed list request, yields a
            // new empty list rather than null, so callers can iterate without a check.
            if (string.IsNullOrEmpty(json))
            {
                return new List<ObjectBaseData>();
            }
            List<ObjectBaseData> listData = new List<ObjectBaseData>();
            if (isBlock)
            {
                // isBlock decides which response type the JSON is read as. Both element types are
                // added into one List<ObjectBaseData>, and an unsuccessful reply or a missing data
                // or list leaves that list empty.
                var result = JsonUtility.FromJson<Response<BlockListResponse>>(json);
                if (result.success && result.data?.list != null)
                {
                    listData.AddRange(result.data.list);
                }
            }
            else
            {
                var result = JsonUtility.FromJson<Response<TilingListResponse>>(json);
                if (result.success && result.data?.list != null)
                {
                    listData.AddRange(result.data.list);
                }
            }
            return listData;
        }
        #endregion

        #region 海量材质 我的页
        //新增更新平铺
        public static void AddOrUpdateTiling(TilingBaseData tilData, Action<string, TilingBaseData> finish, bool isUpdate)
        {
            // Overwrites creator, updater and company on the passed object before serializing it,
            // so the caller's own instance is changed as well.
            tilData.createUserId = AppGlobal.UserId;
            tilData.updateUserId = AppGlobal.UserId;
            tilData.companyId = AppGlobal.User?.companyId;

            string json = JsonUtility.ToJson(tilData);

            // The endpoint depends on the shared BlockListControl.Model.IsPublic, not on a
            // parameter. isUpdate only selects the failure text and does not change the request.
            RequestType type = BlockListControl.Model.IsPublic ?  RequestType.GetTiling_Pub : RequestType.AddTiling;
            HttpManager.RequestPost(type,json,(respose)=> 
            {
                if (respose.Code == HttpRequestStates.OK)
                {
                    var addTiling = JsonUtility.FromJson<Response<TilingBaseData>>(respose.Data);

                    // An empty string signals success. Otherwise the server's message is passed,
                    // together with whatever data the parsed reply holds.
                    finish?.Invoke(addTiling.success ? string.Empty :addTiling.message,addTiling.data);
                }
                else
                {
                    // A non-OK HTTP code reports one of two fixed messages chosen by isUpdate,
                    // with null data.
                    finish?.Invoke(isUpdate ? "更新失败" : "上传失败", null);
                }
            });
        }
        //新增更新区块
        public static void AddOrUpdateBlock(BlockBaseData data, Action<string,BlockBaseData> finish, bool isUpdate)
        {
            data.createUserId = AppGlobal.UserId;
            data.updateUserId = AppGlobal.UserId;
            data.companyId = AppGlobal.User?.companyId;

            string json = JsonUtility.ToJson(data);

            // Follows the same flow as AddOrUpdateTiling: identity fields are stamped first, then
            // IsPublic picks between GetBlock_Pub and AddBlock.
            RequestType type = BlockListControl.Model.IsPublic ? RequestType.GetBlock_Pub : RequestType.AddBlock;
            HttpManager.RequestPost(type,json, (response) =>
            {
                if (response.Code == HttpRequestStates.OK)
                {
                    var addBlock = JsonUtility.FromJson<Response<BlockBaseData>>(response.Data);
                    finish?.Invoke(addBlock.success ? string.Empty : addBlock.message,addBlock.data);
                }
                else
                {
                    finish?.Invoke(isUpdate ? "更新失败" : "上传失败", null);
                }
            });
        }
        //删除
        public static void Delete(DeleteBlockParm parm,bool isBlock,Action<int> finish)
        {
           string json = JsonUtility.ToJson(parm);
            // Chooses among four delete endpoints, as RequestBlockList does, but takes the public
            // choice from BlockListControl.Model.IsPublic instead of a parameter.
            RequestType type = isBlock ? RequestType.DeleteBlock : RequestType.DeleteTiling;
            if (BlockListControl.Model.IsPublic)
            {
                type = isBlock ? RequestType.DeleteBlock_Pub : RequestType.DetetTIling_Pub;
            }

            HttpManager.RequestPost(type, json, (respose) =>
            {
                if (respose.Code == HttpRequestStates.OK)
                {
                    // Only the success flag is read; the string data is ignored. finish gets 1 on
                    // success and 0 for any non-OK code or unsuccessful reply.
                    var content = JsonUtility.FromJson<Response<string>>(respose.Data);
                    if (content.success)
                    {
                        finish?.Invoke(1);
                        return;
                    }
                }
                finish?.Invoke(0);

            });
        }
        //发布
        public static void Publish(int code, bool isBlock, Action<bool> finish)
        {
            // code is sent as text alongside operator, city and company. The remark is the fixed
            // value "SJ", while TakeDown sends "XJ" with otherwise the same parameters.
            List<HttpGetParams> parms = new List<HttpGetParams>()
            {
                new HttpGetParams("code",code.ToString()),
                new HttpGetParams("operateBy",AppGlobal.UserId),
                new HttpGetParams("cityId",AppGlobal.User?.cityId),
                new HttpGetParams("companyId",AppGlobal.User?.companyId),
                new HttpGetParams("remark","SJ"),
            };

            // In public mode PutWayBlock or PutWayTiling replaces the publish endpoints. Either
            // way the outcome reaches finish as a plain bool.
            RequestType type = isBlock ? RequestType.PublicBlock : RequestType.PublicTiling;
            if (BlockListControl.Model.IsPublic)
            {
                type = isBlock ? RequestType.PutWayBlock : RequestType.PutWayTiling;
            }

            HttpManager.RequestGet(type, (response) =>
            {
                if (response.Code == HttpRequestStates.OK)
                {
                    var content = JsonUtility.FromJson<Response<string>>(response.Data);
                    if (content.success)
                    {
                        finish?.Invoke(true);
                        return;
                    }
                }
                finish?.Invoke(false);

            }, parms);
        }
        //下架
        public static void TakeDown(int code, bool isBlock, Action<bool> finish)
        {
            List<HttpGetParams> parms = new List<HttpGetParams>()
            {
                new HttpGetParams("code",code.ToString()),
                new HttpGetParams("operateBy",AppGlobal.UserId),
                new HttpGetParams("cityId",AppGlobal.User?.cityId),
                new HttpGetParams("companyId",AppGlobal.User?.companyId),
                new HttpGetParams("remark","XJ"),
            };

            // Mirrors Publish. Public mode switches to the PutWay…Cancel endpoints, and failure of
            // either kind gives false.
            RequestType type = isBlock ? RequestType.OffsBlock : RequestType.OffsTiling;
            if (BlockListControl.Model.IsPublic)
            {
                type = isBlock ? RequestType.PutWayBlockCancel : RequestType.PutWayTilingCancel;
            }

            HttpManager.RequestGet(type, (response) =>
            {
                if (response.Code == HttpRequestStates.OK)
                {
                    var put = JsonUtility.FromJson<Response<string>>(response.Data);
                    if (put.success)
                    {
                        finish?.Invoke(true);
                        return;
                    }
                }
                finish?.Invoke(false);
                
            }, parms);
        }
        #endregion

        #region 区块或平铺详情页
        //根据编号请求区块或者平铺的详情
        public static void GetDetailByCode(int code, bool isBlock, Action<string> onComplete)
        {
            List<HttpGetParams> parms = new List<HttpGetParams>()
            {
                new HttpGetParams("code",code.ToString())
            };
            // onComplete fires only for an OK code and receives the raw body. For any other code
            // it is never invoked, so a caller waiting on it gets no signal.
            HttpManager.RequestGet(isBlock? RequestType.GetBlockByCode:RequestType.GetTilingByCode, (repose) =>
            {
                if (repose.Code == HttpRequestStates.OK)
                {
                    onComplete?.Invoke(repose.Data);
                }
            }, parms);
        }
        #endregion

        #region 海量材质 待提交页
        /// <summary>
        /// Takes no callback. On success it stores the list in
        /// BlockListControl.Model.DefualtAttributes, and on any failure it leaves the previous
        /// value there unchanged.
        /// </summary>
        public static void RequestDefualtAttributes()
        {
            HttpManager.RequestGet(RequestType.RequestDefaultAttributes, (respose) =>
            {
                if (respose.Code == HttpRequestStates.OK)
                {
                    Response<List<DefualtAttribute>> result = JsonUtility.FromJson<Response<List<DefualtAttribute>>>(respose.Data);
                    if (result.success)
                    {
                        BlockListControl.Model.DefualtAttributes = result.data;
                    }
                }
            });
        } 
        #endregion


    }
}
