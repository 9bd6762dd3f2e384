// Stand-in for the Unity engine: UnityEngine.GameObject, a named node of the scene holding components
// (AddComponent, GetComponent(s)(InChildren), active state, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActive = true;
		internal bool mKeepOnLoad;
		internal bool mIsAsset;

		public GameObject(string name) {
			this.name = name;
			EngineHost.sObjects.Add(this);
			transform = (Transform)Attach(new Transform());
		}

		public Transform transform { get; private set; }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public bool activeInHierarchy { get { return mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value) {
			if (mActive != value) {
				mActive = value;
				RefreshTree();
			}
		}

		public T GetComponent<T>() {
			foreach (Component c in mComponents) {
				if (c is T) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T GetComponentInChildren<T>() {
			List<Component> found = new List<Component>();
			Collect(typeof(T), false, found);
			return found.Count > 0 ? (T)(object)found[0] : default(T);
		}

		// Depth first: this object, then its children in order; inactive objects are skipped unless asked for.
		internal void Collect(Type type, bool includeInactive, List<Component> found) {
			if (!includeInactive && !activeInHierarchy) {
				return;
			}
			foreach (Component c in mComponents) {
				if (type.IsInstanceOfType(c)) {
					found.Add(c);
				}
			}
			foreach (Transform child in transform.mChildren) {
				child.gameObject.Collect(type, includeInactive, found);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = Attach((Component)Activator.CreateInstance(type, true));
			(c as MonoBehaviour)?.Refresh();
			return c;
		}

		// Unity 4's AddComponent by class name: the type is looked up by name in the loaded assemblies.
		public Component AddComponent(string className) {
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
				Type type = assembly.GetType(className) ?? assembly.GetType("UnityEngine." + className);
				if (type != null && typeof(Component).IsAssignableFrom(type)) {
					return AddComponent(type);
				}
			}
			Debug.LogError("AddComponent: no component class named '" + className + "'");
			return null;
		}

		internal Component Attach(Component c) {
			c.mGameObject = this;
			mComponents.Add(c);
			return c;
		}

		// Awake/OnEnable/OnDisable for every behaviour below this object whose live state changed.
		internal void RefreshTree() {
			foreach (Component c in mComponents.ToArray()) {
				(c as MonoBehaviour)?.Refresh();
			}
			foreach (Transform child in transform.mChildren.ToArray()) {
				child.gameObject.RefreshTree();
			}
		}

		// Calls the named method (public or not, without or with one parameter) on every MonoBehaviour of this object.
		public void SendMessage(string methodName, object value = null) {
			bool received = false;
			if (activeInHierarchy) {
				foreach (Component c in mComponents.ToArray()) {
					if (c is MonoBehaviour) {
						received |= ((MonoBehaviour)c).Invoke(methodName, value);
					}
				}
			}
			if (!received) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}
}
