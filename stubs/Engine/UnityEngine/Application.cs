// Stand-in for the Unity engine: UnityEngine.Application — level loading (after the frame), quitting, the data
// folder, the platform the player reports, and the log callback that Debug feeds.
using System;
using System.IO;

namespace UnityEngine {
	public static class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback sLogCallback;
		internal static string sLevelToLoad;

		public static void RegisterLogCallback(LogCallback handler) { sLogCallback = handler; }
		public static void LoadLevel(string name) { sLevelToLoad = name; }
		public static void Quit() { EngineHost.QuitRequested = true; }

		public static bool isEditor { get { return EngineHost.IsEditor; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static RuntimePlatform platform { get { return EngineHost.Platform; } }
		public static string loadedLevelName { get; internal set; }
		public static int targetFrameRate { get; set; } = -1;

		// The folder named by GAME_DATA_PATH, else "userdata" in the current directory; created when missing.
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				path = string.IsNullOrEmpty(path) ? Path.Combine(Environment.CurrentDirectory, "userdata") : path;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		internal static void Reset() {
			sLogCallback = null;
			sLevelToLoad = null;
			loadedLevelName = null;
			targetFrameRate = -1;
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXDashboardPlayer = 4, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
}
