using System;
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;

namespace Assets.QuateDor.ZHouse.View.MessageList
{
    /// <summary>
    /// Passes the unread count on to the title bar badge and holds the messages loaded so far.
    /// </summary>
    public class MessageListModel : ModelBase
    {
        public Action<int> OnNoreadCountChanged;

        public List<MessageData> MessageList = new List<MessageData>();

        /// <summary>
        /// Index of the last page loaded and the page count the server reported.
        /// </summary>
        public int PageIndex;
        public int TotalPages;

        public void SetNoreadCount(int count)
        {
            OnNoreadCountChanged?.Invoke(count);
        }

        public override void Reset()
        {
            MessageList.Clear();
            PageIndex = 0;
            TotalPages = 0;
        }
    }
}
