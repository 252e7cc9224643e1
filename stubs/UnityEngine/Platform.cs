// Stand-in for the Unity engine (not Unity's code): application settings, time, screen, input, logging
// and PlayerPrefs. Platform values are settings (environment variables) with plain defaults:
//   UNITY_PERSISTENT_DATA_PATH, UNITY_TEMPORARY_CACHE_PATH  folders (default: under the temp folder)
//   UNITY_DATA_PATH         the game's Assets folder (default: Assets beside the program)
//   UNITY_PLATFORM          RuntimePlatform name (default Android)
//   UNITY_SYSTEM_LANGUAGE   SystemLanguage name (default English)
//   UNITY_SCREEN            WIDTHxHEIGHT (default 720x1280)
//   UNITY_DEVICE_ID         SystemInfo.deviceUniqueIdentifier (default stand-in-device)
//   UNITY_DEBUG_BUILD       1 for a development build (Debug.isDebugBuild; default 0)
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public enum RuntimePlatform { Android, IPhonePlayer }

	public enum SystemLanguage { Chinese, English, Japanese }

	public enum LogType { Error, Assert, Warning, Log, Exception }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		/// <summary>Every Debug message; the host (player or test) listens here.</summary>
		public static event LogCallback logMessageReceived;

		public static string persistentDataPath { get; private set; }
		public static string temporaryCachePath { get; private set; }
		public static string dataPath { get; private set; }
		public static RuntimePlatform platform { get; private set; }
		public static SystemLanguage systemLanguage { get; private set; }

		/// <summary>Set when the game asks to quit; the host ends the run.</summary>
		public static bool quitRequested { get; private set; }

		static string Setting(string name, string fallback)
		{
			string v = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(v) ? fallback : v;
		}

		internal static void Reset()
		{
			logMessageReceived = null;
			quitRequested = false;
			string temp = Path.Combine(Path.GetTempPath(), "zenletia");
			persistentDataPath = Setting("UNITY_PERSISTENT_DATA_PATH", Path.Combine(temp, "persistent"));
			temporaryCachePath = Setting("UNITY_TEMPORARY_CACHE_PATH", Path.Combine(temp, "cache"));
			Directory.CreateDirectory(persistentDataPath);
			Directory.CreateDirectory(temporaryCachePath);
			dataPath = Setting("UNITY_DATA_PATH", Path.Combine(AppContext.BaseDirectory, "Assets"));
			platform = Enum.Parse<RuntimePlatform>(Setting("UNITY_PLATFORM", "Android"));
			systemLanguage = Enum.Parse<SystemLanguage>(Setting("UNITY_SYSTEM_LANGUAGE", "English"));
			string[] screen = Setting("UNITY_SCREEN", "720x1280").Split('x');
			Screen.width = int.Parse(screen[0]);
			Screen.height = int.Parse(screen[1]);
			SystemInfo.deviceUniqueIdentifier = Setting("UNITY_DEVICE_ID", "stand-in-device");
		}

		static Application() { Reset(); }

		public static void Quit() { quitRequested = true; }

		internal static void Log(string condition, string stackTrace, LogType type)
		{
			logMessageReceived?.Invoke(condition, stackTrace, type);
		}
	}

	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		internal static float s_LevelLoadTime;

		internal static void Reset()
		{
			time = deltaTime = realtimeSinceStartup = s_LevelLoadTime = 0;
			frameCount = 0;
		}

		internal static void Advance(float dt)
		{
			deltaTime = dt;
			time += dt;
			// Unlike Unity, where realtimeSinceStartup follows the wall clock, here it grows only
			// by the steps passed to Advance, so after Reset it always equals time.
			realtimeSinceStartup += dt;
			frameCount++;
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int width { get; internal set; }
		public static int height { get; internal set; }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get; internal set; }
	}

	public enum KeyCode { None, B, BackQuote, Escape }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase { get; set; }
		public Vector2 position { get; set; }
	}

	/// <summary>Keys come from the host (Engine.PressKey); there is no mouse or touch screen.</summary>
	public static class Input
	{
		public static bool GetKeyDown(KeyCode key) { return Engine.s_KeysDown.Contains(key); }
		public static bool GetMouseButton(int button) { return false; }
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static int touchCount { get { return 0; } }
		/// <summary>
		/// Unity throws for an index that is not below touchCount, but this stub returns a default
		/// Touch (phase Began, position zero) for any index.
		/// </summary>
		public static Touch GetTouch(int index) { return new Touch(); }
	}

	public static class Debug
	{
		public static bool isDebugBuild { get { return Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD") == "1"; } }
		public static void Log(object message) { Application.Log(Str(message), "", LogType.Log); }
		public static void LogWarning(object message) { Application.Log(Str(message), "", LogType.Warning); }
		public static void LogError(object message) { Application.Log(Str(message), StackTraceUtility.ExtractStackTrace(), LogType.Error); }
		public static void LogException(Exception exception) { Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception); }
		static string Str(object message) { return message == null ? "Null" : message.ToString(); }
	}

	public static class StackTraceUtility
	{
		public static string ExtractStackTrace() { return new System.Diagnostics.StackTrace(1, true).ToString(); }
	}

	/// <summary>Kept in PlayerPrefs.json under Application.persistentDataPath; written by Save and at quit.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, JsonElement> s_Prefs;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		internal static void Reset() { s_Prefs = null; }

		static Dictionary<string, JsonElement> Prefs
		{
			get
			{
				if (s_Prefs == null)
					s_Prefs = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				return s_Prefs;
			}
		}

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { Prefs.Remove(key); }
		public static void SetString(string key, string value) { Prefs[key] = JsonSerializer.SerializeToElement(value); }
		public static void SetInt(string key, int value) { Prefs[key] = JsonSerializer.SerializeToElement(value); }
		public static string GetString(string key) { return GetString(key, ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }

		public static string GetString(string key, string defaultValue)
		{
			return Prefs.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Prefs.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
		}
	}
}
