// Stand-in for the model library service: the process start,
// `dotnet run --project stubs/Server -- --urls http://localhost:5080 [--data FOLDER]`.
using System;

namespace ZHouse.Server;

static class Program
{
    static void Main(string[] args)
    {
        string urls = "http://localhost:5080", data = null;
        for (var i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--urls") urls = args[++i];
            else if (args[i] == "--data") data = args[++i];
        }
        var host = ServiceHost.Start(urls, data);
        Console.WriteLine($"Service stand-in listening on {host.BaseUrl}, files in {host.DataDir} (Ctrl+C stops it)");
        host.WaitForShutdown();
        host.Stop();
    }
}
