// Stand-in for the Unity engine: UnityEngine.Screen and Resolution — a window with a few fixed resolutions.
namespace UnityEngine {
	public static class Screen {
		public static int width { get; private set; }
		public static int height { get; private set; }
		public static bool fullScreen { get; set; }

		// Smallest first, as Unity lists them.
		public static Resolution[] resolutions {
			get {
				return new Resolution[] {
					new Resolution { width = 640, height = 480 }, new Resolution { width = 800, height = 600 },
					new Resolution { width = 1024, height = 768 }, new Resolution { width = 1280, height = 960 },
					new Resolution { width = 1920, height = 1080 }
				};
			}
		}

		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		internal static void Reset() { SetResolution(1024, 768, false); }

		static Screen() { Reset(); }
	}

	public struct Resolution {
		public int width { get; set; }
		public int height { get; set; }
	}
}
