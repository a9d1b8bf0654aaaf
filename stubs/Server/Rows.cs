// Stand-in for the model library service: the rows it keeps, in the shapes its answers take
// (field names exactly as the client's JSON reads them; strings default to "" and lists to []).
using System.Collections.Generic;

namespace ZHouse.Server;

/// <summary>The answer envelope of every main-API call.</summary>
public sealed class Reply
{
    public bool success;
    public int code = 200;
    public string message = "";
    public object data;

    public static Reply Ok(object data = null, string message = "") => new() { success = true, data = data ?? "", message = message };
    public static Reply Fail(string message, object data = null) => new() { success = false, code = 400, message = message, data = data };
}

public sealed class User { public string passportId = "", phone = "", password = "", name = "", headPortrait = ""; }
public sealed class Company { public string id = "", companyName = "", companyType = "", headPortrait = "", cityId = ""; }
/// <summary>A user in a company: its id is the client's EntData.id and UserInfo.id (userId).</summary>
public sealed class Membership { public string id = "", phone = "", companyId = ""; }
public sealed class Right { public string phone = "", operationUri = ""; public bool expired; }
public sealed class Category { public string id = "", code = "", name = ""; public List<Category> childrenModelCategoryDTOList = []; }
public sealed class DictItem { public string dictNum = "", dictValue = ""; public int orderNum; }
public sealed class DefaultAttribute { public string modelCategoryId = "", attributeId = "", defaultValue = ""; }
public sealed class MaterialBall { public string id = "", materialBallCode = "", firstClassName = "", secondClassName = ""; }
public class Tag { public string tagInfoId = "", tagName = "", tagCode = "", tagValue = ""; }
public sealed class TagGroup : Tag { public List<Tag> modelRefTagDTOList = []; }
public sealed class Brand { public string id = "", name = ""; }
public sealed class City { public string id = "", cityId = "", cityName = ""; public int isSelected; }
public sealed class Message { public string id = "", phone = "", title = "", content = "", hasRead = "0", createTime = ""; }

public sealed class ProductAttribute
{
    public string id = "", attributeId = "", attributeValue = "", attributeItemId = "", attributeName = "";
    public int isDisplay = 1, isFixed;
    public bool Optional = true;
}

public sealed class Product
{
    public string id = "", name = "", entityType = "", entityId = "", isFixedArea = "N";
    public int isOpened;
    public string modelCategoryId = "", thumbnaiUrl = "", productLink = "", status = "UP", companyId = "";
    public List<ProductAttribute> modelProductAttributeList = [];
    public List<City> modelProductOpenAreaList = [];
}

/// <summary>What blocks (models) and tilings (textures) share; isPublic = the public library.</summary>
public abstract class Item
{
    public string id = "";
    public int code;
    public string name = "", icon = "", status = "XJ", companyId = "";
    public int hasProduct;
    public string firstCategoryCode = "", secondCategoryCode = "", thirdCategoryCode = "";
    public int isOpened;
    public string highModelUrl = "", materialBallCode = "";
    public List<TagGroup> modelRefTagDTOList = [];
    public int displayOrder, version;
    public string categoryId = "", createUserId = "", updateUserId = "", createTime = "", updateTime = "";
    public bool isPublic;
}

public sealed class Block : Item
{
    public string iosModelUrl = "", androidModelUrl = "", pcModelUrl = "", svgIcon = "";
    public int distance, distanceType, twoDimensionX, twoDimensionY, threeDimensionX, threeDimensionY, threeDimensionZ;
    public int forwardType, overlapType, rotateType, axisType, alignType, attributeType, lightingType, refModelId, isAligned;
    public string type = "";
}

public sealed class Tiling : Item
{
    public string pathUrl = "";
    public int uvType, tilingSizeX, tilingSizeY, type, isValid;
}
