using System;
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.Code;

namespace Assets.QuateDor.ZHouse.View.MessageList
{
    /// <summary>
    /// Holds the unread count shown on the title bar badge and the messages loaded so far.
    /// </summary>
    public class MessageListModel : ModelBase
    {
        public Action<int> OnNoreadCountChanged;

        public int NoreadCount;

        public List<MessageData> MessageList = new List<MessageData>();

        /// <summary>
        /// Index of the last page loaded and the page count the server reported.
        /// </summary>
        public int PageIndex;
        public int TotalPages;

        public void SetNoreadCount(int count)
        {
            NoreadCount = count;
            OnNoreadCountChanged?.Invoke(count);
        }

        public override void Reset()
        {
            NoreadCount = 0;
            MessageList.Clear();
            PageIndex = 0;
            TotalPages = 0;
        }
    }
}
