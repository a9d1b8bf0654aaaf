using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using EngineHost;
using Xunit;

namespace ZHouse.Tests
{
    public class ToolUpdateTests
    {
        static readonly byte[] Installer = Encoding.ASCII.GetBytes("#!/bin/sh\ntouch \"$0.started\"\n");

        // The program saves the installer under the user's application data folder; the test points that folder
        // (XDG_CONFIG_HOME on this machine) at a folder of its own, so no other run of the program deletes the file.
        static string ToolPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ModelTool", "ModelTool.exe");

        [Fact]
        public void ANewerVersionDownloadsChecksTheMd5ThenStartsTheInstallerAndQuits()
        {
            if (Fresh.Enter()) return;
            var config = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
            var dir = TestFiles.TempDir("zhouse-config-");
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            try
            {
                Assert.StartsWith(dir, ToolPath);
                Fresh.Call(typeof(ToolUpdateTests), nameof(UpdateOnce), false);
                // The host's part: a Windows installer runs as it is; here the saved path must be executable
                // (the program writing it again keeps the mode).
                if (!OperatingSystem.IsWindows())
                    File.SetUnixFileMode(ToolPath, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
                Fresh.Call(typeof(ToolUpdateTests), nameof(UpdateOnce), true);
                for (int i = 0; i < 50 && !File.Exists(ToolPath + ".started"); i++)
                    Thread.Sleep(100);
                Assert.True(File.Exists(ToolPath + ".started"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
                try { Directory.Delete(dir, true); } catch (IOException) { }
            }
        }

        /// <summary>One start of the program with a newer tool on the service, whose file is intact or broken.</summary>
        public static void UpdateOnce(bool intact)
        {
            using (var app = new App())
            {
                var served = Path.Combine(app.Service.DataDir, "tools", "ModelTool.exe");
                Directory.CreateDirectory(Path.GetDirectoryName(served));
                File.WriteAllBytes(served, intact ? Installer : Encoding.ASCII.GetBytes("#!/bin/sh\n"));
                var md5 = Convert.ToHexStringLower(MD5.HashData(Installer));
                app.Store.SetToolVersion("3.1.10", app.Service.BaseUrl + "/asset/tools/ModelTool.exe", md5);

                app.Login();
                Assert.Equal("已经为您准备好新的版本，请更新后再使用^_^", app.MsgBox);
                app.Click("BtnOk");
                if (intact)
                {
                    Assert.True(Loop.QuitRequested);
                    return;
                }
                Assert.EndsWith("%", app.TextOf("DownloadView/Content/Progress/Image/Text"));
                Assert.Equal("下载文件的MD5错误", app.MsgBox);
                Assert.True(File.Exists(ToolPath));
                Assert.False(Loop.QuitRequested);
            }
        }
    }
}
