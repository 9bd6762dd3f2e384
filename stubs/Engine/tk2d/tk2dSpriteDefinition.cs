// Stand-in for 2D Toolkit's tk2dSpriteDefinition: one sprite of a collection, its name and its geometry (read by the
// tile-map mesh builder; blank art has none), plus the game's ForceMode enum, which the game uses as the shadow mode of text meshes.
using UnityEngine;

public class tk2dSpriteDefinition
{
	public enum ForceMode
	{
		With,
		Without
	}

	public string name;
	public Vector3[] positions = new Vector3[0];
	public Vector2[] uvs = new Vector2[0];
	public int[] indices = new int[0];
	public int materialId;
	// [0] is the centre of the untrimmed sprite, [1] its size.
	public Vector3[] untrimmedBoundsData = new Vector3[] { Vector3.zero, Vector3.zero };
}
