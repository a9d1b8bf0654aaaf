// Stand-in for the model library service: its in-memory state, seeded from data.json beside the
// assembly, with the test-only calls (no HTTP route) that grant rights and set the tool version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ZHouse.Server;

public sealed partial class Store
{
    internal static readonly JsonSerializerOptions Json = new()
    {
        IncludeFields = true,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
        NumberHandling = JsonNumberHandling.AllowReadingFromString,
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
    };

    readonly object _gate = new();
    readonly List<User> _users;
    readonly List<Company> _companies;
    readonly List<Membership> _memberships;
    readonly List<Right> _rights;
    readonly Dictionary<string, List<Category>> _categories;
    readonly Dictionary<string, List<DictItem>> _dictionaries;
    readonly List<DefaultAttribute> _defaultAttributes;
    readonly List<MaterialBall> _materials;
    readonly List<TagGroup> _tags;
    readonly List<Brand> _brands;
    readonly List<ProductAttribute> _attributes;
    readonly List<City> _cities;
    readonly List<Message> _messages;
    readonly List<Block> _blocks;
    readonly List<Tiling> _tilings;
    readonly List<Product> _products;
    string _toolVersion, _toolUrl, _toolMd5;
    readonly string _toolFile;

    /// <summary>The folder that uploaded and seeded files live under (served at /asset/...).</summary>
    public string DataDir { get; }

    /// <summary>The absolute /asset base, set by the host once it is bound.</summary>
    internal string AssetBase { get; set; } = "";

    internal Store(string dataDir)
    {
        DataDir = Path.GetFullPath(dataDir);
        Directory.CreateDirectory(DataDir);
        var seedFile = Path.Combine(Path.GetDirectoryName(typeof(Store).Assembly.Location) ?? AppContext.BaseDirectory, "data.json");
        var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(seedFile), Json);
        (_users, _companies, _memberships, _rights) = (seed.users, seed.companies, seed.memberships, seed.rights ?? []);
        (_categories, _dictionaries, _defaultAttributes) = (seed.categories, seed.dictionaries, seed.defaultAttributes);
        (_materials, _tags, _brands, _attributes, _cities) = (seed.materialBalls, seed.tagGroups, seed.brands, seed.productAttributes, seed.cities);
        (_messages, _blocks, _tilings, _products) = (seed.messages, seed.blocks, seed.tilings, seed.products);
        foreach (var file in seed.files)
            foreach (var path in file.paths)
                WriteFile(path, file.base64 != null ? Convert.FromBase64String(file.base64) : Encoding.UTF8.GetBytes(file.text));
        _toolVersion = seed.toolVersion.version;
        _toolFile = seed.toolVersion.file;
        _toolMd5 = Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(Path.Combine(DataDir, _toolFile))));
    }

    // ---- test-only API (no HTTP route) ----

    /// <summary>Grants (or, with expired, expires) a subscription right to every membership of the phone.</summary>
    public void GrantRight(string phone, string operationUri, bool expired = false)
    {
        lock (_gate)
        {
            if (!_users.Any(u => u.phone == phone)) throw new ArgumentException("no user with phone " + phone, nameof(phone));
            _rights.RemoveAll(r => r.phone == phone && r.operationUri == operationUri);
            _rights.Add(new Right { phone = phone, operationUri = operationUri, expired = expired });
        }
    }

    /// <summary>Sets what ToolVersion answers (the seed: 3.1.2, the installer under /asset/tools/).</summary>
    public void SetToolVersion(string version, string downloadUrl, string md5)
    {
        lock (_gate) (_toolVersion, _toolUrl, _toolMd5) = (version, downloadUrl, md5);
    }

    public IReadOnlyList<Block> Blocks { get { lock (_gate) return _blocks.ToList(); } }
    public IReadOnlyList<Tiling> Tilings { get { lock (_gate) return _tilings.ToList(); } }
    public IReadOnlyList<Product> Products { get { lock (_gate) return _products.ToList(); } }
    public IReadOnlyList<Message> Messages { get { lock (_gate) return _messages.ToList(); } }

    // ---- helpers ----

    string Abs(string path) => string.IsNullOrEmpty(path) || path.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? path ?? "" : AssetBase + "/" + path;

    static string Now() => DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");

    static string NewId() => Guid.NewGuid().ToString("N");

    /// <summary>A relative path with no empty, "." or ".." segments, or null when it tries to leave the folder.</summary>
    internal static string SafeRelative(string path)
    {
        var parts = (path ?? "").Replace('\\', '/').Split('/', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (parts.Length == 0 || parts.Any(p => p == "." || p == ".." || p.Contains(':'))) return null;
        return string.Join('/', parts);
    }

    /// <summary>The full path of a stored file under the data folder, or null.</summary>
    internal string FullPath(string relative)
    {
        var safe = SafeRelative(relative);
        if (safe == null) return null;
        var full = Path.GetFullPath(Path.Combine(DataDir, safe));
        return full.StartsWith(DataDir + Path.DirectorySeparatorChar, StringComparison.Ordinal) ? full : null;
    }

    void WriteFile(string relative, byte[] bytes)
    {
        var full = FullPath(relative) ?? throw new ArgumentException("unsafe path " + relative);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        File.WriteAllBytes(full, bytes);
    }

    sealed class Seed
    {
        public ToolSeed toolVersion;
        public List<User> users;
        public List<Company> companies;
        public List<Membership> memberships;
        public List<Right> rights;
        public Dictionary<string, List<Category>> categories;
        public Dictionary<string, List<DictItem>> dictionaries;
        public List<DefaultAttribute> defaultAttributes;
        public List<MaterialBall> materialBalls;
        public List<TagGroup> tagGroups;
        public List<Brand> brands;
        public List<ProductAttribute> productAttributes;
        public List<City> cities;
        public List<Message> messages;
        public List<Block> blocks;
        public List<Tiling> tilings;
        public List<Product> products;
        public List<SeedFile> files;
    }

    sealed class ToolSeed { public string version, file; }
    sealed class SeedFile { public List<string> paths; public string text, base64; }
}
