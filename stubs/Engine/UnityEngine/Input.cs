// Stand-in for the Unity engine: UnityEngine.Input, the keyboard and mouse as the player feeds them through
// EngineHost; a press or release shows in GetKeyDown/GetMouseButtonDown/Up during the one frame after it.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class Input {
		// Held, pressed and released keys (KeyCode) and mouse buttons (int).
		static readonly HashSet<object> sHeld = new HashSet<object>(), sDown = new HashSet<object>(), sUp = new HashSet<object>();

		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKey(KeyCode key) { return sHeld.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return sDown.Contains(key); }
		public static bool GetKeyDown(string name) { return sDown.Contains(KeyFromName(name)); }
		public static bool GetMouseButton(int button) { return sHeld.Contains(button); }
		public static bool GetMouseButtonDown(int button) { return sDown.Contains(button); }
		public static bool GetMouseButtonUp(int button) { return sUp.Contains(button); }

		// Unity's key names: a single character ("a", "1", ".") or a KeyCode name in words ("left shift").
		static KeyCode KeyFromName(string name) {
			return name.Length == 1 ? (KeyCode)char.ToLowerInvariant(name[0]) : (KeyCode)Enum.Parse(typeof(KeyCode), name.Replace(" ", ""), true);
		}

		internal static void Set(object key, bool down) {
			if (down ? sHeld.Add(key) : sHeld.Remove(key)) {
				(down ? sDown : sUp).Add(key);
			}
		}

		internal static void EndFrame() {
			sDown.Clear();
			sUp.Clear();
		}

		internal static void Reset() {
			EndFrame();
			sHeld.Clear();
			mousePosition = Vector3.zero;
		}
	}
}
