// Stand-in for the Unity engine: UnityEngine.Cursor — nothing is drawn, so the cursor image is not kept.
namespace UnityEngine {
	public static class Cursor {
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { }
	}

	public enum CursorMode { Auto = 0, ForceSoftware = 1 }
}
