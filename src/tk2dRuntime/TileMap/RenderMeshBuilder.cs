/*
 * Turns tile-map chunks into Unity meshes. Build walks each non-empty layer's grid of chunks and
 * skips those that are neither dirty nor paired with a dirty colour chunk, unless forced. It
 * clears the mesh of each remaining chunk and passes the chunk to BuildForChunk. BuildForChunk
 * copies each tile's sprite-definition vertices, UVs and indices into shared lists and blends
 * vertex colours from the colour chunk. It then writes one submesh per material that received
 * triangles.
 */
using UnityEngine;
using System.Collections.Generic;

namespace tk2dRuntime.TileMap
{
    public static class RenderMeshBuilder
    {
        /// <summary>
        /// Reads spriteIds row by row, with partitionSizeX entries per row; baseY only sets the
        /// parity of each row.
        /// </summary>
        public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, ColorChunk colorChunk, bool useColor, bool skipPrefabs, int baseX, int baseY)
        {
            var vertices = new List<Vector3>();
            var colours = new List<Color>();
            var uvs = new List<Vector2>();

            var spriteIds = chunk.spriteIds;
            var tileSize = tileMap.data.tileSize;

            var numSpriteDefs = tileMap.SpriteCollectionInst.spriteDefinitions.Length;
            var tilePrefabs = tileMap.data.tilePrefabs;

            // This is read before useColor may be cleared below. So a colour-enabled layer with an
            // empty colour chunk still gets the channel's clear colour on every vertex, not white.
            Color32 topLeftColor = (useColor && tileMap.ColorChannel != null)?tileMap.ColorChannel.clearColor:Color.white;


            if (colorChunk == null || colorChunk.colors.Length == 0)
            {
                useColor = false;
            }

            int xStart, xEnd, xStep, yStart, yEnd, yStep;
            BuilderUtil.GetLoopOrder(tileMap.data.sortMethod, tileMap.partitionSizeX, tileMap.partitionSizeY,
                out xStart, out xEnd, out xStep, out yStart, out yEnd, out yStep);			

            // Build arrays
            float tileOffsetX = 0, tileOffsetY = 0;
            tileMap.data.GetTileOffset(out tileOffsetX, out tileOffsetY);
            var indicesForMaterials = new List<int>[tileMap.SpriteCollectionInst.materials.Length];
            for (int i = 0; i < indicesForMaterials.Length; ++i)
            {
                indicesForMaterials[i] = new List<int>();
            }

            // Colours sit on tile corners, so each row is one wider than partitionSizeX; with 32
            // tiles, a row holds 33 colours.
            int colorDimX = tileMap.partitionSizeX + 1;
            for (int y = yStart; y != yEnd; y += yStep)
            {
                // Rows whose absolute index is odd shift right by tileOffsetX tiles; with
                // tileOffsetX 0.5 and tileSize.x 2, absolute row 3 moves 1 unit right.
                float tileXOffset = ((baseY + y) & 1) * tileOffsetX;
                for (int x = xStart; x != xEnd; x += xStep)
                {
                    int tile = spriteIds[y * tileMap.partitionSizeX + x];
                    Vector3 pos = new Vector3(tileSize.x * (x + tileXOffset), tileSize.y * y, 0);

                    // empty tile
                    if (tile == -1) 
                        continue;
                    // invalid tile
                    if (tile < 0 || tile >= numSpriteDefs)
                        continue;
                    // skip prefabs
                    if (skipPrefabs && tilePrefabs[tile])
                        continue;

                    tk2dSpriteDefinition def = tileMap.SpriteCollectionInst.spriteDefinitions[tile];
                    // def.indices count from the definition's own first vertex, so each one is
                    // offset by this value; index 2 becomes 10 when 8 vertices already exist.
                    int baseIndex = vertices.Count;

                    for (int i = 0; i < def.positions.Length; ++i)
                    {
                        if (useColor) {
                            // The corners come from rows y and y + 1 at columns x and x + 1; with
                            // colorDimX 33, x 3 and y 2, these are entries 69, 70, 102 and 103.
                            Color cTL = colorChunk.colors[y * colorDimX + x];
                            Color cTR = colorChunk.colors[y * colorDimX + x + 1];
                            Color cBL = colorChunk.colors[(y + 1) * colorDimX + x];
                            Color cBR = colorChunk.colors[(y + 1) * colorDimX + x + 1];

                            // The offset from untrimmedBoundsData[0], plus half a tile and divided
                            // by the tile size, gives weights clamped to 0..1. With tileSize.x 1,
                            // v.x -0.5 gives dx 0 and v.x 0.25 gives dx 0.75. dx blends across
                            // columns, and dy blends from row y to row y + 1.
                            Vector3 v = def.positions[i] - def.untrimmedBoundsData[0];
                            Vector3 vp = v + tileMap.data.tileSize * 0.5f;

                            float dx = Mathf.Clamp01(vp.x / (tileMap.data.tileSize.x));
                            float dy = Mathf.Clamp01(vp.y / (tileMap.data.tileSize.y));

                            Color colFinal = Color.Lerp(Color.Lerp(cTL, cTR, dx), Color.Lerp(cBL, cBR, dx), dy);

                            colours.Add(colFinal);
                        } else {
                            colours.Add(topLeftColor);
                        }
                        // Adding one colour, one vertex and one UV per iteration keeps the three
                        // arrays the same length.
                        vertices.Add(pos + def.positions[i]);
                        uvs.Add(def.uvs[i]);
                    }

                    var indicesForMaterial = indicesForMaterials[def.materialId];
                    for (int i = 0; i < def.indices.Length; ++i)
                    {
                        indicesForMaterial.Add(baseIndex + def.indices[i]);
                    }
                }
            }

            if (chunk.mesh == null)
            {
                chunk.mesh = tileMap.GetOrCreateMesh();
            }

            // Vertices are assigned before SetTriangles, which checks triangle indices against the
            // current vertex count.
            chunk.mesh.vertices = vertices.ToArray();
            chunk.mesh.uv = uvs.ToArray();
            chunk.mesh.colors = colours.ToArray();

            // create materials and submesh counts
            List<Material> materialList = new List<Material>();
            var numMeshes = 0;
            var i2 = 0;
            // Both loops skip the same empty lists in material order, so submesh k pairs with
            // renderer material k; if only materials 0 and 2 have indices, submesh 1 uses material
            // 2.
            foreach (var l in indicesForMaterials)
            {
                if (l.Count > 0)
                {
                    materialList.Add(tileMap.SpriteCollectionInst.materials[i2]);
                    numMeshes++;
                }
                i2++;
            }
            // If no tile produced triangles, the submesh count and the renderer materials stay
            // unchanged.
            if (numMeshes > 0)
            {
                chunk.mesh.subMeshCount = numMeshes;
                chunk.gameObject.renderer.materials = materialList.ToArray();
                var subMeshCount = 0;
                foreach (var l in indicesForMaterials)
                {
                    if (l.Count > 0)
                    {
                        chunk.mesh.SetTriangles(l.ToArray(), subMeshCount);
                        subMeshCount++;
                    }
                }
            }

            chunk.mesh.RecalculateBounds();

            if (tileMap.serializeRenderData)
            {
                chunk.mesh.RecalculateNormals();
            }

            // Requires a MeshFilter on the chunk's GameObject.
            MeshFilter meshFilter = chunk.gameObject.GetComponent<MeshFilter>();
            meshFilter.sharedMesh = chunk.mesh;
        }

        // Build Render Data
        public static void Build(tk2dTileMap tileMap, bool editMode, bool forceBuild)
        {
            // Build chunks
            bool skipPrefabs = !editMode; // in edit mode, always instantiate prefabs
            // Unless forced, only chunks that are dirty, or that have a dirty colour chunk, are
            // rebuilt.
            bool incrementalBuild = !forceBuild;
            int numLayers = tileMap.data.NumLayers;
            for (int layer = 0; layer < numLayers; ++layer)
            {
                var currLayer = tileMap.Layers[layer];

                if (currLayer.IsEmpty)
                    continue;

                LayerInfo layerInfo = tileMap.data.Layers[layer];
                bool useColor = !tileMap.ColorChannel.IsEmpty && tileMap.data.Layers[layer].useColor;

                for (int y = 0; y < currLayer.numRows; ++y)
                {
                    // baseY, which is y times divY, is added to the chunk-local row in
                    // BuildForChunk to decide which rows get the odd-row offset.
                    int baseY = y * currLayer.divY;
                    for (int x = 0; x < currLayer.numColumns; ++x)
                    {
                        int baseX = x * currLayer.divX;

                        var chunk = currLayer.GetChunk(x, y);
                        var colorChunk = tileMap.ColorChannel.GetChunk(x, y);
                        var dirty = (colorChunk != null) && colorChunk.Dirty;

                        if (incrementalBuild && !dirty && !chunk.Dirty)
                            continue;

                        // The mesh is cleared before the empty check, so a chunk that has become
                        // empty drops its old geometry.
                        if (chunk.mesh != null)
                            chunk.mesh.Clear();

                        if (chunk.IsEmpty)
                            continue;

                        // Outside edit mode, layers marked skipMeshGeneration keep only the
                        // cleared mesh.
                        if (editMode || !editMode && !layerInfo.skipMeshGeneration)
                        {
                            BuildForChunk(tileMap, chunk, colorChunk, useColor, skipPrefabs, baseX, baseY);
                        }
                        // Runs for every chunk that has a mesh, whether it was rebuilt or only
                        // cleared.
                        if (chunk.mesh != null)
                            tileMap.TouchMesh(chunk.mesh);
                    }
                }

            }
        }
    }
}
