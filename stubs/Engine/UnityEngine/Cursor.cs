// Stand-in for the Unity engine: UnityEngine.Cursor — keeps the cursor image it is given (nothing is drawn).
namespace UnityEngine {
	public static class Cursor {
		internal static Texture2D sTexture;

		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode) { sTexture = texture; }
	}

	public enum CursorMode { Auto = 0, ForceSoftware = 1 }
}
