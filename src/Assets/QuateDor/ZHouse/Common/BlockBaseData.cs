/*
 * Declares the serializable records for model, tiling, product, tag, material, permission and
 * message data, mostly as plain public fields. BlockBaseData and TilingBaseData extend
 * ObjectBaseData, which gives them its id, category codes and tag list. Each of the two adds a
 * category path helper and a shallow Clone. A few helpers turn stored fields into answers: which
 * model URL fits the running platform, whether a product exists, whether an attribute is fixed,
 * and whether an operation URI is listed or expired.
 */
using System;
using System.Collections.Generic;

namespace Assets.QuateDor.ZHouse.Common
{
    [Serializable]
    public class BlockBaseData : ObjectBaseData
    {
        public string iosModelUrl;
        public string androidModelUrl;
        public string pcModelUrl;
        public string svgIcon;
        public int distance;
        public int distanceType;
        public int twoDimensionX;
        public int twoDimensionY;
        public int threeDimensionX, threeDimensionY, threeDimensionZ;
        public int forwardType;
        public int overlapType;
        public int rotateType;
        public int axisType;
        public int alignType;
        public int attributeType;
        public int displayOrder, version, lightingType;
        public int refModelId;
        public string categoryId, createUserId, updateUserId;
        public int isAligned;
        public string type;

        /// <summary>
        /// Picks the URL by Application.platform: Android gets androidModelUrl and iPhonePlayer
        /// gets iosModelUrl. Every other platform, the editor included, gets pcModelUrl.
        /// </summary>
        public string GetPath()
        {
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
                return androidModelUrl;
            else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
                return iosModelUrl;
            return pcModelUrl;
        }

        /// <summary>
        /// Joins the three inherited category codes with slashes, so "01", "02" and "03" give
        /// "01/02/03". A null code becomes an empty segment, as in "01/02/".
        /// </summary>
        public string GetCategory()
        {
            return firstCategoryCode + "/" + secondCategoryCode + "/" + thirdCategoryCode;
        }

        /// <summary>
        /// Maps a direction code to a new x, y, z list of three elements: 0 gives (0,0,1), 1 gives
        /// (0,0,-1), 2 gives (1,0,0) and 3 gives (-1,0,0). Any other value falls back to (0,0,1),
        /// like 0.
        /// </summary>
        private List<int> GetForward(int type)
        {
            switch (type)
            {
                case 0:
                    var offsetDirection0 = new List<int>();
                    offsetDirection0.Add(0);
                    offsetDirection0.Add(0);
                    offsetDirection0.Add(1);
                    return offsetDirection0;
                case 1:
                    var offsetDirection1 = new List<int>();
                    offsetDirection1.Add(0);
                    offsetDirection1.Add(0);
                    offsetDirection1.Add(-1);
                    return offsetDirection1;
                case 2:
                    var offsetDirection2 = new List<int>();
                    offsetDirection2.Add(1);
                    offsetDirection2.Add(0);
                    offsetDirection2.Add(0);
                    return offsetDirection2;
                case 3:
                    var offsetDirection3 = new List<int>();
                    offsetDirection3.Add(-1);
                    offsetDirection3.Add(0);
                    offsetDirection3.Add(0);
                    return offsetDirection3;
                default:
                    var offsetDirection = new List<int>();
                    offsetDirection.Add(0);
                    offsetDirection.Add(0);
                    offsetDirection.Add(1);
                    return offsetDirection;
            }
        }

        /// <summary>
        /// MemberwiseClone copies fields one level deep, so the copy shares reference members such
        /// as modelRefTagDTOList with the original, and a change to that list through either object
        /// shows in both.
        /// </summary>
        public BlockBaseData Clone()
        {
            return base.MemberwiseClone() as BlockBaseData;
        }
    }

    [Serializable]
    public class ObjectBaseData
    {
        public string id;
        public int code;
        public string name;
        public string icon;
        public string status;
        public string companyId;
        public int hasProduct;
        public string firstCategoryCode, secondCategoryCode, thirdCategoryCode;
        public int isOpened;
        public string highModelUrl;
        public string materialBallCode;
        /// <summary>
        /// Tags for this record; each TagList can hold a nested modelRefTagDTOList of TagData.
        /// </summary>
        public List<TagList> modelRefTagDTOList;

        /// <summary>
        /// True when hasProduct is positive; zero or any negative value means no product.
        /// </summary>
        public bool ExistProduct
        {
            get { return hasProduct > 0; }
        }
    }

    [Serializable]
    public class TilingBaseData : ObjectBaseData
    {
        public string pathUrl;
        public int uvType;
        public int tilingSizeX;
        public int tilingSizeY;
        public int type;
        public int isValid;
        public int displayOrder;
        public int version;
        public string createTime, updateTime;
        public string createUserId, updateUserId;
        public string categoryId;

        /// <summary>
        /// Builds the same slash-joined path as BlockBaseData.GetCategory from the inherited codes.
        /// </summary>
        public string GetCategory()
        {
            return firstCategoryCode + "/" + secondCategoryCode + "/" + thirdCategoryCode;
        }

        /// <summary>
        /// Shallow copy, as in BlockBaseData.Clone, so the inherited tag list stays shared.
        /// </summary>
        public TilingBaseData Clone()
        {
            return base.MemberwiseClone() as TilingBaseData;
        }
    }

    [Serializable]
    public class ProductDetail
    {
        public string id;
        /// <summary>
        /// Field initializers give a new detail an empty name, isFixedArea "N" and status "UP"
        /// until other values are assigned.
        /// </summary>
        public string name = string.Empty;
        public string entityType;
        public string entityId;
        public string isFixedArea = "N";
        public int isOpened;
        public string modelCategoryId;
        public string thumbnaiUrl;
        public string productLink;
        public string status = "UP";
        public string companyId;
        public List<ProductAttribute> modelProductAttributeList;
        public List<CityData> modelProductOpenAreaList;
    }

    [Serializable]
    public class ProductAttribute
    {
        public string id;
        public string attributeId;
        public string attributeValue = string.Empty;
        public string attributeItemId;
        public string attributeName;
        public int isDisplay = 1;
        public int isFixed;
        public bool Optional = true;

        /// <summary>
        /// Only the exact value 1 counts as fixed; 0, 2 or any other number reads as not fixed.
        /// </summary>
        public bool IsFixed
        {
            get { return isFixed.Equals(1); }
        }

        /// <summary>
        /// Returns a blank attribute with empty value and name, isDisplay 1, not fixed and
        /// optional. Its id fields stay null.
        /// </summary>
        public static ProductAttribute GetCurstomAttribute()
        {
            return new ProductAttribute
            {
                attributeValue = string.Empty, attributeName = string.Empty, isDisplay = 1, isFixed = 0,Optional = true
            };
        }
    }

    [Serializable]
    public class CityData
    {
        public string id;
        public string cityId;
        public string cityName;
        public int isSelected;
    }

    [Serializable]
    public class ModelAttType
    {
        public string dictNum;
        public string dictValue;
        public int orderNum;
    }

    [Serializable]
    public class ModelAttTypeList
    {
        public List<ModelAttType> data;
    }

    [Serializable]
    public class TagData
    {
        public string tagInfoId;
        public string tagName;
        public string tagCode;
        public string tagValue;
    }

    [Serializable]
    public class TagList
    {
        public string tagInfoId;
        public string tagName;
        public string tagCode;
        public string tagValue;
        public List<TagData> modelRefTagDTOList;
    }

    [Serializable]
    public class MaterialList
    {
        public List<MaterialData> list;
    }

    [Serializable]
    public class MaterialData
    {
        public string id;
        public string materialBallCode;
        public string firstClassName;
        public string secondClassName;
    }

    [Serializable]
    public class ToolUpdateResponse
    {
        public string version;
        public string toolDownloadUrl;
        public string toolSetupMD5;
    }

    [Serializable]
    public class LimitInfo
    {
        public string operationUri;
        public int isExpired;
    }

    [Serializable]
    public class LimitInfoList
    {
        public List<LimitInfo> list;

        /// <summary>
        /// Checks whether any entry's operationUri equals url by ordinal string comparison, and a
        /// null or empty list gives false. For example, a list holding "/a" gives true for "/a" but
        /// false for "/A".
        /// </summary>
        public bool IsHasLimit(string url)
        {
            if (list == null || list.Count == 0)
                return false;

            foreach (var info in list)
            {
                if (info.operationUri == url)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// The first entry whose operationUri equals url decides: isExpired 1 gives true and any
        /// other value gives false. A null list, an empty list or no matching entry gives true, so
        /// an unlisted URL counts as overdue.
        /// </summary>
        public bool HasOverdue(string url)
        {
            if (list == null || list.Count == 0)
                return true;

            foreach (var info in list)
            {
                if (info.operationUri == url)
                    return info.isExpired.Equals(1);
            }
            return true;
        }
    }

    [Serializable]
    public class MessageRequest
    {
        public string userId;
        public int pageIndex;
        public int pageSize;
    }

    [Serializable]
    public class MessageData
    {
        public string id;
        public string content;
        public string title;
        public string hasRead;
    }

    [Serializable]
    public class MessageListData
    {
        public int totalElements;
        public List<MessageData> content;
        public int totalPages;
    }
    
    [Serializable]
    public class DefualtAttribute
    {
        public string modelCategoryId;
        public string attributeId;
        public string defaultValue;
    }

}
