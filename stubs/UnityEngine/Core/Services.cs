// Stand-in for the Unity engine: Time, Debug, Screen, Application, SystemInfo, Network/NetworkPlayer, LayerMask, Input, RuntimePlatform.
using System;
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
		public static float deltaTime { get; private set; } = EngineHost.Loop.FrameDelta;
		public static float time { get; private set; }
		public static int frameCount { get; private set; }

		internal static void BeginFrame(float dt)
		{
			deltaTime = dt; time += deltaTime;
		}
		internal static void EndFrame() => frameCount++;
		internal static void Reset()
		{
			time = 0; frameCount = 0;
			deltaTime = EngineHost.Loop.FrameDelta;
		}
	}

	/// <summary>Logs go to standard error so that standard output stays the console screen.</summary>
	public static class Debug
	{
		static void Write(string prefix, object message) { lock (Console.Error) Console.Error.WriteLine(prefix + (message ?? "Null")); }
		public static void Log(object message) => Write("", message);
		public static void LogWarning(object message) => Write("Warning: ", message);
		public static void LogError(object message) => Write("Error: ", message);
		public static void LogException(Exception exception)
		{
			// Unity only logs the exception, but this stub also stores it in
			// EngineHost.Loop.Exceptions.
			lock (EngineHost.Loop.Exceptions) EngineHost.Loop.Exceptions.Add(exception);
			Write("Exception: ", exception);
		}
	}


	public static class Screen
	{
		/// <summary>
		/// In this stub the size is fixed at 1920 by 1080, whereas Unity reports the real window or
		/// screen size.
		/// </summary>
		public static int width { get; } = 1920;
		public static int height { get; } = 1080;
	}

	public enum RuntimePlatform
	{
		WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
	}

	public static class Application
	{
		static string s_persistent, s_version;
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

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

		/// <summary>
		/// In this stub the URL is only printed to standard output, whereas Unity opens it with the
		/// system's handler.
		/// </summary>
		public static void OpenURL(string url) { lock (Console.Out) Console.Out.WriteLine("[OpenURL] " + url); }
		public static void Quit() => EngineHost.Loop.QuitRequested = true;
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
	}

	public struct NetworkPlayer
	{
		public string ipAddress { get; internal set; }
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
				return new NetworkPlayer { ipAddress = ip };
			}
		}
	}

	public struct LayerMask
	{
		static readonly string[] s_names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		/// <summary>
		/// Only Unity's built-in layer names are known here, so a user-defined layer gives -1 in
		/// this stub, unlike Unity, which looks it up in the project's layer settings.
		/// </summary>
		public static int NameToLayer(string layerName) => Array.IndexOf(s_names, layerName);
	}

	/// <summary>Reads EngineHost.InputState (no window: tests and the console screen set it).</summary>
	public static class Input
	{
		public static Vector3 mousePosition => EngineHost.InputState.MousePosition;
		public static Vector2 mouseScrollDelta => new Vector2(0, EngineHost.InputState.ScrollDelta);
		public static bool GetMouseButton(int button) => EngineHost.InputState.Button(button);
		public static bool GetMouseButtonDown(int button) => EngineHost.InputState.ButtonDown(button);
		public static bool GetMouseButtonUp(int button) => EngineHost.InputState.ButtonUp(button);
		public static bool GetKeyDown(KeyCode key) => EngineHost.InputState.KeyDown(key);

		/// <summary>"Mouse ScrollWheel" is the frame's scroll times 0.1 (0.1 a notch); "Mouse X"/"Mouse Y" the frame's mouse move in pixels times 0.1.</summary>
		public static float GetAxis(string axisName)
		{
			switch (axisName)
			{
				case "Mouse ScrollWheel": return EngineHost.InputState.ScrollDelta * 0.1f;
				case "Mouse X": return EngineHost.InputState.MouseDelta.x * 0.1f;
				case "Mouse Y": return EngineHost.InputState.MouseDelta.y * 0.1f;
				// An unknown axis gives 0 in this stub, unlike Unity, which throws an
				// ArgumentException for an axis that is not set up.
				default: return 0f;
			}
		}
	}
}
