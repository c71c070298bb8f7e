// Stand-in for Unity's engine/player: application settings, frame clock, log, screen, input,
// resources and scene loading entry points.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;

		/// <summary>
		/// Starts at 30 here, whereas Unity starts it at -1.
		/// </summary>
		public static int targetFrameRate { get; set; } = 30;
		public static string bundleIdentifier { get; set; } = "com.example.volleyball";
		public static RuntimePlatform platform =>
			Environment.GetEnvironmentVariable("GAME_PLATFORM") == "IPhonePlayer" ? RuntimePlatform.IPhonePlayer : RuntimePlatform.Android;
		public static bool isEditor => false;
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "volleyball-game");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		// The scene is swapped at the end of the current frame.
		public static void LoadLevel(string name) => Engine.RequestScene(name);
		public static AsyncOperation LoadLevelAsync(string name) => Engine.RequestScene(name);
		public static AsyncOperation LoadLevelAdditiveAsync(string name) => Engine.RequestScene(name, true);
		/// <summary>
		/// Only prints the URL, whereas Unity hands it to the system to open.
		/// </summary>
		public static void OpenURL(string url) => Console.WriteLine("[OpenURL] " + url);
		public static void Quit() { Console.WriteLine("[Application.Quit]"); Engine.quitRequested = true; }

		static bool inLog;
		internal static void Report(string condition, string stackTrace, LogType type)
		{
			if (inLog || logMessageReceived == null) return;
			inLog = true;
			try { logMessageReceived(condition, stackTrace, type); }
			catch (Exception e) { Console.WriteLine(e.GetType().Name + " in log handler: " + e.Message + "\n" + e.StackTrace); }
			finally { inLog = false; }
		}
	}

	// The frame clock: each frame advances by 1/targetFrameRate, never by the wall clock.
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		/// <summary>
		/// Follows the frame clock here, while Unity's realtimeSinceStartup reads the real clock
		/// and moves even within a frame.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount => Engine.frameCount;
		internal static void Advance(float dt)
		{
			unscaledDeltaTime = dt;
			deltaTime = dt * timeScale;
			time += deltaTime;
			unscaledTime += dt;
		}
	}

	public static class Debug
	{
		public static bool isDebugBuild => false;
		public static void Log(object message) => Write(message?.ToString() ?? "Null", LogType.Log);
		public static void Log(object message, Object context) => Log(message);
		public static void LogWarning(object message) => Write("Warning: " + (message?.ToString() ?? "Null"), LogType.Warning);
		public static void LogWarning(object message, Object context) => LogWarning(message);
		public static void LogError(object message) => Write("Error: " + (message?.ToString() ?? "Null"), LogType.Error);
		public static void LogError(object message, Object context) => LogError(message);
		public static void LogException(Exception e)
		{
			string condition = e.GetType().Name + ": " + e.Message;
			// The player's own frames (reflection calls, the loop) are left out, as Unity shows only the script's.
			string stack = string.Join("\n", (e.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" UnityEngine.Engine.")));
			Console.WriteLine(condition + "\n" + stack);
			Application.Report(condition, stack, LogType.Exception);
		}
		static void Write(string text, LogType type)
		{
			Console.WriteLine(text);
			// The condition handed to logMessageReceived keeps the "Warning: " or "Error: " prefix
			// and the stack trace is empty, whereas Unity passes the bare message with its stack
			// trace.
			Application.Report(text, "", type);
		}
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// A portrait phone screen.
	public static class Screen
	{
		public static int width => 640;
		public static int height => 1136;
		public static Resolution currentResolution => new Resolution { width = width, height = height };
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
		/// <summary>
		/// Always zero here; Unity returns the device's measured acceleration.
		/// </summary>
		public Vector3 userAcceleration => Vector3.zero;
	}

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319,
		Mouse0 = 323, Mouse1, Mouse2,
	}

	// Keys come from the text player (`key <KeyCode>`): down for one frame, up the next. There is no
	// touch screen; taps go to objects directly, a touch anywhere is the mouse button `key Mouse0`.
	public static class Input
	{
		static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Gyroscope gyroscope = new Gyroscope();
		internal static void Press(KeyCode key) => queued.Add(key);
		internal static void BeginFrame() { down.Clear(); down.UnionWith(queued); queued.Clear(); }
		internal static void EndFrame() { up.Clear(); up.UnionWith(down); }
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKey(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => !down.Contains(key) && up.Contains(key);
		public static bool anyKey => down.Count > 0;
		public static bool anyKeyDown => down.Count > 0;
		// A touch on the screen (at mousePosition) is `key Mouse0`.
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
		public static Vector3 mousePosition { get; internal set; }	// where the last `touch` was
		public static int touchCount => 0;
		public static Touch[] touches => new Touch[0];
		public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index), "no touch " + index);
		public static Gyroscope gyro => gyroscope;
	}

	public static class Resources
	{
		public static Object Load(string path) => Engine.Load(path, typeof(Object));
		public static Object Load(string path, Type systemTypeInstance) => Engine.Load(path, systemTypeInstance);
		public static T Load<T>(string path) where T : Object => (T)Engine.Load(path, typeof(T));
		/// <summary>
		/// Nothing is unloaded and the operation comes back already done, while Unity frees
		/// unreferenced assets.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { done = true };
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.RequestScene(sceneName);
	}
}
