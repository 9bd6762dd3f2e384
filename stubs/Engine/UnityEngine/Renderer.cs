// Stand-in for the Unity engine: UnityEngine.Renderer — no drawing; keeps its materials and gives bounds from the
// size of what it shows (a unit square unless the sprite stand-in sets meshSize) times the world scale.
namespace UnityEngine {
	public class Renderer : Component {
		internal Vector3 meshSize = new Vector3(1f, 1f, 0f);
		Material[] mMaterials = new Material[0];

		public Bounds bounds {
			get {
				Vector3 size = Vector3.Scale(meshSize, transform.lossyScale);
				return new Bounds(transform.position, new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z)));
			}
		}

		public Material material {
			get { return mMaterials.Length > 0 ? mMaterials[0] : null; }
			set {
				if (mMaterials.Length == 0) {
					mMaterials = new Material[1];
				}
				mMaterials[0] = value;
			}
		}

		public Material[] materials {
			get { return (Material[])mMaterials.Clone(); }
			set { mMaterials = (Material[])value.Clone(); }
		}
	}
}
