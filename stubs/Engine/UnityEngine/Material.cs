// Stand-in for the Unity engine: UnityEngine.Material, Texture and Texture2D — plain holders (no shader, no pixels);
// a material keeps the textures set under each property name.
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		readonly Dictionary<string, Texture> mTextures = new Dictionary<string, Texture>();

		public Material() { }

		// a copy of the source material, with its textures
		public Material(Material source) { mTextures = new Dictionary<string, Texture>(source.mTextures); }

		public Texture GetTexture(string propertyName) {
			Texture texture;
			return mTextures.TryGetValue(propertyName, out texture) ? texture : null;
		}

		public void SetTexture(string propertyName, Texture texture) { mTextures[propertyName] = texture; }
	}

	public class Texture : Object {
	}

	public sealed class Texture2D : Texture {
	}
}
