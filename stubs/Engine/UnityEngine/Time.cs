// Stand-in for the Unity engine: UnityEngine.Time — each frame of the player lasts EngineHost.FrameStep.
namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get { return EngineHost.FrameStep; } }
		public static float time { get; internal set; }
	}
}
