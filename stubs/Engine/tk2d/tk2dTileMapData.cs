// Stand-in for 2D Toolkit's tk2dTileMapData: the settings of a tile map, a plain holder of the members the
// tile-map mesh builder (src/tk2dRuntime/TileMap/RenderMeshBuilder.cs) reads.
using tk2dRuntime.TileMap;
using UnityEngine;

public class tk2dTileMapData
{
	/// <summary>The corner where drawing starts; tiles are visited away from it.</summary>
	public enum SortMethod
	{
		BottomLeft,
		TopLeft,
		BottomRight,
		TopRight
	}

	public Vector3 tileSize = Vector3.one;
	public GameObject[] tilePrefabs = new GameObject[0];
	public SortMethod sortMethod;
	public LayerInfo[] Layers = new LayerInfo[0];
	// Shift of every odd row, in tiles (0.5 for staggered maps).
	public float tileOffsetX;
	public float tileOffsetY;

	public int NumLayers
	{
		get { return Layers.Length; }
	}

	public void GetTileOffset(out float x, out float y)
	{
		x = tileOffsetX;
		y = tileOffsetY;
	}
}
