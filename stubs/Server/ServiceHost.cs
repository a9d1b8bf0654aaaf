// Stand-in for the model library service: one ASP.NET process on one port with the main API
// (/api), the model server (/model), the render server (/render) and the stored files (/asset).
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace ZHouse.Server;

public sealed class ServiceHost
{
    static int _count;
    readonly WebApplication _app;
    readonly bool _ownsDataDir;

    /// <summary>The real bound address, e.g. http://127.0.0.1:41234 (no trailing '/').</summary>
    public string BaseUrl { get; }
    public Store Store { get; }
    public string DataDir => Store.DataDir;

    ServiceHost(WebApplication app, Store store, bool ownsDataDir)
    {
        (_app, Store, _ownsDataDir) = (app, store, ownsDataDir);
        BaseUrl = app.Urls.First().TrimEnd('/');
        store.AssetBase = BaseUrl + "/asset";
    }

    /// <summary>Starts the service on urls (e.g. http://127.0.0.1:0); files live under dataDir (default: a new temp folder).</summary>
    public static ServiceHost Start(string urls, string dataDir = null)
    {
        var owns = dataDir == null;
        if (owns)
        {
            dataDir = Path.Combine(Path.GetTempPath(), "zhouse-server", $"{Environment.ProcessId}-{Interlocked.Increment(ref _count)}");
            if (Directory.Exists(dataDir)) Directory.Delete(dataDir, true);
        }
        var store = new Store(dataDir);
        var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { Args = [], ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        builder.Services.Configure<ConsoleLifetimeOptions>(o => o.SuppressStatusMessages = true);
        builder.WebHost.UseUrls(urls).ConfigureKestrel(k => k.Limits.MaxRequestBodySize = 64L << 20);
        var app = builder.Build();
        Map(app, store);
        app.StartAsync().GetAwaiter().GetResult();
        return new ServiceHost(app, store, owns);
    }

    public void Stop()
    {
        _app.StopAsync().GetAwaiter().GetResult();
        _app.DisposeAsync().AsTask().GetAwaiter().GetResult();
        if (_ownsDataDir) try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }

    internal void WaitForShutdown() => _app.WaitForShutdown();

    static void Map(WebApplication app, Store store)
    {
        app.MapMethods("/api/{name}", ["GET", "POST"], async (HttpRequest r, string name) =>
            store.Api(name, r.Query, await Text(r)) is { } reply ? Results.Json(reply, Store.Json) : Results.NotFound());

        app.MapPost("/model/getuuid", () => Results.Json(new { uuid = store.NewJob() }));
        app.MapPost("/model/upload", async (HttpRequest r) =>
        {
            if (!r.HasFormContentType) return Msg("需要表单");
            var f = await r.ReadFormAsync();
            return Msg(store.UploadModel(f["uuid"], f["category"], f["size"], f["face"], await Bytes(f.Files["file"])));
        });
        app.MapPost("/model/imgupload", async (HttpRequest r) =>
        {
            if (!r.HasFormContentType) return Msg("需要表单");
            var f = await r.ReadFormAsync();
            return Msg(store.UploadImage(f["uuid"], f["category"], f.Files["file"]?.FileName, await Bytes(f.Files["file"])));
        });
        app.MapPost("/model/getstat", async (HttpRequest r) =>
            Results.Json(store.Poll(r.HasFormContentType ? (await r.ReadFormAsync())["uuid"].ToString() : "")));

        app.MapPost("/render/newtask", async (HttpRequest r) =>
        {
            try { return Msg(store.NewRenderTask(await Text(r))); }
            catch (System.Text.Json.JsonException) { return Msg("参数错误"); }
        });
        app.MapPost("/render/gettaskstatus", async (HttpRequest r) =>
        {
            string uuid;
            try { uuid = System.Text.Json.Nodes.JsonNode.Parse(await Text(r))?["uuid"]?.ToString(); }
            catch (System.Text.Json.JsonException) { uuid = null; }
            return Results.Json(new { status = store.RenderStatus(uuid) });
        });
        app.MapGet("/render/download/{file}", (string file) => Served(store, "render/" + file, "image/png"));

        app.MapGet("/asset/{**path}", (string path) => Served(store, path, null));
    }

    static readonly FileExtensionContentTypeProvider Types = new();

    static IResult Served(Store store, string relative, string type)
    {
        var full = store.FullPath(relative);
        if (full == null || !File.Exists(full)) return Results.NotFound();
        if (type == null && !Types.TryGetContentType(full, out type)) type = "application/octet-stream";
        return Results.File(full, type);
    }

    static IResult Msg(string msg) => Results.Json(new { msg });

    static async Task<string> Text(HttpRequest r)
    {
        using var reader = new StreamReader(r.Body);
        return await reader.ReadToEndAsync();
    }

    static async Task<byte[]> Bytes(IFormFile file)
    {
        if (file == null) return null;
        using var ms = new MemoryStream();
        await file.CopyToAsync(ms);
        return ms.ToArray();
    }
}
