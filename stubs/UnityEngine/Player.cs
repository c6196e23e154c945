// Stand-in for the Unity engine, written for this project: time, screen, device, application,
// coroutine yields, the debug GUI and the Android bridge (no Java here: no class answers).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float time;
		public static float deltaTime = Engine.FRAME_TIME;
		public static int frameCount;
		public static float timeScale = 1f;
		public static float realtimeSinceStartup { get { return time; } }
		public static float timeSinceLevelLoad { get { return time; } }
	}

	public static class Screen
	{
		public static int width = 480;
		public static int height = 800;
		public static int sleepTimeout = -2;
	}

	public static class SystemInfo
	{
		public static string deviceModel = "host";
		public static string operatingSystem = Environment.OSVersion.ToString();
		public static string deviceUniqueIdentifier = Environment.MachineName;
	}

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

	public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stack_trace, LogType type);

		static LogCallback log_callback;
		static string persistent_path;

		/// <summary>The player's writable folder: set by the host (or PERSISTENT_DATA_PATH), created on use.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (persistent_path == null)
					persistent_path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Path.Combine(Environment.CurrentDirectory, "persistent");
				Directory.CreateDirectory(persistent_path);
				return persistent_path;
			}
			set { persistent_path = value; }
		}
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int targetFrameRate = 30;
		public static bool isEditor = false;

		/// <summary>No browser here: the address is printed.</summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
		public static void Quit() { Console.WriteLine("Application.Quit"); }
		public static void RegisterLogCallback(LogCallback cb) { log_callback = cb; }

		internal static void Log(string condition, string stack, LogType type)
		{
			Console.Error.WriteLine(type + ": " + condition + Environment.NewLine + stack);
			if (log_callback != null) log_callback(condition, stack, type);
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public enum KeyCode { Escape = 27 }

	/// <summary>The keys the host presses: a key pressed reads as down during the next frame.</summary>
	public static class Input
	{
		static Dictionary<KeyCode, int> down_frame = new Dictionary<KeyCode, int>();

		public static void PressKey(KeyCode key) { down_frame[key] = Time.frameCount + 1; }
		public static bool GetKeyDown(KeyCode key) { int frame; return down_frame.TryGetValue(key, out frame) && frame == Time.frameCount; }
	}

	/// <summary>No device here: vibrating does nothing.</summary>
	public static class Handheld
	{
		public static void Vibrate() { }
	}

	public static class TouchScreenKeyboard
	{
		public static bool visible { get { return false; } }
	}

	public sealed class GUILayoutOption { }

	public class GUIStyleState { public Color textColor; public Texture2D background; }

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
	}

	/// <summary>
	/// The debug GUI, drawn by OnGUI once a frame: the text areas and buttons of the last pass are kept
	/// for the host to print, and a button the host presses by its text reads as pressed in the next
	/// frame's first pass.
	/// </summary>
	public static class GUILayout
	{
		public static List<string> text_areas = new List<string>();
		public static List<string> buttons = new List<string>();
		public static string pressed;

		internal static void NewPass() { text_areas.Clear(); buttons.Clear(); }
		public static GUILayoutOption Height(float h) { return new GUILayoutOption(); }
		public static GUILayoutOption Width(float w) { return new GUILayoutOption(); }
		public static bool Button(string text, params GUILayoutOption[] options)
		{
			buttons.Add(text);
			return text == pressed;
		}
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return Button(text, options); }
		public static string TextArea(string text, params GUILayoutOption[] options) { text_areas.Add(text); return text; }
		public static string TextArea(string text, GUIStyle style, params GUILayoutOption[] options) { return TextArea(text, options); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 pos, params GUILayoutOption[] options) { return pos; }
		public static void EndScrollView() { }
	}

	/// <summary>
	/// No Java runtime here: there is no class behind these objects, so a call does nothing and a value
	/// read is the type's default (an object read is another such inert object).
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		public AndroidJavaObject(string class_name, params object[] args) { }
		internal AndroidJavaObject() { }
		internal static T Nothing<T>()
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
		}
		public void Call(string method, params object[] args) { }
		public T Call<T>(string method, params object[] args) { return Nothing<T>(); }
		public T Get<T>(string field) { return Nothing<T>(); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string class_name) { }
		public void CallStatic(string method, params object[] args) { }
		public T CallStatic<T>(string method, params object[] args) { return Nothing<T>(); }
		public T GetStatic<T>(string field) { return Nothing<T>(); }
		public void SetStatic<T>(string field, T value) { }
	}
}
