// The engine's plain stand-in (UnityEngine): Application (settings, level loading, log callbacks), Screen, Time, Debug, SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
	public delegate void LogCallback(string condition, string stackTrace, LogType type);

	public static class Application
	{
		static RuntimePlatform? m_platform;
		static string m_persistent, m_cache;
		static LogCallback logCallback;
		[ThreadStatic] static bool inCallback;

		// UNITY_PLATFORM (a RuntimePlatform name), else Android.
		public static RuntimePlatform platform
		{
			get
			{
				if (m_platform == null)
				{
					string env = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
					m_platform = string.IsNullOrEmpty(env) ? RuntimePlatform.Android : (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), env, true);
				}
				return m_platform.Value;
			}
			set { m_platform = value; }
		}

		// UNITY_PERSISTENT_DATA_PATH, else <temp>/Game/persistent; made when first asked for.
		public static string persistentDataPath
		{
			get { return Folder(ref m_persistent, "UNITY_PERSISTENT_DATA_PATH", "persistent"); }
			set { m_persistent = value; }
		}

		// UNITY_TEMPORARY_CACHE_PATH, else <temp>/Game/cache; made when first asked for.
		public static string temporaryCachePath
		{
			get { return Folder(ref m_cache, "UNITY_TEMPORARY_CACHE_PATH", "cache"); }
			set { m_cache = value; }
		}

		static string Folder(ref string path, string env, string name)
		{
			if (path == null) path = Environment.GetEnvironmentVariable(env);
			if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.Combine(Path.GetTempPath(), "Game"), name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static SystemLanguage systemLanguage = SystemLanguage.English;
		public static bool isEditor { get { return platform == RuntimePlatform.WindowsEditor || platform == RuntimePlatform.OSXEditor; } }
		public static int targetFrameRate = -1;
		public static bool runInBackground;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;
		public static int loadedLevel;

		// The start registers what each level holds (its root objects); LoadLevel calls it.
		public static void RegisterLevel(int level, Action builder) { PlayerLoop.levels[level] = builder; }

		// Destroys every object not kept by DontDestroyOnLoad, then builds the level (at the end of the frame, as Unity).
		public static void LoadLevel(int index) { PlayerLoop.LoadLevel(index, false); }
		public static void LoadLevelAdditive(int index) { PlayerLoop.LoadLevel(index, true); }
		public static AsyncOperation LoadLevelAdditiveAsync(int index) { return PlayerLoop.LoadLevel(index, true); }

		// The last address opened (a test sees what the game sent the player to).
		public static string openedURL;
		public static void OpenURL(string url) { openedURL = url; Console.WriteLine("OpenURL: " + url); }

		public static void Quit()
		{
			PlayerLoop.Broadcast("OnApplicationQuit", null);
			PlayerLoop.quit = true;
		}

		public static void RegisterLogCallbackThreaded(LogCallback handler) { logCallback = handler; }

		internal static void Log(string message, string stackTrace, LogType type)
		{
			// A log made by the callback itself is not handed back to it.
			LogCallback cb = logCallback;
			if (cb == null || inCallback) return;
			inCallback = true;
			try { cb(message, stackTrace, type); }
			catch (Exception e) { Console.Error.WriteLine("Exception in the log callback: " + e); }
			finally { inCallback = false; }
		}
	}

	public static class Screen
	{
		// The UI's reference size.
		public static int width = 640, height = 960;
		public static bool autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}

	public static class Time
	{
		static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
		// Real seconds since start, but never behind the game time that the frames advanced.
		public static float realtimeSinceStartup { get { return Math.Max((float)clock.Elapsed.TotalSeconds, time); } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(Str(message)); Application.Log(Str(message), "", LogType.Log); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); Application.Log(Str(message), "", LogType.Warning); }
		public static void LogWarning(object message, Object context) { LogWarning(message); }
		public static void LogError(object message)
		{
			Console.Error.WriteLine("Error: " + message);
			Application.Log(Str(message), Environment.StackTrace, LogType.Error);
		}
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception)
		{
			Console.Error.WriteLine(exception);
			Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}
		public static void LogException(Exception exception, Object context) { LogException(exception); }
		static string Str(object o) { return o == null ? "Null" : o.ToString(); }
	}

	public enum iPhoneNetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaWiFiNetwork }

	// Unity 3's device settings, still called by the game.
	public static class iPhoneSettings
	{
		public static string uniqueIdentifier { get { return SystemInfo.deviceUniqueIdentifier; } }
		public static iPhoneNetworkReachability internetReachability = iPhoneNetworkReachability.ReachableViaWiFiNetwork;
	}

	public static class SystemInfo
	{
		// UNITY_DEVICE_ID, else one made from the machine's name.
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("UNITY_DEVICE_ID");
				if (!string.IsNullOrEmpty(id)) return id;
				byte[] h = System.Security.Cryptography.MD5.Create().ComputeHash(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName));
				return BitConverter.ToString(h).Replace("-", "").ToLowerInvariant();
			}
		}
	}
}
