/*
 * Shows the user's messages in a pop-up list. OnOpen finds the template row, the empty note and
 * the more button, then asks MessageListControl for page 0. Every answer, whether it succeeded or
 * not, rebuilds all rows from the model's accumulated MessageList, so a later page still shows the
 * earlier rows. The more button asks for the page after the model's PageIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Tip;
using QuateDor.ZHouse.Unity.Common;

namespace Assets.QuateDor.ZHouse.View.MessageList
{
    /// <summary>
    /// Lists the user's messages, one row each with title, content and read state, a page at a
    /// time ("BtnMore" loads the next page).
    /// </summary>
    public class MessageListView : ViewBase
    {
        private GameObject _content;
        private GameObject _item;
        private GameObject _empty;
        private GameObject _btnMore;
        private readonly List<GameObject> _rows = new List<GameObject>();

        public MessageListView()
            : base(ViewLayer.PopUp, ViewMode.None)
        {
        }

        protected override void OnOpen()
        {
            _content = ViewObj.transform.Find("Content/Scroll View/Viewport/Content").gameObject;
            _item = _content.transform.Find("Item").gameObject;
            // The template row stays hidden; ShowList clones it, so only the clones are seen.
            _item.SetActive(false);
            _empty = ViewObj.transform.Find("Content/Empty").gameObject;
            _empty.SetActive(false);
            _btnMore = ViewObj.transform.Find("Content/BtnMore").gameObject;
            _btnMore.SetActive(false);
            LoadPage(0);
        }

        private void LoadPage(int pageIndex)
        {
            MessageListControl.Inst.GetMessageList(pageIndex, (ok) =>
            {
                // The request may answer after ViewObj is gone; in that case nothing is shown.
                if (ViewObj == null)
                {
                    return;
                }
                if (!ok)
                {
                    // A failed page still falls through to ShowList, which redraws whatever the
                    // model already holds.
                    ViewManager.Inst.OpenView<TipView>().InitShow("获取消息失败");
                }
                ShowList();
            });
        }

        private void ShowList()
        {
            // Rows are destroyed and cloned again on each call rather than appended, because the
            // model list already holds every loaded page.
            foreach (var row in _rows)
            {
                Object.Destroy(row);
            }
            _rows.Clear();

            var model = MessageListControl.Model;
            foreach (var data in model.MessageList)
            {
                var go = Object.Instantiate(_item);
                go.name = "Item";
                go.transform.SetParent(_content.transform, false);
                go.SetActive(true);
                GetChildComponent<Text>(go, "Title").text = data.title;
                GetChildComponent<Text>(go, "Content").text = data.content;
                GetChildComponent<Text>(go, "State").text = MessageListControl.IsRead(data) ? "已读" : "未读";
                _rows.Add(go);
            }
            _empty.SetActive(model.MessageList.Count == 0);
            // Example: with PageIndex 1 and TotalPages 3 the button shows (1 + 1 < 3); once page 2
            // has loaded it hides.
            _btnMore.SetActive(model.PageIndex + 1 < model.TotalPages);
        }

        protected override void OnClick(GameObject go)
        {
            switch (go.name)
            {
                case "BtnClose":
                    Close();
                    break;
                case "BtnMore":
                    LoadPage(MessageListControl.Model.PageIndex + 1);
                    break;
            }
        }
    }
}
