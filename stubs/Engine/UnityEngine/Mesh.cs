// Stand-in for the Unity engine: UnityEngine.Mesh and MeshFilter — mesh data is kept, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine {
	public sealed class Mesh : Object {
		readonly List<int[]> mTriangles = new List<int[]> { new int[0] };
		int mSubMeshCount = 1;
		internal Bounds bounds;

		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; }
		public Color[] colors { get; set; }

		public int subMeshCount {
			get { return mSubMeshCount; }
			set {
				mSubMeshCount = value;
				while (mTriangles.Count < value) {
					mTriangles.Add(new int[0]);
				}
				mTriangles.RemoveRange(value, mTriangles.Count - value);
			}
		}

		// Drops the vertex data and the triangles of every submesh.
		public void Clear() {
			vertices = new Vector3[0];
			uv = null;
			colors = null;
			for (int i = 0; i < mTriangles.Count; i++) {
				mTriangles[i] = new int[0];
			}
		}

		// As in Unity, triangles that name a missing vertex or submesh are refused with an error.
		public void SetTriangles(int[] triangles, int submesh) {
			if (submesh >= subMeshCount || System.Array.Exists(triangles, i => i < 0 || i >= vertices.Length)) {
				Debug.LogError("Failed setting triangles: index out of bounds");
				return;
			}
			mTriangles[submesh] = triangles;
		}

		public void RecalculateBounds() {
			if (vertices.Length == 0) {
				bounds = new Bounds();
				return;
			}
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices) {
				min = new Vector3(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y), Mathf.Min(min.z, v.z));
				max = new Vector3(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y), Mathf.Max(max.z, v.z));
			}
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		// Normals only serve lighting, which nothing here renders.
		public void RecalculateNormals() {
		}
	}

	public sealed class MeshFilter : Component {
		public Mesh sharedMesh { get; set; }
	}
}
