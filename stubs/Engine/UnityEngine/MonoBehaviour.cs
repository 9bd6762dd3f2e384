// Stand-in for the Unity engine: UnityEngine.MonoBehaviour, the base of scripts. The engine calls their message
// methods (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) by name, whatever their access modifier.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class MonoBehaviour : Behaviour {
		static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

		[NonSerialized] internal bool mAwoken, mStarted, mLive;

		// Awake once the object is first active; OnEnable/OnDisable when "active and enabled" changes.
		internal void Refresh() {
			if (mDestroyed || EngineHost.sLoading || transform.Root.gameObject.mIsAsset) {
				return;
			}
			bool active = gameObject.activeInHierarchy;
			if (active && !mAwoken) {
				mAwoken = true;
				Invoke("Awake", null);
			}
			bool live = active && enabled && !mDestroyed;
			if (live != mLive) {
				mLive = live;
				Invoke(live ? "OnEnable" : "OnDisable", null);
			}
		}

		// Calls the most derived method of that name taking no or one parameter; false when there is none.
		internal bool Invoke(string methodName, object value) {
			MethodInfo method;
			if (!sMethods.TryGetValue((GetType(), methodName), out method)) {
				for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (m.Name == methodName && m.GetParameters().Length <= 1) {
							method = m;
							break;
						}
					}
				}
				sMethods[(GetType(), methodName)] = method;
			}
			if (method == null) {
				return false;
			}
			try {
				method.Invoke(this, method.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e) {
				Debug.Write(LogType.Exception, e.InnerException.ToString());
			}
			return true;
		}
	}
}
