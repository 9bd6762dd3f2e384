// Stand-in for 2D Toolkit's tk2dTileMap: a tile map component, a plain holder of the members the tile-map mesh
// builder (src/tk2dRuntime/TileMap/RenderMeshBuilder.cs) uses. It makes the chunk meshes and remembers which ones
// the builder touched.
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;

public class tk2dTileMap : MonoBehaviour
{
	public tk2dTileMapData data = new tk2dTileMapData();
	public int partitionSizeX = 32;
	public int partitionSizeY = 32;
	public bool serializeRenderData;

	private readonly HashSet<Mesh> m_TouchedMeshes = new HashSet<Mesh>();

	public tk2dSpriteCollectionData SpriteCollectionInst { get; set; }
	public ColorChannel ColorChannel { get; set; }
	public Layer[] Layers { get; set; }

	public Mesh GetOrCreateMesh()
	{
		return new Mesh();
	}

	public void TouchMesh(Mesh mesh)
	{
		m_TouchedMeshes.Add(mesh);
	}
}
