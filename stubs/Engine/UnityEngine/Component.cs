// Stand-in for the Unity engine: UnityEngine.Component, a part attached to a GameObject, with the Unity 4 shortcuts
// (transform, gameObject, renderer) and component lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public Renderer renderer { get { return mGameObject.renderer; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive) {
			List<Component> found = new List<Component>();
			mGameObject.Collect(type, includeInactive, found);
			return found.ToArray();
		}
	}
}
