// Stand-in for 2D Toolkit's tile-map runtime parts (namespace tk2dRuntime.TileMap): layers cut into chunks of
// sprite ids, a colour channel cut into chunks of corner colours, per-layer settings and the loop order helper.
// Plain holders of the members src/tk2dRuntime/TileMap/RenderMeshBuilder.cs uses.
using UnityEngine;

namespace tk2dRuntime.TileMap
{
	public class LayerInfo
	{
		public bool useColor;
		public bool skipMeshGeneration;
	}

	public class SpriteChunk
	{
		// Row by row, partitionSizeX ids per row; -1 is an empty tile.
		public int[] spriteIds = new int[0];
		public Mesh mesh;
		public GameObject gameObject;
		public bool Dirty;

		public bool IsEmpty
		{
			get
			{
				for (int i = 0; i < spriteIds.Length; i++)
				{
					if (spriteIds[i] != -1)
					{
						return false;
					}
				}
				return true;
			}
		}
	}

	public class ColorChunk
	{
		// Tile corners row by row, (partitionSizeX + 1) per row.
		public Color32[] colors = new Color32[0];
		public bool Dirty;
	}

	public class Layer
	{
		public int numRows;
		public int numColumns;
		// Tiles per chunk in x and y.
		public int divX;
		public int divY;
		// numColumns chunks per row.
		public SpriteChunk[] chunks = new SpriteChunk[0];

		public bool IsEmpty
		{
			get
			{
				for (int i = 0; i < chunks.Length; i++)
				{
					if (!chunks[i].IsEmpty)
					{
						return false;
					}
				}
				return true;
			}
		}

		public SpriteChunk GetChunk(int x, int y)
		{
			return chunks[y * numColumns + x];
		}
	}

	public class ColorChannel
	{
		public Color clearColor = Color.white;
		public int numColumns;
		// numColumns chunks per row; an entry may be null (no colours there).
		public ColorChunk[] chunks = new ColorChunk[0];

		public bool IsEmpty
		{
			get
			{
				for (int i = 0; i < chunks.Length; i++)
				{
					if (chunks[i] != null && chunks[i].colors.Length > 0)
					{
						return false;
					}
				}
				return true;
			}
		}

		public ColorChunk GetChunk(int x, int y)
		{
			int index = y * numColumns + x;
			return (index >= 0 && index < chunks.Length) ? chunks[index] : null;
		}
	}

	public static class BuilderUtil
	{
		/// <summary>Loop bounds that visit a width x height chunk starting at the sort method's corner (end values are exclusive).</summary>
		public static void GetLoopOrder(tk2dTileMapData.SortMethod sortMethod, int width, int height,
			out int xStart, out int xEnd, out int xStep, out int yStart, out int yEnd, out int yStep)
		{
			bool fromRight = sortMethod == tk2dTileMapData.SortMethod.BottomRight || sortMethod == tk2dTileMapData.SortMethod.TopRight;
			bool fromTop = sortMethod == tk2dTileMapData.SortMethod.TopLeft || sortMethod == tk2dTileMapData.SortMethod.TopRight;

			xStart = fromRight ? width - 1 : 0;
			xEnd = fromRight ? -1 : width;
			xStep = fromRight ? -1 : 1;
			yStart = fromTop ? height - 1 : 0;
			yEnd = fromTop ? -1 : height;
			yStep = fromTop ? -1 : 1;
		}
	}
}
