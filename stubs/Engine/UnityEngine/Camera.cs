// Stand-in for the Unity engine: UnityEngine.Camera — an orthographic camera with one world unit per screen pixel and
// the screen's bottom-left corner at the camera's position (nothing is rendered).
namespace UnityEngine {
	public sealed class Camera : Behaviour {
		public Vector3 ScreenToWorldPoint(Vector3 position) { return transform.position + position; }
	}
}
