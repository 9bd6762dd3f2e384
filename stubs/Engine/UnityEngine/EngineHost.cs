// Stand-in for the Unity engine: the engine's own part that no Unity class shows — the scene list, scene loading
// and the frame loop (Start, Update, LateUpdate, end-of-frame Destroy, pending LoadLevel) — driven by the player.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public static class EngineHost {
		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		internal static readonly List<Object> sToDestroy = new List<Object>();
		internal static bool sLoading;

		// Builds the scene objects for a level name; false = unknown level.
		public static Func<string, bool> SceneBuilder;
		public static float FrameStep = 1f / 30f;
		public static bool QuitRequested;
		public static RuntimePlatform Platform = RuntimePlatform.LinuxPlayer;
		// What Application.isEditor reports: true when the player starts at a scene other than the first, as the
		// editor plays the scene that is open.
		public static bool IsEditor;

		// The live scene objects (not prefabs).
		public static IEnumerable<GameObject> AllObjects { get { return sObjects.FindAll(go => !go.transform.Root.gameObject.mIsAsset); } }

		// A prefab: an object outside the scene (no messages, not found by FindObjectsOfType) that Instantiate copies.
		public static GameObject CreatePrefab(string name) {
			GameObject prefab = new GameObject(name);
			prefab.mIsAsset = true;
			return prefab;
		}

		// Destroys every object not kept by DontDestroyOnLoad, then builds the scene; Awake runs once it is built.
		public static void LoadScene(string name) {
			foreach (GameObject go in sObjects.ToArray()) {
				if (go.transform.parent == null && !go.mKeepOnLoad) {
					DestroyNow(go);
				}
			}
			Application.loadedLevelName = name;
			sLoading = true;
			bool known;
			try {
				known = SceneBuilder != null && SceneBuilder(name);
			}
			finally {
				sLoading = false;
			}
			if (!known) {
				Debug.LogError("Level '" + name + "' couldn't be loaded");
			}
			foreach (GameObject go in sObjects.ToArray()) {
				if (go.transform.parent == null) {
					go.RefreshTree();
				}
			}
		}

		public static void Frame() {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.mLive && !b.mStarted) {
					b.mStarted = true;
					b.Invoke("Start", null);
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.mLive && b.mStarted) {
					b.Invoke("Update", null);
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.mLive && b.mStarted) {
					b.Invoke("LateUpdate", null);
				}
			}
			Time.time += FrameStep;
			Input.EndFrame();
			while (sToDestroy.Count > 0) {
				Object o = sToDestroy[0];
				sToDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			if (Application.sLevelToLoad != null) {
				string level = Application.sLevelToLoad;
				Application.sLevelToLoad = null;
				LoadScene(level);
			}
		}

		static List<MonoBehaviour> Behaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in sObjects) {
				foreach (Component c in go.mComponents) {
					if (c is MonoBehaviour) {
						list.Add((MonoBehaviour)c);
					}
				}
			}
			return list;
		}

		internal static void DestroyNow(Object obj) {
			if (!obj || obj is Transform) {
				return;
			}
			GameObject go = obj as GameObject;
			if (go == null) {
				(obj as Component)?.gameObject.mComponents.Remove((Component)obj);
				Kill(obj);
				return;
			}
			foreach (Transform child in go.transform.mChildren.ToArray()) {
				DestroyNow(child.gameObject);
			}
			foreach (Component c in go.mComponents) {
				Kill(c);
			}
			go.transform.SetParentLocal(null);
			sObjects.Remove(go);
			go.mDestroyed = true;
		}

		static void Kill(Object obj) {
			MonoBehaviour b = obj as MonoBehaviour;
			if (b != null && b.mLive) {
				b.mLive = false;
				b.Invoke("OnDisable", null);
			}
			if (b != null && b.mAwoken) {
				b.Invoke("OnDestroy", null);
			}
			obj.mDestroyed = true;
		}

		public static void SetMousePosition(Vector3 p) { Input.mousePosition = p; }
		public static void SetMouseButton(int button, bool down) { Input.Set(button, down); }
		public static void SetKey(KeyCode key, bool down) { Input.Set(key, down); }

		// Clears every object and all static engine state (the player's SceneBuilder and FrameStep stay).
		public static void ResetAll() {
			foreach (GameObject go in sObjects) {
				go.mDestroyed = true;
				go.mComponents.ForEach(c => c.mDestroyed = true);
			}
			sObjects.Clear();
			sToDestroy.Clear();
			sLoading = false;
			QuitRequested = false;
			Platform = RuntimePlatform.LinuxPlayer;
			IsEditor = false;
			Time.time = 0f;
			Input.Reset();
			Application.Reset();
			Screen.Reset();
			Random.seed = Environment.TickCount;
		}
	}
}
