using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Assets.QuateDor.ZHouse;
using Assets.QuateDor.ZHouse.Common;
using Assets.QuateDor.ZHouse.View;
using Assets.QuateDor.ZHouse.View.Code;
using Assets.QuateDor.ZHouse.View.Tip;
using EngineHost;
using QuateDor.ZHouse.Unity.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using ZHouse.Server;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZHouse.Tests
{
    /// <summary>
    /// Each test runs in a fresh load of the program's assemblies, as Unity reloads its scripts when play
    /// starts, so no static state of one run (views, singletons, listeners) leaks into the next.
    /// </summary>
    public static class Fresh
    {
        static readonly string[] Reloaded = { "ZHouse", "UnityEngine", "Plugins", "ZHouse.Tests" };

        sealed class Context : AssemblyLoadContext
        {
            public Context() : base("run", isCollectible: false) { }

            protected override Assembly Load(AssemblyName name)
            {
                return Array.IndexOf(Reloaded, name.Name) >= 0
                    ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll"))
                    : null;
            }
        }

        /// <summary>Called first in a test: in the test runner's context it runs the calling test again in a
        /// fresh context and returns true (the caller returns); in that fresh context it returns false.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Enter()
        {
            if (AssemblyLoadContext.GetLoadContext(typeof(Fresh).Assembly) != AssemblyLoadContext.Default)
                return false;
            var method = new StackFrame(1).GetMethod();
            Call(method.DeclaringType, method.Name);
            return true;
        }

        /// <summary>Runs a public method of the given type in a fresh context (a new start of the program).</summary>
        public static void Call(Type type, string methodName, params object[] args)
        {
            var asm = new Context().LoadFromAssemblyPath(typeof(Fresh).Assembly.Location);
            var freshType = asm.GetType(type.FullName, true);
            var method = freshType.GetMethod(methodName);
            var target = method.IsStatic ? null : Activator.CreateInstance(freshType);
            try
            {
                method.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    /// <summary>Files and folders the tests make on disk.</summary>
    public static class TestFiles
    {
        /// <summary>Creates a new empty folder under the temp folder, named prefix + a GUID; the caller deletes it.</summary>
        public static string TempDir(string prefix)
        {
            var dir = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }

    /// <summary>The program started from its start class against an in-process service stand-in.</summary>
    public sealed class App : IDisposable
    {
        public const string Phone = "13800000001";
        public const string TwoCompanyPhone = "13800000002";
        public const string Password = "123456";
        public const string UploadRight = "/zhouse/model-upload";
        public const string ProductRight = "/zhouse/model-product-setup";
        public const string PublicRight = "/zhouse/model-public-mng";

        public readonly ServiceHost Service;
        public readonly string PrefsDir;
        readonly bool _ownsPrefs;

        public App(string prefsDir = null)
        {
            Service = ServiceHost.Start("http://127.0.0.1:0");
            _ownsPrefs = prefsDir == null;
            PrefsDir = prefsDir ?? Path.Combine(Path.GetTempPath(), "zhouse-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(PrefsDir);
            Environment.SetEnvironmentVariable("ZHOUSE_DATA", PrefsDir);
            Loop.Reset();
            AppConfig.ServerConfig = new ServerConfig(Service.BaseUrl);
            new GameObject("AppStart").AddComponent<AppStart>();
            Settle();
        }

        public Store Store => Service.Store;

        public static string DataFile(string name) => Path.Combine(AppContext.BaseDirectory, "Data", name);

        public void Click(string nameOrPath)
        {
            Ui.Click(nameOrPath);
            Settle();
        }

        /// <summary>Clicks one object (for rows whose names repeat).</summary>
        public void Click(GameObject go)
        {
            var data = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(go, data, ExecuteEvents.pointerClickHandler);
            Settle();
        }

        public void Type(string nameOrPath, string text)
        {
            Ui.Type(nameOrPath, text);
            Settle();
        }

        public void Enter()
        {
            Ui.Key("enter");
            Settle();
        }

        public void Wait(float seconds)
        {
            Loop.RunFor(seconds);
            Settle();
        }

        /// <summary>Runs frames until the screen settles; an exception thrown in the program fails the test.</summary>
        public void Settle()
        {
            Loop.RunUntilSettled();
            lock (Loop.Exceptions)
            {
                if (Loop.Exceptions.Count > 0)
                    throw new Exception("the program threw", Loop.Exceptions[0]);
            }
        }

        public string Show() => Ui.Show();

        public GameObject Find(string nameOrPath) => Ui.Find(nameOrPath);

        public string TextOf(string nameOrPath) => Find(nameOrPath).GetComponent<Text>().text;

        public T View<T>() where T : ViewBase => ViewManager.Inst.GetView<T>();

        /// <summary>The list tile showing this name, or null.</summary>
        public GameObject Tile(string name)
        {
            var list = Find("BlockListView/Content/BlockList");
            return list.GetComponentsInChildren<Transform>()
                .Where(t => t.name.StartsWith("BlockItem") && t.gameObject.activeInHierarchy)
                .Select(t => t.gameObject)
                .FirstOrDefault(g => g.transform.Find("Name").GetComponent<Text>().text == name);
        }

        /// <summary>A shown entry (named by its index) of one level of a cascading menu (MenuScroll): the menu's
        /// first child is the column template "Scroll", and the columns are cloned after it, level 0 first.</summary>
        public GameObject MenuEntry(string menuPath, int level, string entry)
        {
            var menu = Find(menuPath) ?? throw new InvalidOperationException("no shown " + menuPath);
            var row = level + 1 < menu.transform.childCount ? menu.transform.GetChild(level + 1).Find("Viewport/Content/" + entry) : null;
            if (row == null || !row.gameObject.activeInHierarchy)
                throw new InvalidOperationException("no shown entry " + entry + " at level " + level + " of " + menuPath);
            return row.gameObject;
        }

        /// <summary>The shown tag chip under scrollPath + "/Scroll/Content" whose Text child shows text.</summary>
        public GameObject Chip(string scrollPath, string text)
        {
            var content = Find(scrollPath + "/Scroll/Content") ?? throw new InvalidOperationException("no shown " + scrollPath);
            return content.transform.Cast<Transform>()
                .Where(t => t.gameObject.activeSelf && t.Find("Text") != null)
                .Select(t => t.gameObject)
                .FirstOrDefault(g => g.transform.Find("Text").GetComponent<Text>().text == text)
                ?? throw new InvalidOperationException("no shown chip " + text + " under " + scrollPath);
        }

        /// <summary>The message of the box now shown (MsgBoxView), or null.</summary>
        public string MsgBox
        {
            get
            {
                var box = Find("MsgBoxView/Background/Content");
                return box == null ? null : box.GetComponent<Text>().text;
            }
        }

        /// <summary>The text of the newest tip now shown (TipView: each tip is a view of its own), or null.</summary>
        public string Tip
        {
            get
            {
                GameObject last = null;
                foreach (var root in Scene.Roots)
                {
                    foreach (var t in root.GetComponentsInChildren<Transform>())
                    {
                        if (t.name == "TipView")
                            last = t.gameObject;
                    }
                }
                return last == null ? null : last.transform.Find("DebugText/Image/Text").GetComponent<Text>().text;
            }
        }

        /// <summary>Logs in through the login screen; with a granted right the run goes on behind the check.</summary>
        public void Login(string phone = Phone, bool grant = true)
        {
            if (grant)
                Store.GrantRight(phone, UploadRight);
            Type("InputFieldNumber", phone);
            Type("InputFieldPassword", Password);
            Click("BntLogin");
        }

        /// <summary>Answers the file dialog stand-in with one line.</summary>
        public void PickFile(string button, string path)
        {
            Console.SetIn(new StringReader(path + Environment.NewLine));
            try
            {
                Click(button);
            }
            finally
            {
                Console.SetIn(new StreamReader(Console.OpenStandardInput()));
            }
        }

        public void Dispose()
        {
            Loop.Reset();
            Service.Stop();
            if (_ownsPrefs)
            {
                try { Directory.Delete(PrefsDir, true); } catch (IOException) { }
            }
        }
    }
}
