// Stand-in for the Unity engine: UnityEngine.Resources, TextAsset and AsyncOperation — a resource path names the
// file <program folder>/Resources/<path>.bytes.
using System;
using System.IO;

namespace UnityEngine {
	public static class Resources {
		public static Object Load(string path) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".bytes");
			return File.Exists(file) ? new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) } : null;
		}

		// Nothing is cached, so nothing is unloaded.
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
	}

	public class TextAsset : Object {
		internal TextAsset(byte[] bytes) { this.bytes = bytes; }

		public byte[] bytes { get; private set; }
	}

	public class AsyncOperation {
	}
}
