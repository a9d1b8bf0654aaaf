// Stand-in for the model library service: the main API (/api/<RequestType>), every answer computed
// from the state and the posted values, in the envelope {success, code, message, data}.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace ZHouse.Server;

public sealed partial class Store
{
    const string BlockEntity = "1", TilingEntity = "2";

    Dictionary<string, Func<Call, Reply>> _routes;

    Dictionary<string, Func<Call, Reply>> Routes() => new(StringComparer.Ordinal)
    {
        ["Login"] = Login,
        ["ToolVersion"] = _ => Reply.Ok(new { version = _toolVersion, toolDownloadUrl = _toolUrl ?? Abs(_toolFile), toolSetupMD5 = _toolMd5 }),
        ["EntUser"] = EntUser,
        ["LimitQuery"] = LimitQuery,
        ["RequestCategory"] = RequestCategory,
        ["GetHouseCategory"] = c => Reply.Ok(_dictionaries.TryGetValue(c.Q("dictType"), out var d) ? d.OrderBy(x => x.orderNum).ToList() : []),
        ["RequestDefaultAttributes"] = _ => Reply.Ok(_defaultAttributes),
        ["RequestMaterial"] = _ => Reply.Ok(new { list = _materials }),
        ["RequestTaskTag"] = _ => Reply.Ok(_tags),
        ["RequestBlock"] = c => List(_blocks, c, false),
        ["RequestBlock_Pub"] = c => List(_blocks, c, true),
        ["RequestTilling"] = c => List(_tilings, c, false),
        ["RequestTilling_Pub"] = c => List(_tilings, c, true),
        ["AddBlock"] = c => Save(_blocks, c.Body<Block>(), false, 100000),
        ["GetBlock_Pub"] = c => Save(_blocks, c.Body<Block>(), true, 100000),
        ["AddTiling"] = c => Save(_tilings, c.Body<Tiling>(), false, 200000),
        ["GetTiling_Pub"] = c => Save(_tilings, c.Body<Tiling>(), true, 200000),
        ["DeleteBlock"] = c => Delete(_blocks, c, false),
        ["DeleteBlock_Pub"] = c => Delete(_blocks, c, true),
        ["DeleteTiling"] = c => Delete(_tilings, c, false),
        ["DetetTIling_Pub"] = c => Delete(_tilings, c, true),
        ["PublicBlock"] = c => SetStatus(_blocks, c, false, "SJ"),
        ["PutWayBlock"] = c => SetStatus(_blocks, c, true, "DSH"),
        ["OffsBlock"] = c => SetStatus(_blocks, c, false, "XJ"),
        ["PutWayBlockCancel"] = c => SetStatus(_blocks, c, true, "XJ"),
        ["PublicTiling"] = c => SetStatus(_tilings, c, false, "SJ"),
        ["PutWayTiling"] = c => SetStatus(_tilings, c, true, "DSH"),
        ["OffsTiling"] = c => SetStatus(_tilings, c, false, "XJ"),
        ["PutWayTilingCancel"] = c => SetStatus(_tilings, c, true, "XJ"),
        ["GetBlockByCode"] = c => ByCode(_blocks, c) is { } b ? Reply.Ok(b) : Reply.Fail("模型不存在"),
        ["GetTilingByCode"] = c => ByCode(_tilings, c) is { } t ? Reply.Ok(t) : Reply.Fail("贴图不存在"),
        ["HoleAttrByCode"] = c => ProductTemplate(ByCode(_blocks, c), BlockEntity),
        ["TilingAttrByCode"] = c => ProductTemplate(ByCode(_tilings, c), TilingEntity),
        ["HoleDataByCode"] = c => ProductOf(ByCode(_blocks, c), BlockEntity),
        ["TilingDataByCode"] = c => ProductOf(ByCode(_tilings, c), TilingEntity),
        ["BrandList"] = _ => Reply.Ok(_brands),
        ["AddOrUpdateProduct"] = c => SaveProduct(c.Body<Product>()),
        ["GetNoReadCount"] = c => MessagesOf(c.Q("userId")) is { } m ? Reply.Ok(m.Count(x => x.hasRead != "1")) : Reply.Fail("用户不存在", 0),
        ["SetAllRead"] = SetAllRead,
        ["GetMessageList"] = GetMessageList,
    };

    /// <summary>Runs the named call; null when there is no such RequestType.</summary>
    internal Reply Api(string name, IQueryCollection query, string body)
    {
        lock (_gate)
        {
            _routes ??= Routes();
            if (!_routes.TryGetValue(name, out var handler)) return null;
            try { return handler(new Call(query, body)); }
            catch (Exception e) when (e is JsonException or FormatException or InvalidOperationException)
            {
                return Reply.Fail("参数错误：" + e.Message);
            }
        }
    }

    // ---- session ----

    Reply Login(Call c)
    {
        var user = _users.Find(u => u.phone == c.S("account"));
        if (user == null || user.password != c.S("password")) return Reply.Fail("账号或密码错误");
        var list = _memberships.Where(m => m.phone == user.phone).Select(m => (m, co: _companies.Find(x => x.id == m.companyId)))
            .Where(x => x.co != null)
            .Select(x => new { id = x.m.id, companyName = x.co.companyName, companyType = x.co.companyType, headPortrait = Abs(x.co.headPortrait) })
            .ToList();
        return Reply.Ok(new { userEntResponseList = list });
    }

    Reply EntUser(Call c)
    {
        var m = _memberships.Find(x => x.id == c.S("userId"));
        var user = m == null ? null : _users.Find(u => u.phone == m.phone);
        var co = m == null ? null : _companies.Find(x => x.id == m.companyId);
        if (user == null || co == null)
            return Reply.Fail("用户不存在", new { id = "", passportId = "", companyId = "", cityId = "", phone = "", headPortrait = "" });
        return Reply.Ok(new
        {
            id = m.id, passportId = user.passportId, companyId = co.id, companyName = co.companyName, cityId = co.cityId,
            phone = user.phone, name = user.name, headPortrait = Abs(user.headPortrait),
        });
    }

    /// <summary>The subscription check: only the rights a test granted (none are seeded).</summary>
    Reply LimitQuery(Call c)
    {
        var m = _memberships.Find(x => x.id == c.Q("userId"));
        if (m == null) return Reply.Fail("用户不存在", Array.Empty<object>());
        return Reply.Ok(_rights.Where(r => r.phone == m.phone).Select(r => new { operationUri = r.operationUri, isExpired = r.expired ? 1 : 0 }).ToList());
    }

    // ---- catalogues ----

    Reply RequestCategory(Call c)
    {
        var node = _categories.TryGetValue(c.Q("categoryType"), out var roots) ? FindCategory(roots, c.Q("categoryCode")) : null;
        return node != null ? Reply.Ok(node) : Reply.Fail("分类不存在");
    }

    static Category FindCategory(List<Category> nodes, string code)
    {
        foreach (var n in nodes)
            if ((n.code == code ? n : FindCategory(n.childrenModelCategoryDTOList, code)) is { } hit) return hit;
        return null;
    }

    // ---- blocks and tilings ----

    Reply List<T>(List<T> rows, Call c, bool pub) where T : Item
    {
        string company = c.S("companyId"), category = c.S("condition.categoryCode"), key = c.S("condition.nameOrCode").Trim();
        var found = rows.Where(r => r.isPublic == pub && r.companyId == company)
            .Where(r => category == "" || r.firstCategoryCode == category || r.secondCategoryCode == category || r.thirdCategoryCode == category)
            .Where(r => key == "" || r.name.Contains(key, StringComparison.OrdinalIgnoreCase) || r.code.ToString() == key);
        return Reply.Ok(new { list = Sort(found, c.S("orders")).ToList() });
    }

    /// <summary>id "" = a new row (new id, next code, XJ); otherwise an update of the company's row in that library.</summary>
    Reply Save<T>(List<T> rows, T posted, bool pub, int codeBase) where T : Item
    {
        if (posted == null) return Reply.Fail("参数错误");
        if (string.IsNullOrWhiteSpace(posted.name)) return Reply.Fail("名称不能为空");
        if (string.IsNullOrEmpty(posted.companyId)) return Reply.Fail("缺少企业信息");
        posted.modelRefTagDTOList ??= [];
        posted.isPublic = pub;
        if (string.IsNullOrEmpty(posted.id))
        {
            posted.id = NewId();
            posted.code = Math.Max(codeBase, rows.Select(r => r.code).DefaultIfEmpty(0).Max()) + 1;
            (posted.status, posted.hasProduct, posted.isOpened, posted.createTime, posted.updateTime) = ("XJ", 0, 0, Now(), "");
            rows.Add(posted);
            return Reply.Ok(posted);
        }
        var i = rows.FindIndex(r => r.id == posted.id && r.isPublic == pub && r.companyId == posted.companyId);
        if (i < 0) return Reply.Fail("记录不存在");
        var old = rows[i];
        (posted.code, posted.status, posted.hasProduct, posted.isOpened) = (old.code, old.status, old.hasProduct, old.isOpened);
        (posted.createTime, posted.createUserId, posted.updateTime) = (old.createTime, old.createUserId, Now());
        rows[i] = posted;
        return Reply.Ok(posted);
    }

    Reply Delete<T>(List<T> rows, Call c, bool pub) where T : Item
    {
        var row = rows.Find(r => r.id == c.S("id") && r.isPublic == pub && r.companyId == c.S("companyId"));
        if (row == null) return Reply.Fail("记录不存在");
        if (row.status == "SJ") return Reply.Fail("已上架，不能删除");
        rows.Remove(row);
        _products.RemoveAll(p => p.entityId == row.id);
        return Reply.Ok();
    }

    /// <summary>Publish (SJ; DSH = review in the public library) and take down (XJ), by code within the company.</summary>
    Reply SetStatus<T>(List<T> rows, Call c, bool pub, string status) where T : Item
    {
        var row = rows.Find(r => r.code.ToString() == c.Q("code") && r.isPublic == pub && r.companyId == c.Q("companyId"));
        if (row == null) return Reply.Fail("记录不存在");
        (row.status, row.updateUserId) = (status, c.Q("operateBy"));
        return Reply.Ok("", status == "DSH" ? "审核中" : "");
    }

    static T ByCode<T>(List<T> rows, Call c) where T : Item => rows.Find(r => r.code.ToString() == c.Q("code"));

    static readonly Comparer<object> Order = Comparer<object>.Create((a, b) =>
        a is string x && b is string y ? string.CompareOrdinal(x, y) : Comparer<object>.Default.Compare(a, b));

    /// <summary>Sorts in memory in the order the client's SQL "ORDER BY ..." fragment names (it is not executed).</summary>
    static IEnumerable<T> Sort<T>(IEnumerable<T> rows, string orders) where T : Item
    {
        var text = orders.Trim();
        if (text.StartsWith("ORDER BY", StringComparison.OrdinalIgnoreCase)) text = text[8..];
        var terms = SplitTop(text);
        if (terms.Count == 0) terms = ["t.create_time DESC", "t.id"];
        IOrderedEnumerable<T> sorted = null;
        foreach (var term in terms)
        {
            var t = term.Trim();
            var desc = t.EndsWith(" DESC", StringComparison.OrdinalIgnoreCase);
            if (desc) t = t[..^5];
            else if (t.EndsWith(" ASC", StringComparison.OrdinalIgnoreCase)) t = t[..^4];
            Func<T, object> key = SortKey(t);
            sorted = sorted == null ? (desc ? rows.OrderByDescending(key, Order) : rows.OrderBy(key, Order))
                : (desc ? sorted.ThenByDescending(key, Order) : sorted.ThenBy(key, Order));
        }
        return sorted;
    }

    static List<string> SplitTop(string s)
    {
        var parts = new List<string>();
        int depth = 0, start = 0;
        for (var i = 0; i <= s.Length; i++)
        {
            if (i < s.Length && s[i] == '(') depth++;
            else if (i < s.Length && s[i] == ')') depth--;
            else if (i == s.Length || (s[i] == ',' && depth == 0))
            {
                if (s[start..i].Trim() is { Length: > 0 } part) parts.Add(part);
                start = i + 1;
            }
        }
        return parts;
    }

    static Func<Item, object> SortKey(string expr)
    {
        var e = expr.Replace("`", "").Replace(" ", "").ToLowerInvariant();
        if (e.StartsWith("ifnull(") && e.EndsWith(')'))
        {
            var keys = SplitTop(e[7..^1]).Select(SortKey).ToList();
            return r => keys.Select(k => k(r)).FirstOrDefault(v => v is not (null or ""));
        }
        return (e.StartsWith("t.") ? e[2..] : e) switch
        {
            "update_time" => r => r.updateTime,
            "create_time" => r => r.createTime,
            "display_order" => r => r.displayOrder,
            "id" => r => r.id,
            "code" => r => r.code,
            "name" => r => r.name,
            var col => throw new FormatException("unknown sort column " + col),
        };
    }

    // ---- products ----

    /// <summary>A new product for the item: the attribute template (values empty; the client fills them in) and every city.</summary>
    Reply ProductTemplate(Item item, string entityType)
    {
        if (item == null) return Reply.Fail("记录不存在");
        return Reply.Ok(new Product
        {
            name = item.name, entityType = entityType, entityId = item.id, modelCategoryId = item.categoryId,
            thumbnaiUrl = item.icon, companyId = item.companyId,
            modelProductAttributeList = _attributes.Select(a => new ProductAttribute
            {
                attributeId = a.attributeId, attributeName = a.attributeName, isDisplay = a.isDisplay, isFixed = a.isFixed, Optional = a.Optional,
            }).ToList(),
            modelProductOpenAreaList = _cities.Select(x => new City { cityId = x.cityId, cityName = x.cityName }).ToList(),
        });
    }

    Reply ProductOf(Item item, string entityType)
    {
        if (item == null) return Reply.Fail("记录不存在");
        var p = _products.Find(x => x.entityType == entityType && x.entityId == item.id);
        return p != null ? Reply.Ok(p) : Reply.Fail("商品不存在");
    }

    /// <summary>Upserts the product (id "" = new) and marks its item: hasProduct=1, isOpened as saved.</summary>
    Reply SaveProduct(Product p)
    {
        if (p == null) return Reply.Fail("参数错误");
        Item item = p.entityType == BlockEntity ? _blocks.Find(x => x.id == p.entityId)
            : p.entityType == TilingEntity ? _tilings.Find(x => x.id == p.entityId) : null;
        if (item == null) return Reply.Fail("商品对应的模型或贴图不存在");
        if (string.IsNullOrWhiteSpace(p.name)) return Reply.Fail("商品名称不能为空");
        p.modelProductAttributeList ??= [];
        p.modelProductOpenAreaList ??= [];
        foreach (var a in p.modelProductAttributeList.Where(a => string.IsNullOrEmpty(a.id))) a.id = NewId();
        foreach (var city in p.modelProductOpenAreaList.Where(x => string.IsNullOrEmpty(x.id))) city.id = NewId();
        p.companyId = item.companyId;
        var i = _products.FindIndex(x => (p.id != "" && x.id == p.id) || (x.entityType == p.entityType && x.entityId == p.entityId));
        if (i >= 0) { p.id = _products[i].id; _products[i] = p; }
        else { p.id = NewId(); _products.Add(p); }
        (item.hasProduct, item.isOpened) = (1, p.isOpened);
        return Reply.Ok("", "保存成功");
    }

    // ---- messages ----

    List<Message> MessagesOf(string userId)
    {
        var m = _memberships.Find(x => x.id == userId);
        return m == null ? null : _messages.Where(x => x.phone == m.phone).OrderByDescending(x => x.createTime, StringComparer.Ordinal).ToList();
    }

    Reply SetAllRead(Call c)
    {
        if (MessagesOf(c.Q("userId")) is not { } list) return Reply.Fail("用户不存在");
        foreach (var x in list) x.hasRead = "1";
        return Reply.Ok();
    }

    /// <summary>MessageRequest {userId, pageIndex (0-based), pageSize (0 = all)} → a page, newest first.</summary>
    Reply GetMessageList(Call c)
    {
        var all = MessagesOf(c.S("userId"));
        if (all == null) return Reply.Fail("用户不存在", new { totalElements = 0, totalPages = 0, content = Array.Empty<object>() });
        int.TryParse(c.S("pageIndex"), out var index);
        int.TryParse(c.S("pageSize"), out var size);
        if (size <= 0) size = Math.Max(1, all.Count);
        var page = all.Skip(Math.Max(0, index) * size).Take(size)
            .Select(x => new { id = x.id, title = x.title, content = x.content, hasRead = x.hasRead }).ToList();
        return Reply.Ok(new { totalElements = all.Count, totalPages = (all.Count + size - 1) / size, content = page });
    }

    /// <summary>One request: its query and its JSON body.</summary>
    sealed class Call(IQueryCollection query, string body)
    {
        JsonNode _node;
        bool _parsed;

        public string Q(string key) => query.TryGetValue(key, out var v) ? v.ToString() : "";

        /// <summary>A value of the JSON body by dotted path ("condition.categoryCode"), "" when absent.</summary>
        public string S(string path)
        {
            if (!_parsed) (_node, _parsed) = (string.IsNullOrWhiteSpace(body) ? null : JsonNode.Parse(body), true);
            var n = _node;
            foreach (var part in path.Split('.')) n = n is JsonObject o ? o[part] : null;
            return n?.ToString() ?? "";
        }

        public T Body<T>() where T : class => string.IsNullOrWhiteSpace(body) ? null : JsonSerializer.Deserialize<T>(body, Json);
    }
}
