// Stand-in for the Unity engine: Time, Debug, Screen, Application, SystemInfo, Network/NetworkPlayer, LayerMask, Input, RuntimePlatform.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		static readonly Stopwatch s_clock = Stopwatch.StartNew();
		public static float deltaTime { get; private set; } = EngineHost.Loop.FrameDelta;
		public static float unscaledDeltaTime { get; private set; } = EngineHost.Loop.FrameDelta;
		public static float smoothDeltaTime => deltaTime;
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeSinceLevelLoad => time;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float fixedTime => time;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup => (float)s_clock.Elapsed.TotalSeconds;

		internal static void BeginFrame(float dt)
		{
			unscaledDeltaTime = dt; unscaledTime += dt;
			deltaTime = dt * timeScale; time += deltaTime;
		}
		internal static void EndFrame() => frameCount++;
		internal static void Reset()
		{
			time = unscaledTime = 0; frameCount = 0; timeScale = 1f;
			deltaTime = unscaledDeltaTime = EngineHost.Loop.FrameDelta;
		}
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	/// <summary>Logs go to standard error so that standard output stays the console screen.</summary>
	public static class Debug
	{
		public static bool isDebugBuild => true;
		static void Write(string prefix, object message) { lock (Console.Error) Console.Error.WriteLine(prefix + (message ?? "Null")); }
		public static void Log(object message) => Write("", message);
		public static void Log(object message, Object context) => Write("", message);
		public static void LogFormat(string format, params object[] args) => Write("", string.Format(format, args));
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogWarning(object message, Object context) => Write("Warning: ", message);
		public static void LogWarningFormat(string format, params object[] args) => Write("Warning: ", string.Format(format, args));
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogError(object message, Object context) => Write("Error: ", message);
		public static void LogErrorFormat(string format, params object[] args) => Write("Error: ", string.Format(format, args));
		public static void LogException(Exception exception)
		{
			lock (EngineHost.Loop.Exceptions) EngineHost.Loop.Exceptions.Add(exception);
			Write("Exception: ", exception);
		}
		public static void LogException(Exception exception, Object context) => LogException(exception);
		public static void Assert(bool condition) { if (!condition) Write("Assertion failed", ""); }
		public static void Assert(bool condition, object message) { if (!condition) Write("Assertion failed: ", message); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir) { }
		public static void Break() { }
	}

	public sealed class Resolution { public int width, height, refreshRate; }
	public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

	public static class Screen
	{
		public static int width { get; private set; } = 1920;
		public static int height { get; private set; } = 1080;
		public static float dpi => 96f;
		public static bool fullScreen { get; set; }
		public static FullScreenMode fullScreenMode { get; set; } = FullScreenMode.Windowed;
		public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
		public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; fullScreen = fullscreen; }
		public static int sleepTimeout { get; set; }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
		LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
	}
	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
	public enum SystemLanguage { ChineseSimplified = 40, English = 10, Unknown = 42 }

	public static class Application
	{
		static string s_persistent, s_version;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static bool isPlaying => true;
		public static bool isEditor => false;
		public static bool isMobilePlatform => false;
		public static bool isFocused => true;
		public static bool runInBackground { get; set; } = true;
		public static int targetFrameRate { get; set; } = -1;
		public static string productName => "ZHouse";
		public static string companyName => "ZHouse";
		public static string identifier => "com.zhouse.tool";
		public static string unityVersion => "2018.4.0f1";
		public static SystemLanguage systemLanguage => SystemLanguage.ChineseSimplified;
		public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The folder named by the ZHOUSE_DATA variable, else ZHouse under the user's local application data.</summary>
		public static string persistentDataPath
		{
			get
			{
				var env = Environment.GetEnvironmentVariable("ZHOUSE_DATA");
				string p = !string.IsNullOrEmpty(env) ? env : (s_persistent ?? (s_persistent = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "ZHouse")));
				Directory.CreateDirectory(p);
				return p.Replace('\\', '/').TrimEnd('/');
			}
		}
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Assets").Replace('\\', '/');
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";
		public static string temporaryCachePath { get { var p = Path.Combine(Path.GetTempPath(), "ZHouse"); Directory.CreateDirectory(p); return p.Replace('\\', '/'); } }

		/// <summary>The ZHouse assembly's version when it is loaded (3.1.2).</summary>
		public static string version
		{
			get
			{
				if (s_version != null) return s_version;
				var asm = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == "ZHouse");
				if (asm == null) return "3.1.2";
				var info = asm.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion;
				if (string.IsNullOrEmpty(info)) info = asm.GetName().Version?.ToString(3) ?? "3.1.2";
				int plus = info.IndexOf('+');
				return s_version = plus >= 0 ? info.Substring(0, plus) : info;
			}
		}

		public static void OpenURL(string url) { lock (Console.Out) Console.Out.WriteLine("[OpenURL] " + url); }
		public static void Quit() => EngineHost.Loop.QuitRequested = true;
		public static void Quit(int exitCode) => Quit();
	}

	public static class SystemInfo
	{
		static string s_id;
		/// <summary>A stable per-machine id (a hash of the machine id or name).</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_id != null) return s_id;
				string seed = Environment.MachineName;
				try { if (File.Exists("/etc/machine-id")) seed = File.ReadAllText("/etc/machine-id").Trim(); } catch { }
				using (var sha = SHA1.Create())
					s_id = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes("zhouse-device:" + seed)).Select(b => b.ToString("x2")));
				return s_id;
			}
		}
		public static string deviceModel => "PC";
		public static string deviceName => Environment.MachineName;
		public static string operatingSystem => System.Runtime.InteropServices.RuntimeInformation.OSDescription;
		public static int processorCount => Environment.ProcessorCount;
		public static int systemMemorySize => 8192;
		public static string graphicsDeviceName => "Null Device";
		public static int graphicsMemorySize => 0;
		public static int maxTextureSize => 16384;
	}

	public struct NetworkPlayer
	{
		public string ipAddress { get; internal set; }
		public int port { get; internal set; }
		public override string ToString() => ipAddress;
	}

	public static class Network
	{
		/// <summary>This machine: its first non-loopback IPv4 address, else 127.0.0.1.</summary>
		public static NetworkPlayer player
		{
			get
			{
				string ip = "127.0.0.1";
				try
				{
					foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
					{
						if (ni.OperationalStatus != OperationalStatus.Up || ni.NetworkInterfaceType == NetworkInterfaceType.Loopback) continue;
						var a = ni.GetIPProperties().UnicastAddresses.FirstOrDefault(u => u.Address.AddressFamily == AddressFamily.InterNetwork);
						if (a != null) { ip = a.Address.ToString(); break; }
					}
				}
				catch { }
				return new NetworkPlayer { ipAddress = ip, port = 0 };
			}
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		int m_Mask;
		public int value { get => m_Mask; set => m_Mask = value; }
		public static implicit operator int(LayerMask m) => m.m_Mask;
		public static implicit operator LayerMask(int v) => new LayerMask { m_Mask = v };
		public static int NameToLayer(string layerName) => Array.IndexOf(s_names, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < s_names.Length ? s_names[layer] ?? "" : "";
		public static int GetMask(params string[] layerNames)
		{
			int m = 0;
			foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; }
			return m;
		}
	}

	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	/// <summary>Reads EngineHost.InputState (no window: tests and the console screen set it).</summary>
	public static class Input
	{
		public static Vector3 mousePosition => EngineHost.InputState.MousePosition;
		public static Vector2 mouseScrollDelta => new Vector2(0, EngineHost.InputState.ScrollDelta);
		public static bool GetMouseButton(int button) => EngineHost.InputState.Button(button);
		public static bool GetMouseButtonDown(int button) => EngineHost.InputState.ButtonDown(button);
		public static bool GetMouseButtonUp(int button) => EngineHost.InputState.ButtonUp(button);
		public static bool GetKey(KeyCode key) => EngineHost.InputState.Key(key);
		public static bool GetKeyDown(KeyCode key) => EngineHost.InputState.KeyDown(key);
		public static bool GetKeyUp(KeyCode key) => EngineHost.InputState.KeyUp(key);
		public static bool GetKey(string name) => TryKey(name, out var k) && GetKey(k);
		public static bool GetKeyDown(string name) => TryKey(name, out var k) && GetKeyDown(k);
		public static bool GetKeyUp(string name) => TryKey(name, out var k) && GetKeyUp(k);
		static bool TryKey(string name, out KeyCode k)
		{
			switch ((name ?? "").ToLowerInvariant())
			{
				case "enter": case "return": k = KeyCode.Return; return true;
				case "escape": case "esc": k = KeyCode.Escape; return true;
				case "space": k = KeyCode.Space; return true;
				default: return Enum.TryParse(name, true, out k);
			}
		}
		public static bool anyKey => EngineHost.InputState.AnyKey;
		public static bool anyKeyDown => EngineHost.InputState.AnyKeyDown;
		public static string inputString => "";
		public static bool GetButton(string name) => false;
		public static bool GetButtonDown(string name) => false;
		public static bool GetButtonUp(string name) => false;

		/// <summary>"Mouse ScrollWheel" is the frame's scroll times 0.1 (0.1 a notch); "Mouse X"/"Mouse Y" the frame's mouse move in pixels times 0.1.</summary>
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Mouse ScrollWheel": return EngineHost.InputState.ScrollDelta * 0.1f;
				case "Mouse X": return EngineHost.InputState.MouseDelta.x * 0.1f;
				case "Mouse Y": return EngineHost.InputState.MouseDelta.y * 0.1f;
				default: return 0f;
			}
		}
		public static float GetAxisRaw(string axisName) => GetAxis(axisName);
		public static int touchCount => 0;
		public static bool touchSupported => false;
		public static bool multiTouchEnabled { get; set; }
		public static bool mousePresent => true;
		public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index), "no touches");
		public static Touch[] touches => new Touch[0];
	}
}
