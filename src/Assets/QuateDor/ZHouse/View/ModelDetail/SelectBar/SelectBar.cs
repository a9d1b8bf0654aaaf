/*
 * Fills a dropdown panel with one toggle row per attribute entry and reports which row the user
 * turns on. Refresh places and sizes the panel, reuses existing child rows before instantiating
 * the Item template, rebinds each row's data and listener, and hides rows beyond the list. Open
 * shows or hides the panel and drops the subscriber when closing, so a caller sets OnSelectLevel
 * after each Refresh and before opening.
 */
using UnityEngine;
using UnityEngine.UI;
using QuateDor.ZHouse;
using Assets.QuateDor.ZHouse.Common;
using System;

namespace Assets.QuateDor.ZHouse.View.ModelDetail.SelectBar
{
    public class SelectBar : BehaviourBase
    {
        /// <summary>
        /// Receives the row GameObject whose toggle was just switched on; Open(false) sets it back
        /// to null.
        /// </summary>
        public System.Action<GameObject> OnSelectLevel;
        public Transform Content;
        public GameObject Item;

        /// <summary>
        /// 填充数据
        /// </summary>
        public void Refresh(Vector2 position, Vector2 size, ModelAttTypeList typeList)
        {
            // A null list leaves the panel where it was; a list whose data is null still moves and
            // resizes the panel but keeps the old rows.
            if (typeList == null)
            {
                return;
            }
            var datas = typeList.data;
  
            Content.SetAnchoredPosY(0);
            transform.SetAnchoredPos(position);
            transform.SetSizeDelta(size);

            if (datas == null)
            {
                Debug.Log("列表为空");
                return;
            }
            for (int i = 0; i < datas.Count; i++)
            {
                GameObject go = i < Content.childCount ? Content.GetChild(i).gameObject : Instantiate(Item, Content);
                go.name = datas[i].dictNum;
                // Each row takes the panel's width and keeps its own height.
                go.GetRectrf().sizeDelta = new Vector2(size.x, go.GetRectrf().sizeDelta.y);
                var item = go.GetComponent<LevelItem>();
                if (item != null)
                {
                    item.AttributType = datas[i];
                    item.LevelName = datas[i].dictValue;
                }

                // The row is turned off before the listeners are swapped, so this reset cannot
                // fire the new listener, and the old listener ignores false values.
                go.GetComponent<Toggle>().isOn = false;
                // A reused row drops the listener of the earlier list, so one pick calls back once.
                go.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
                go.GetComponent<Toggle>().onValueChanged.AddListener((bool ison) =>
                {
                    if (ison && OnSelectLevel != null)
                        OnSelectLevel(go);
                });
                go.SetActive(true);
            }
            //超出部分不显示
            if (Content.childCount > datas.Count)
            {
                // Example: with five rows under Content and three entries, rows 3 and 4 are
                // deactivated but kept for reuse.
                for (int i = datas.Count; i < Content.childCount; i++)
                {
                    Debug.Log(i);
                    Content.GetChild(i).gameObject.SetActive(false);
                }
            }
        }

        public void Open(bool isOpen)
        {
            if (gameObject.activeSelf == isOpen)
                return;
            gameObject.SetActive(isOpen);
            if (!isOpen)
                OnSelectLevel = null;
        }
    }
}
