/*
 * Builds the model attribute form and reads it back. The constructor wires one row object per
 * field, fills the category and material pickers from BlockListControl's model, and fills each
 * dictionary SelectRect from ModelDetailControl's attribute lists. Dictionary picks and category
 * defaults are written straight into the working clone, while the text inputs are read only in
 * GetData, which checks them and returns a filled copy. Choosing a category applies its default
 * attributes and requests its color and style tag groups, which arrive later.
 */
namespace Assets.QuateDor.ZHouse.View.ModelDetail
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
        using Assets.QuateDor.ZHouse.Common;
    using Assets.QuateDor.ZHouse.View.BlockList;
    using Assets.QuateDor.ZHouse.View.ModelDetail.SelectBar;
    using Assets.QuateDor.ZHouse.View.Tip;
    using Assets.QuateDor.ZHouse.View.UIControl.Attribute;
    using Assets.QuateDor.ZHouse.View.UIControl.Scroll;
    using global::QuateDor.ZHouse.Unity.Common;

    /// <summary>
    /// The model form on the detail screen. Each row is a child of the attribute content named
    /// after its field; the dictionary rows are SelectRects named after their ModelAttributeType.
    /// The edits go to a copy of the data, so the data passed in stays as it was.
    /// </summary>
    public class ModelAttribute
    {
        /// <summary>
        /// Raised with the attribute type and its dictNum string whenever a dictionary value
        /// changes, whether it is picked by hand or set from a category default.
        /// </summary>
        public Action<ModelAttributeType, string> OnSelect;
        public Action<string> OnEndEditDistance;

        private readonly GameObject _root;
        /// <summary>
        /// The working clone: dictionary picks and category defaults are written into it, but the
        /// text fields are not.
        /// </summary>
        private readonly BlockBaseData _data;
        private readonly InputItem _name;
        private readonly CategoryItem _category;
        private readonly InputItem _width;
        private readonly InputItem _height;
        private readonly InputItem _thick;
        private readonly InputItem _distance;
        private readonly MaterialItem _material;
        private readonly TagItem _color;
        private readonly TagItem _style;
        private readonly Dictionary<ModelAttributeType, SelectRect> _selects;
        /// <summary>
        /// Set once a tag request has answered; until then GetData leaves the data's tag list as it
        /// is.
        /// </summary>
        private bool _tagLoaded;

        /// <summary>
        /// The dictionary rows and the labels their SelectRects show.
        /// </summary>
        private static readonly ModelAttributeType[] SelectTypes =
        {
            ModelAttributeType.Shape, ModelAttributeType.OverLap, ModelAttributeType.DistanceType,
            ModelAttributeType.Axis, ModelAttributeType.Rotation, ModelAttributeType.Orientation,
            ModelAttributeType.AdsorbType, ModelAttributeType.LightType
        };

        /// <summary>
        /// Paired by index with SelectTypes, so both arrays must keep the same order and length;
        /// SelectTypes[3], Axis, gets the label at SelectNames[3].
        /// </summary>
        private static readonly string[] SelectNames =
        {
            "轮廓", "是否重叠", "距离类型", "锚点", "自身旋转", "朝向", "吸附类别", "光源"
        };

        public ModelAttribute(GameObject attrContent, BlockBaseData data)
        {
            _root = attrContent;
            _data = data.Clone();
            Transform root = attrContent.transform;
            GameObject menuObj = root.Find("Menu").gameObject;
            MenuScroll menu = new MenuScroll(menuObj);

            _name = new InputItem(root.Find("Name").gameObject, "名称", _data.name ?? string.Empty);

            _category = new CategoryItem(root.Find("Category").gameObject, menu);
            // The category row gets the stored codes, then the list matching them together with
            // the whole catalog, and then the stored id.
            _category.SetCode(_data.firstCategoryCode, _data.secondCategoryCode, _data.thirdCategoryCode);
            _category.SetData(BlockListControl.Inst.GetCategoryByCode(_data), BlockListControl.Model.CatalogList);
            _category.SetId(_data.categoryId);
            _category.OnSelect = OnSelectCategory;

            _width = new InputItem(root.Find("Width").gameObject, "宽", _data.threeDimensionX.ToString());
            _height = new InputItem(root.Find("Height").gameObject, "高", _data.threeDimensionY.ToString());
            _thick = new InputItem(root.Find("Thick").gameObject, "厚", _data.threeDimensionZ.ToString());

            _distance = new InputItem(root.Find("Distance").gameObject, "距离", _data.distance.ToString());
            _distance.OnEndEdit = value => OnEndEditDistance?.Invoke(value);

            _material = new MaterialItem(root.Find("Material").gameObject, menu);
            // A missing material list becomes an empty one, so the row still builds, with no
            // choices.
            _material.SetData(_data.materialBallCode, BlockListControl.Model.MaterialList ?? new List<MaterialData>());

            _color = new TagItem(root.Find("Color").gameObject, "颜色", new SelectScroll(root.Find("ColorScroll").gameObject));
            _style = new TagItem(root.Find("Style").gameObject, "风格", new SelectScroll(root.Find("StyleScroll").gameObject));
            // The tag rows wait for the tag groups of a chosen category.
            _color.Disable();
            _style.Disable();

            _selects = new Dictionary<ModelAttributeType, SelectRect>();
            for (int i = 0; i < SelectTypes.Length; i++)
            {
                ModelAttributeType type = SelectTypes[i];
                // The SelectRect is found by the enum name, so ModelAttributeType.Axis looks for a
                // child named "Axis"; a missing child throws here.
                SelectRect rect = root.Find(type.ToString()).GetComponent<SelectRect>();
                rect.AttName = SelectNames[i];
                // A type with no dictionary list gets an empty one, so ShowSelect then shows no
                // entry for it.
                rect.AttList = GetAttList(type) ?? new ModelAttTypeList();
                rect.OnSelectAction = att => OnSelectAtt(type, att);
                _selects[type] = rect;
                // The stored value is shown at once; for example, an axisType of 2 shows the entry
                // whose dictNum is "2".
                ShowSelect(type, GetValue(type));
            }

            // Only a model that already has a leaf category loads its tag groups now; otherwise
            // tags load when a category is chosen.
            if (!string.IsNullOrEmpty(_data.thirdCategoryCode))
            {
                LoadTags(_data.thirdCategoryCode);
            }
        }

        /// <summary>
        /// The model size in millimetres: width, height and depth.
        /// </summary>
        public void SetText(int x, int y, int z)
        {
            // Only the inputs change here; _data keeps its old sizes, and GetData reads the sizes
            // from the inputs.
            _width.SetData(x.ToString());
            _height.SetData(y.ToString());
            _thick.SetData(z.ToString());
        }

        /// <summary>
        /// Returns a copy of the edited data, or shows the first missing value as a tip and returns
        /// null. Material and tags are optional.
        /// </summary>
        public BlockBaseData GetData()
        {
            // Only the first item that returns a tip is reported, in this order, so a problem with
            // the name hides a problem with the width.
            AttributeItem[] checks = { _name, _category, _width, _height, _thick, _distance };
            foreach (AttributeItem item in checks)
            {
                string tip = item.CheckValue();
                if (!string.IsNullOrEmpty(tip))
                {
                    ShowTip(tip);
                    return null;
                }
            }

            int x, y, z, distance;
            // Each value must parse as a whole number of zero or more; for example, "12.5" or "-3"
            // shows the tip for that field, and the method returns null.
            if (!ParseInt(_width, "宽", out x) || !ParseInt(_height, "高", out y) ||
                !ParseInt(_thick, "厚", out z) || !ParseInt(_distance, "距离", out distance))
            {
                return null;
            }

            BlockBaseData result = _data.Clone();
            result.name = _name.StringValue.Trim();
            result.categoryId = _category.StringValue;
            result.firstCategoryCode = _category.FirstCode;
            result.secondCategoryCode = _category.SecondCode;
            result.thirdCategoryCode = _category.ThirdCode;
            result.threeDimensionX = x;
            result.threeDimensionY = y;
            result.threeDimensionZ = z;
            result.distance = distance;
            result.materialBallCode = _material.StringValue;
            result.type = ModelDetailControl.Inst.GetModelType(result.attributeType.ToString());
            // Until the category's tag groups have arrived, the stored tags are kept.
            if (_tagLoaded)
            {
                // A null tag group is left out, so the list can hold color only, style only, both
                // or neither.
                List<TagList> tags = new List<TagList>();
                TagList color = _color.GetTagData();
                TagList style = _style.GetTagData();
                if (color != null)
                {
                    tags.Add(color);
                }
                if (style != null)
                {
                    tags.Add(style);
                }
                result.modelRefTagDTOList = tags;
            }
            return result;
        }

        private bool ParseInt(InputItem item, string attName, out int value)
        {
            // The text is trimmed first, so " 40 " is accepted as 40; a negative number parses but
            // is rejected with the same tip.
            if (int.TryParse(item.StringValue.Trim(), out value) && value >= 0)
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

        /// <summary>
        /// Defaults are applied before the tags load, and both use the newly chosen category: its
        /// id for the defaults and its leaf code for the tags.
        /// </summary>
        private void OnSelectCategory()
        {
            ApplyDefaultAttributes(_category.StringValue);
            LoadTags(_category.ThirdCode);
        }

        /// <summary>
        /// A category's default attributes name a dictionary key of ModelAttKeys and a dictNum.
        /// </summary>
        private void ApplyDefaultAttributes(string categoryId)
        {
            List<DefualtAttribute> defaults = BlockListControl.Model.DefualtAttributes;
            if (defaults == null || string.IsNullOrEmpty(categoryId))
            {
                return;
            }
            foreach (DefualtAttribute attribute in defaults)
            {
                if (attribute == null || attribute.modelCategoryId != categoryId || string.IsNullOrEmpty(attribute.attributeId))
                {
                    continue;
                }
                // The position of attributeId in ModelAttKeys is taken as the enum value, so
                // ModelAttKeys must be ordered like ModelAttributeType; for example, a key at
                // index 3 maps to (ModelAttributeType)3.
                int index = ModelDetailControl.Model.ModelAttKeys.IndexOf(attribute.attributeId);
                if (index < 0)
                {
                    continue;
                }
                ModelAttributeType type = (ModelAttributeType)index;
                int value;
                // Types that have no SelectRect on this form are skipped, and so are defaults that
                // are not whole numbers.
                if (!_selects.ContainsKey(type) || !int.TryParse(attribute.defaultValue, out value))
                {
                    continue;
                }
                // The value goes into the clone, the row shows it and listeners are told, just as
                // for a pick by hand.
                SetValue(type, value);
                ShowSelect(type, value);
                OnSelect?.Invoke(type, attribute.defaultValue);
            }
        }

        private void LoadTags(string categoryCode)
        {
            if (string.IsNullOrEmpty(categoryCode))
            {
                return;
            }
            BlockListControl.Model.GetTagList(categoryCode, list =>
            {
                // The form may have been closed while the request was out.
                if (_root == null)
                {
                    return;
                }
                // From here on, GetData builds the tag list from the rows instead of keeping the
                // stored tags.
                _tagLoaded = true;
                // Both rows read the same answer, split by TagId, and get the model's stored tags
                // from the clone.
                _color.SetGroup(list, TagId.Color, _data.modelRefTagDTOList);
                _style.SetGroup(list, TagId.Style, _data.modelRefTagDTOList);
            });
        }

        private void OnSelectAtt(ModelAttributeType type, ModelAttType att)
        {
            if (att == null)
            {
                // A pick with no entry changes nothing and is not reported.
                return;
            }
            int value;
            // A dictNum that is not a number is still reported to OnSelect, but the clone keeps
            // its old value.
            if (int.TryParse(att.dictNum, out value))
            {
                SetValue(type, value);
            }
            OnSelect?.Invoke(type, att.dictNum);
        }

        private ModelAttTypeList GetAttList(ModelAttributeType type)
        {
            // The enum value indexes ModelAttKeys directly, so a type beyond its length throws
            // here.
            string key = ModelDetailControl.Model.ModelAttKeys[(int)type];
            // Returning null before GetAttListByType is called covers a dictionary that is not
            // loaded or that lacks this key; the constructor then uses an empty list.
            if (ModelDetailControl.Model.ModelAttTypes == null || !ModelDetailControl.Model.ModelAttTypes.ContainsKey(key))
            {
                return null;
            }
            return ModelDetailControl.Inst.GetAttListByType(type);
        }

        /// <summary>
        /// Shows the dictionary entry whose dictNum is the value; an unknown value shows the prompt.
        /// </summary>
        private void ShowSelect(ModelAttributeType type, int value)
        {
            SelectRect rect = _selects[type];
            ModelAttType att = null;
            if (rect.AttList != null && rect.AttList.data != null)
            {
                // Matches by text: a value of 2 matches dictNum "2" but not "02".
                att = rect.AttList.data.Find(o => o != null && o.dictNum == value.ToString());
            }
            rect.CurModelAttribute = att;
            rect.Text = att == null ? string.Empty : att.dictValue;
        }

        private int GetValue(ModelAttributeType type)
        {
            switch (type)
            {
                case ModelAttributeType.Shape:
                    return _data.attributeType;
                case ModelAttributeType.OverLap:
                    return _data.overlapType;
                case ModelAttributeType.DistanceType:
                    return _data.distanceType;
                case ModelAttributeType.Axis:
                    return _data.axisType;
                case ModelAttributeType.Rotation:
                    return _data.rotateType;
                case ModelAttributeType.Orientation:
                    return _data.forwardType;
                case ModelAttributeType.AdsorbType:
                    return _data.alignType;
                case ModelAttributeType.LightType:
                    return _data.lightingType;
                default:
                    // Types outside the form's rows read as 0, which ShowSelect shows as empty
                    // unless some entry has dictNum "0".
                    return 0;
            }
        }

        private void SetValue(ModelAttributeType type, int value)
        {
            // Mirrors GetValue; a type without a case is ignored, so a new row needs a case in
            // both methods.
            switch (type)
            {
                case ModelAttributeType.Shape:
                    _data.attributeType = value;
                    break;
                case ModelAttributeType.OverLap:
                    _data.overlapType = value;
                    break;
                case ModelAttributeType.DistanceType:
                    _data.distanceType = value;
                    break;
                case ModelAttributeType.Axis:
                    _data.axisType = value;
                    break;
                case ModelAttributeType.Rotation:
                    _data.rotateType = value;
                    break;
                case ModelAttributeType.Orientation:
                    _data.forwardType = value;
                    break;
                case ModelAttributeType.AdsorbType:
                    _data.alignType = value;
                    break;
                case ModelAttributeType.LightType:
                    _data.lightingType = value;
                    break;
            }
        }
    }
}
