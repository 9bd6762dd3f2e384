// Stand-in for the Unity engine: UnityEngine.Behaviour, a component that can be enabled and disabled.
namespace UnityEngine {
	public class Behaviour : Component {
		bool mEnabled = true;

		public bool enabled {
			get { return mEnabled; }
			set {
				if (mEnabled != value) {
					mEnabled = value;
					(this as MonoBehaviour)?.Refresh();
				}
			}
		}
	}
}
