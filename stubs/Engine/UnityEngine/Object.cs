// Stand-in for the Unity engine: UnityEngine.Object, the base of every engine object (name, the "still alive" test,
// Destroy at the end of the frame, DontDestroyOnLoad, Instantiate as a copy of an object tree, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string mName;
		internal bool mDestroyed;

		public virtual string name { get { return mName; } set { mName = value; } }

		// Unity's fake null: a destroyed object tests false and compares equal to null.
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.mDestroyed; }
		public static bool operator ==(Object a, Object b) {
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) {
				return ReferenceEquals(a, null) ? !b : !a;
			}
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return (other == null || other is Object) && this == (Object)other; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { EngineHost.sToDestroy.Add(obj); }

		public static void DontDestroyOnLoad(Object obj) {
			GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
			go.transform.Root.gameObject.mKeepOnLoad = true;
		}

		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in EngineHost.AllObjects) {
				if (go.activeInHierarchy) {
					foreach (Component c in go.mComponents) {
						if (type.IsInstanceOfType(c)) {
							found.Add(c);
						}
					}
				}
			}
			return found.ToArray();
		}

		// Copies the object tree of a GameObject (or of a component's GameObject) with all its components and their
		// field values; references to objects inside the copied tree point into the copy, others stay shared. The copy
		// has no parent and keeps the original's world position and scale.
		public static Object Instantiate(Object original) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CloneTree(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.mLocalPosition = source.transform.position;
			copy.transform.mLocalScale = source.transform.lossyScale;
			foreach (KeyValuePair<Object, Object> pair in map) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType) {
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
							if (!f.IsDefined(typeof(NonSerializedAttribute), false)) {
								f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
							}
						}
					}
				}
			}
			copy.RefreshTree();
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(source.name);
			copy.mActive = source.mActive;
			copy.transform.mLocalPosition = source.transform.mLocalPosition;
			copy.transform.mLocalScale = source.transform.mLocalScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.mComponents) {
				if (!(c is Transform)) {
					map[c] = copy.Attach((Component)Activator.CreateInstance(c.GetType(), true));
				}
			}
			foreach (Transform child in source.transform.mChildren) {
				CloneTree(child.gameObject, map).transform.SetParentLocal(copy.transform);
			}
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) {
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Array array = value as Array;
			if (array != null && array.Rank == 1) {
				array = (Array)array.Clone();
				for (int i = 0; i < array.Length; i++) {
					array.SetValue(Remap(array.GetValue(i), map), i);
				}
				return array;
			}
			if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>)) {
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) {
					list.Add(Remap(item, map));
				}
				return list;
			}
			return value;
		}
	}
}
