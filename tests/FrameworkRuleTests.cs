using System;
using System.Collections.Generic;
using System.IO;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.FileManage;
using EngineHost;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;
using Xunit;

namespace ZHouse.Tests
{
    public class FrameworkRuleTests
    {
        [Fact]
        public void VersionsCompareAsNumbersAgainstTheProgramsVersion()
        {
            if (Fresh.Enter()) return;
            Assert.Equal("3.1.2", Application.version);
            // The parts compare as numbers: 3.1.10 is newer than 3.1.2 because 10 > 2 in the third
            // part, whereas compared as text "10" would sort before "2".
            Assert.True(AppUtility.IsNewVersion("3.1.10"));
            Assert.True(AppUtility.IsNewVersion("4.0"));
            Assert.False(AppUtility.IsNewVersion("3.1.2"));
            Assert.False(AppUtility.IsNewVersion("3.1.1"));
            // The second part decides before the third: 0 < 1, so 3.0.20 is older despite its
            // larger third part.
            Assert.False(AppUtility.IsNewVersion("3.0.20"));
        }

        [Fact]
        public void MatchSizeFitsTheSquareKeepingTheAspect()
        {
            if (Fresh.Enter()) return;
            // 2048x1024 has a 2:1 aspect, so the longer side becomes 512 and the other 512 * 1024
            // / 2048 = 256.
            Assert.Equal(new Vector2(512, 256), AppUtility.GetMatchSize(2048, 1024, 512));
            // Here the height is the longer side, so it takes 512 and the width becomes 512 * 1000
            // / 2000 = 256.
            Assert.Equal(new Vector2(256, 512), AppUtility.GetMatchSize(1000, 2000, 512));
            // A smaller size is scaled up to the limit too (the callers scale only what is over it).
            Assert.Equal(new Vector2(512, 256), AppUtility.GetMatchSize(200, 100, 512));
        }

        [Fact]
        public void ScalePointResizesInPlaceKeepingEachQuadrant()
        {
            if (Fresh.Enter()) return;
            var colours = new[] { Color.red, Color.green, Color.blue, Color.white };
            var tex = new Texture2D(2, 2);
            tex.SetPixels(colours);
            tex.Apply();
            // ScalePoint changes tex itself rather than returning a new texture, so the new size
            // is read back from the same object.
            TextureUtility.ThreadData.ScalePoint(tex, 4, 4);
            Assert.Equal(4, tex.width);
            Assert.Equal(4, tex.height);
            // Each source pixel becomes a 2x2 block: target (x, y) reads source (x / 2, y / 2), so
            // (3, 1) expects colours[0 * 2 + 1], green.
            for (int y = 0; y < 4; y++)
                for (int x = 0; x < 4; x++)
                    Assert.Equal(colours[(y / 2) * 2 + x / 2], tex.GetPixel(x, y));
        }

        [Fact]
        public void LocalSavesOfOneKindInOneSecondKeepAFileEach()
        {
            if (Fresh.Enter()) return;
            // Two saves of the same kind back to back fall within one second; the paths must
            // differ and the second must not overwrite the first file.
            var first = FileUtility.SaveLocalFile(FileEnum.Thumbnail, new byte[] { 1 });
            var second = FileUtility.SaveLocalFile(FileEnum.Thumbnail, new byte[] { 2 });
            try
            {
                Assert.NotEqual(first, second);
                Assert.Equal(new byte[] { 1 }, File.ReadAllBytes(first));
            }
            finally
            {
                // The finally block removes both files even when an assertion fails.
                File.Delete(first);
                File.Delete(second);
            }
        }

        [Fact]
        public void TimersCallbacksMayRemoveThemselvesAndOthersWhileRunning()
        {
            if (Fresh.Enter()) return;
            Loop.Reset();
            int a = 0, b = 0;
            Action<object> second = _ => b++;
            Action<object> first = null;
            // first removes itself and second during its own call; after two frames a == 1 shows
            // it ran once and b == 0 shows second, though added, never got its turn.
            first = _ =>
            {
                a++;
                Timers.Inst.Remove(first);
                Timers.Inst.Remove(second);
            };
            Timers.Inst.AddUpdate(first);
            Timers.Inst.AddUpdate(second);
            // Removing a callback that was never added is expected to be harmless.
            Timers.Inst.Remove(_ => { });
            Loop.RunFrame();
            Loop.RunFrame();
            Assert.Equal(1, a);
            Assert.Equal(0, b);
            // Callback exceptions collect in Loop.Exceptions, which App.Settle also reads, so an
            // empty list shows that removal during a frame threw nothing.
            Assert.Empty(Loop.Exceptions);
        }

        [Fact]
        public void ResponsesParseThroughJsonUtility()
        {
            if (Fresh.Enter()) return;
            // The envelope carries success, code, message and data; here data is a list of
            // LimitInfo with isExpired read as an int.
            var list = JsonUtility.FromJson<Response<List<LimitInfo>>>(
                "{\"success\":true,\"code\":200,\"message\":\"ok\",\"data\":[{\"operationUri\":\"/a\",\"isExpired\":0},{\"operationUri\":\"/b\",\"isExpired\":1}]}");
            Assert.Equal(200, list.code);
            Assert.Equal(new[] { "/a", "/b" }, list.data.ConvertAll(x => x.operationUri));
            Assert.Equal(1, list.data[1].isExpired);

            // Login reads its object answer as Response<string>: only success and message are used.
            var login = JsonUtility.FromJson<Response<string>>(
                "{\"success\":true,\"code\":200,\"message\":\"成功\",\"data\":{\"userEntResponseList\":[]}}");
            Assert.True(login.success);
            Assert.Equal("成功", login.message);
            // data holds an object where a string is declared, and JsonUtility leaves it null
            // instead of failing the whole parse.
            Assert.Null(login.data);
        }
    }
}
