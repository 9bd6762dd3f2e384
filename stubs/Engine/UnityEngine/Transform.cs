// Stand-in for the Unity engine: UnityEngine.Transform, the place of an object in the scene tree (parent, children,
// local and world position, scale; no rotation).
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		internal Vector3 mLocalPosition;
		internal Vector3 mLocalScale = Vector3.one;
		internal readonly List<Transform> mChildren = new List<Transform>();
		Transform mParent;

		public Vector3 localPosition { get { return mLocalPosition; } set { mLocalPosition = value; } }
		public Vector3 localScale { get { return mLocalScale; } set { mLocalScale = value; } }
		public Vector3 position { get { return mParent == null ? mLocalPosition : mParent.position + Vector3.Scale(mParent.lossyScale, mLocalPosition); } }
		internal Vector3 lossyScale { get { return mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); } }
		internal Transform Root { get { return mParent == null ? this : mParent.Root; } }

		// As in Unity, a new parent keeps the world position and scale.
		public Transform parent {
			get { return mParent; }
			set {
				Vector3 world = position;
				Vector3 scale = lossyScale;
				SetParentLocal(value);
				Vector3 parentScale = value == null ? Vector3.one : value.lossyScale;
				Vector3 parentPosition = value == null ? Vector3.zero : value.position;
				mLocalPosition = new Vector3((world.x - parentPosition.x) / parentScale.x, (world.y - parentPosition.y) / parentScale.y, (world.z - parentPosition.z) / parentScale.z);
				mLocalScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
				gameObject.RefreshTree();
			}
		}

		internal void SetParentLocal(Transform value) {
			for (Transform t = value; t != null; t = t.mParent) {
				if (t == this) {
					return;
				}
			}
			mParent?.mChildren.Remove(this);
			mParent = value;
			value?.mChildren.Add(this);
		}

		// The first direct child of that name.
		public Transform FindChild(string childName) {
			foreach (Transform child in mChildren) {
				if (child.name == childName) {
					return child;
				}
			}
			return null;
		}
	}
}
