/*
 * Builds the texture attribute form from the rows found by name under a scene object, fills them
 * from a cloned copy of the data, and turns the rows back into a new data copy on GetData. The
 * category and material rows are given one shared menu. Choosing a category asks the block list
 * model for tag groups, and only that asynchronous reply fills the colour and style rows, which
 * start disabled. GetData checks the required rows in a fixed order before reading them, and
 * Dispose is meant to run when the screen closes so that late replies and selections are ignored.
 */
using System;
using System.Collections.Generic;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View.BlockList;
using Assets.QuateDor.ZHouse.View.Tip;
using Assets.QuateDor.ZHouse.View.UIControl.Attribute;
using Assets.QuateDor.ZHouse.View.UIControl.Scroll;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;

namespace Assets.QuateDor.ZHouse.View.TilingDetail
{
    /// <summary>
    /// The texture form on the detail screen: name, category, material ball, colour and style
    /// tags and the size in millimetres. The edits go to a copy of the data.
    /// </summary>
    public class TilingAttribute
    {
        /// <summary>
        /// Gets the picked material ball code, or an empty string when the pick was cleared.
        /// </summary>
        public Action<string> OnSelectMat;

        private readonly GameObject _root;
        /// <summary>
        /// A clone taken at construction, so edits never touch the caller's object. Its tags are
        /// what LoadTags preselects each time a tag list arrives, even after the category has
        /// changed.
        /// </summary>
        private readonly TilingBaseData _data;
        private readonly InputItem _name;
        private readonly CategoryItem _category;
        private readonly MaterialItem _material;
        private readonly TagItem _color;
        private readonly TagItem _style;
        private readonly InputItem _width;
        private readonly InputItem _height;
        /// <summary>
        /// Every row, kept only so Dispose can release each one.
        /// </summary>
        private readonly List<AttributeItem> _items;
        /// <summary>
        /// Set by the first tag reply. Until then GetData leaves the stored tag groups unchanged.
        /// </summary>
        private bool _tagLoaded;
        private bool _disposed;

        public TilingAttribute(GameObject attrRoot, TilingBaseData data)
        {
            _root = attrRoot;
            _data = data.Clone();
            Transform root = attrRoot.transform;
            GameObject menuObj = root.Find("Menu").gameObject;
            // One menu object handed to both the category and material rows.
            MenuScroll menu = new MenuScroll(menuObj);

            _name = new InputItem(root.Find("Name").gameObject, "名称", _data.name ?? string.Empty);

            _category = new CategoryItem(root.Find("Category").gameObject, menu);
            // The codes are set before SetData, which gets the category that BlockListControl
            // finds for this data along with the whole catalog. The id is set last.
            _category.SetCode(_data.firstCategoryCode, _data.secondCategoryCode, _data.thirdCategoryCode);
            _category.SetData(BlockListControl.Inst.GetCategoryByCode(_data), BlockListControl.Model.CatalogList);
            _category.SetId(_data.categoryId);
            // Picking a new category reloads the tag rows for its third-level code.
            _category.OnSelect = () => LoadTags(_category.ThirdCode);

            _material = new MaterialItem(root.Find("Material").gameObject, menu);
            // A null material list is replaced by an empty one, so the row is built with no
            // choices.
            _material.SetData(_data.materialBallCode, BlockListControl.Model.MaterialList ?? new List<MaterialData>());
            _material.OnSelect = () => OnSelectMat?.Invoke(_material.StringValue);

            _color = new TagItem(root.Find("Color").gameObject, "颜色", new SelectScroll(root.Find("ColorScroll").gameObject));
            _style = new TagItem(root.Find("Style").gameObject, "风格", new SelectScroll(root.Find("StyleScroll").gameObject));
            // The tag rows wait for the tag groups of a chosen category.
            _color.Disable();
            _style.Disable();

            _width = new InputItem(root.Find("Width").gameObject, "宽度", SizeText(_data.tilingSizeX));
            _height = new InputItem(root.Find("Height").gameObject, "高度", SizeText(_data.tilingSizeY));

            _items = new List<AttributeItem> { _name, _category, _material, _color, _style, _width, _height };

            // Data that already has a third-level category loads its tags at once. New data waits
            // for a category pick.
            if (!string.IsNullOrEmpty(_data.thirdCategoryCode))
            {
                LoadTags(_data.thirdCategoryCode);
            }
        }

        /// <summary>
        /// Zero or negative sizes show as an empty field, so 600 gives "600" and 0 gives "".
        /// </summary>
        private static string SizeText(int size)
        {
            return size > 0 ? size.ToString() : string.Empty;
        }

        /// <summary>
        /// The size of the cut image in millimetres.
        /// </summary>
        public void SetSize(int width, int height)
        {
            _width.SetData(SizeText(width));
            _height.SetData(SizeText(height));
        }

        /// <summary>
        /// Returns a copy of the edited data, or shows the first missing value as a tip and returns
        /// null. Tags are optional.
        /// </summary>
        public TilingBaseData GetData()
        {
            // Colour and style are left out of the checks. The first row whose CheckValue returns
            // text stops the loop, so only one tip shows.
            AttributeItem[] checks = { _name, _category, _material, _width, _height };
            foreach (AttributeItem item in checks)
            {
                string tip = item.CheckValue();
                if (!string.IsNullOrEmpty(tip))
                {
                    ShowTip(tip);
                    return null;
                }
            }

            int width, height;
            // The width is parsed first, and the height only when the width passes. " 600 " gives
            // 600, while "0", "-5" or "6.5" shows a tip and yields null.
            if (!ParseSize(_width, "宽度", out width) || !ParseSize(_height, "高度", out height))
            {
                return null;
            }

            // A fresh clone on each call, so results returned earlier are not changed by later
            // edits.
            TilingBaseData result = _data.Clone();
            result.name = _name.StringValue.Trim();
            result.categoryId = _category.StringValue;
            result.firstCategoryCode = _category.FirstCode;
            result.secondCategoryCode = _category.SecondCode;
            result.thirdCategoryCode = _category.ThirdCode;
            result.materialBallCode = _material.StringValue;
            result.tilingSizeX = width;
            result.tilingSizeY = height;
            // Until the category's tag groups have arrived, the stored tags are kept.
            if (_tagLoaded)
            {
                List<TagList> tags = new List<TagList>();
                List<TagData> options = new List<TagData>();
                foreach (TagItem item in new[] { _color, _style })
                {
                    // A row that returns null is skipped, so with no colour group only the style
                    // group is stored.
                    TagList tag = item.GetTagData();
                    if (tag == null)
                    {
                        continue;
                    }
                    tags.Add(tag);
                    options.AddRange(tag.modelRefTagDTOList);
                }
                result.modelRefTagDTOList = tags;
                // Besides the result, the flattened tag options of both groups are written into
                // the shared detail model.
                TilingDetailControl.Model.TagList = options;
            }
            return result;
        }

        private bool ParseSize(InputItem item, string attName, out int value)
        {
            if (int.TryParse(item.StringValue.Trim(), out value) && value > 0)
            {
                return true;
            }
            ShowTip("请输入正确的" + attName);
            return false;
        }

        private void ShowTip(string tip)
        {
            ViewManager.Inst.OpenView<TipView>().InitShow(tip);
        }

        private void LoadTags(string categoryCode)
        {
            if (string.IsNullOrEmpty(categoryCode))
            {
                return;
            }
            BlockListControl.Model.GetTagList(categoryCode, list =>
            {
                // The screen may have been closed while the request was out.
                if (_disposed || _root == null)
                {
                    return;
                }
                // Set before the rows are filled, so from now on GetData rebuilds the tags from
                // the rows.
                _tagLoaded = true;
                _color.SetGroup(list, TagId.Color, _data.modelRefTagDTOList);
                _style.SetGroup(list, TagId.Style, _data.modelRefTagDTOList);
            });
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            // Marked first, so a second call returns early and a tag reply still in flight leaves
            // the rows alone.
            _disposed = true;
            // Clearing the callbacks stops late selections from reaching the screen after it
            // closes.
            OnSelectMat = null;
            _material.OnSelect = null;
            _category.OnSelect = null;
            foreach (AttributeItem item in _items)
            {
                item.Dispose();
            }
        }
    }
}
