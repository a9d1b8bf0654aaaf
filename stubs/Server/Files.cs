// Stand-in for the model conversion and render servers and the file host: conversion jobs (each
// status poll moves a job one ModelStates stage on), stored uploads, and render tasks. No model is
// converted and nothing is rendered: the stored bundle is the uploaded model file itself and the
// render result is the submitted texture.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace ZHouse.Server;

public sealed partial class Store
{
    static readonly string[] Platforms = ["windows", "android", "ios", "high"];
    // ModelStates: Start=0, Fetch=1, Dispatch=2, Export=3, Process=4, UploadCDN=5.
    static readonly string[] Steps = ["任务开始", "获取模型文件", "分配处理任务", "导出模型", "处理模型", "上传完成"];

    sealed class Job { public string category = ""; public bool uploaded; public int stage = -1; }

    readonly Dictionary<string, Job> _jobs = [];
    readonly HashSet<string> _renders = [];

    internal string NewJob()
    {
        lock (_gate)
        {
            var uuid = NewId();
            _jobs[uuid] = new Job();
            return uuid;
        }
    }

    /// <summary>Stores the model file as the bundle of every platform: upload/&lt;category&gt;/&lt;uuid&gt;/&lt;platform&gt;/zbj_&lt;uuid&gt;.zbj.</summary>
    internal string UploadModel(string uuid, string category, string size, string face, byte[] file)
    {
        lock (_gate)
        {
            if (!_jobs.TryGetValue(uuid ?? "", out var job)) return "任务不存在";
            if (SafeRelative(category) is not { } cat) return "分类无效";
            if (file == null || file.Length == 0) return "缺少模型文件";
            if (!int.TryParse(size, out var edge) || edge <= 0) return "贴图尺寸无效";
            // The face percentage is formatted in the client's culture, so "25,000" means 25; more
            // than 100 (a face count chosen above the model's own) keeps every face.
            if (!double.TryParse((face ?? "").Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var percent) || percent <= 0)
                return "面数比例无效";
            foreach (var platform in Platforms) WriteFile($"upload/{cat}/{uuid}/{platform}/zbj_{uuid}.zbj", file);
            (job.category, job.uploaded, job.stage) = (cat, true, -1);
            return "ok";
        }
    }

    /// <summary>ProgressResponse {code, msg, stat, progress}: code 1 while known, 0 for an unknown job.</summary>
    internal object Poll(string uuid)
    {
        lock (_gate)
        {
            if (!_jobs.TryGetValue(uuid ?? "", out var job)) return new { code = 0, msg = "任务不存在", stat = 0, progress = 0 };
            if (!job.uploaded) return new { code = 1, msg = "等待上传模型", stat = 0, progress = 0 };
            if (job.stage < Steps.Length - 1) job.stage++;
            return new { code = 1, msg = Steps[job.stage], stat = job.stage, progress = job.stage * 100 / (Steps.Length - 1) };
        }
    }

    /// <summary>Stores an image of a job at upload/&lt;category&gt;/&lt;uuid&gt;/&lt;file name&gt;.</summary>
    internal string UploadImage(string uuid, string category, string fileName, byte[] file)
    {
        lock (_gate)
        {
            if (!_jobs.ContainsKey(uuid ?? "")) return "任务不存在";
            if (SafeRelative(category) is not { } cat) return "分类无效";
            if (file == null || file.Length == 0 || SafeRelative(fileName) is not { } name || name.Contains('/')) return "缺少图片文件";
            WriteFile($"upload/{cat}/{uuid}/{name}", file);
            return "ok";
        }
    }

    /// <summary>NewTaskRequest {uuid, task} where task is the JSON text of {code: material ball, texture: base64 image}.</summary>
    internal string NewRenderTask(string body)
    {
        var request = JsonNode.Parse(body) as JsonObject;
        var uuid = request?["uuid"]?.ToString() ?? "";
        if (uuid.Length == 0 || !uuid.All(char.IsAsciiLetterOrDigit)) return "任务编号无效";
        var task = JsonNode.Parse(request["task"]?.ToString() ?? "") as JsonObject;
        var code = task?["code"]?.ToString() ?? "";
        byte[] image;
        try { image = Convert.FromBase64String(task?["texture"]?.ToString() ?? ""); }
        catch (FormatException) { return "贴图数据无效"; }
        bool jpeg = image.Length > 3 && image[0] == 0xFF && image[1] == 0xD8, png = image.Length > 8 && image[0] == 0x89 && image[1] == (byte)'P';
        if (!jpeg && !png) return "贴图数据无效";
        lock (_gate)
        {
            if (!_materials.Any(m => m.materialBallCode == code)) return "材质球不存在";
            // No renderer is rebuilt and the shared framework has no image encoder: the result is the
            // submitted image as it came (served as image/png; the client decodes by content).
            WriteFile($"render/{uuid}_render.png", image);
            _renders.Add(uuid);
            return "ok";
        }
    }

    /// <summary>1 once the task is stored, 0 when unknown.</summary>
    internal int RenderStatus(string uuid)
    {
        lock (_gate) return _renders.Contains(uuid ?? "") ? 1 : 0;
    }
}
