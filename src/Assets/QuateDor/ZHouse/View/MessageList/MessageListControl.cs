using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;
using QuateDor.ZHouse.Unity.Http;

namespace Assets.QuateDor.ZHouse.View.MessageList
{
    /// <summary>
    /// The user's messages: the unread count for the title bar, marking all read, and the list.
    /// </summary>
    public class MessageListControl : ControlBase<MessageListControl, MessageListModel>
    {
        public const int PageSize = 20;

        /// <summary>
        /// Fetches the unread count; the model keeps its old count when the request fails.
        /// </summary>
        public void GetNoReadCount()
        {
            if (string.IsNullOrEmpty(AppGlobal.UserId))
            {
                return;
            }
            List<HttpGetParams> getParams = new List<HttpGetParams>
            {
                new HttpGetParams("userId", AppGlobal.UserId)
            };
            HttpManager.RequestGet(RequestType.GetNoReadCount, (response) =>
            {
                if (response.Code != HttpRequestStates.Success)
                {
                    return;
                }
                var result = JsonUtility.FromJson<Response<int>>(response.Data);
                if (result != null && result.success)
                {
                    Model.SetNoreadCount(result.data);
                }
            }, getParams);
        }

        /// <summary>
        /// Marks every message of the user read; onDone runs whatever the result, so the list
        /// still opens when the request fails.
        /// </summary>
        public void SetAllRead(Action onDone)
        {
            if (string.IsNullOrEmpty(AppGlobal.UserId))
            {
                onDone?.Invoke();
                return;
            }
            List<HttpGetParams> getParams = new List<HttpGetParams>
            {
                new HttpGetParams("userId", AppGlobal.UserId)
            };
            HttpManager.RequestPost(RequestType.SetAllRead, null, (response) =>
            {
                onDone?.Invoke();
            }, getParams);
        }

        /// <summary>
        /// Loads one page of messages; page 0 replaces the list, later pages are appended.
        /// finish gets false when the request fails.
        /// </summary>
        public void GetMessageList(int pageIndex, Action<bool> finish)
        {
            MessageRequest request = new MessageRequest
            {
                userId = AppGlobal.UserId,
                pageIndex = pageIndex,
                pageSize = PageSize
            };
            HttpManager.RequestPost(RequestType.GetMessageList, JsonUtility.ToJson(request), (response) =>
            {
                if (response.Code != HttpRequestStates.Success)
                {
                    finish?.Invoke(false);
                    return;
                }
                var result = JsonUtility.FromJson<Response<MessageListData>>(response.Data);
                if (result == null || !result.success || result.data == null)
                {
                    finish?.Invoke(false);
                    return;
                }
                if (pageIndex == 0)
                {
                    Model.MessageList.Clear();
                }
                if (result.data.content != null)
                {
                    Model.MessageList.AddRange(result.data.content);
                }
                Model.PageIndex = pageIndex;
                Model.TotalPages = result.data.totalPages;
                finish?.Invoke(true);
            });
        }

        /// <summary>
        /// hasRead is a string on the wire; "1" or "true" means read.
        /// </summary>
        public static bool IsRead(MessageData data)
        {
            return data.hasRead == "1" || string.Equals(data.hasRead, "true", StringComparison.OrdinalIgnoreCase);
        }
    }
}
