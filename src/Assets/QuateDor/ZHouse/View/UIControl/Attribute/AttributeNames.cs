using System;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.QuateDor.ZHouse.View.UIControl.Attribute
{
    /// <summary>
    /// Gives the cloned parts of the attribute lists names that tell them apart: tag chips are
    /// named after their text, and menu columns "Level0", "Level1"... in the order they open.
    /// </summary>
    public static class AttributeNames
    {
        public static void NameChips(GameObject scroll)
        {
            Transform content = scroll.transform.Find("Scroll/Content");
            for (int i = 0; i < content.childCount; i++)
            {
                Transform chip = content.GetChild(i);
                Transform text = chip.Find("Text");
                if (chip.name == "Item" || text == null)
                {
                    continue;
                }
                chip.name = text.GetComponent<Text>().text;
            }
        }

        /// <summary>
        /// A column is cloned when its parent entry is clicked, so the names are kept up every
        /// frame while the item's list is open.
        /// </summary>
        public static void FollowMenu(SelectItem item, GameObject menu)
        {
            Action<object> rename = null;
            rename = o =>
            {
                if (menu == null)
                {
                    Timers.Inst.Remove(rename);
                    return;
                }
                NameLevels(menu);
            };
            item.OpenList = open =>
            {
                if (menu == null)
                {
                    return;
                }
                NameLevels(menu);
                if (!open)
                {
                    Timers.Inst.Remove(rename);
                }
                else if (!Timers.Inst.Exists(rename))
                {
                    Timers.Inst.AddUpdate(rename);
                }
            };
        }

        private static void NameLevels(GameObject menu)
        {
            // The first child is the column template "Scroll"; the clones follow in opening order.
            for (int i = 1; i < menu.transform.childCount; i++)
            {
                menu.transform.GetChild(i).name = "Level" + (i - 1);
            }
        }
    }
}
