// Stand-in for the Unity engine: UnityEngine.Debug — log lines go to standard error and to the callback registered
// with Application.RegisterLogCallback.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }

		internal static void Write(LogType type, object message) {
			string text = message == null ? "Null" : message.ToString();
			Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
			Application.sLogCallback?.Invoke(text, string.Empty, type);
		}
	}
}
