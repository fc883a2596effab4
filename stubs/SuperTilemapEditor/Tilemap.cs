// Stand-in for the SuperTilemapEditor asset's Tilemap (CreativeSpore.SuperTilemapEditor): a
// behaviour that keeps which cells have a tile, its grid bounds, flags, visibility and material.
// The stand-in builds no mesh and draws nothing, so a tile's ids and flags are not kept.
using System.Collections.Generic;
using UnityEngine;

namespace CreativeSpore.SuperTilemapEditor
{
    public class Tilemap : MonoBehaviour
    {
        /// <summary>
        /// Inclusive upper grid indices; the lower ones are 0.
        /// </summary>
        public int MaxGridX;
        public int MaxGridY;
        public bool AllowPaintingOutOfBounds = true;
        public bool IsBurshMode;
        public bool IsVisible = true;

        private readonly HashSet<(int, int)> m_tiles = new HashSet<(int, int)>();
        private Material m_material;

        public Material Material
        {
            get
            {
                if (m_material == null)
                {
                    m_material = new Material(Shader.Find("Sprites/Default"));
                }
                return m_material;
            }
            set { m_material = value; }
        }

        public void ClearMap()
        {
            m_tiles.Clear();
        }

        /// <summary>
        /// Sets the tile of a cell. Outside the bounds it is dropped unless painting out of bounds
        /// is allowed, in which case the bounds grow to hold it.
        /// </summary>
        public void SetTileData(int gridX, int gridY, int tileId, int brushId, int flags)
        {
            if (!InBounds(gridX, gridY))
            {
                if (!AllowPaintingOutOfBounds || gridX < 0 || gridY < 0)
                {
                    return;
                }
                MaxGridX = Mathf.Max(MaxGridX, gridX);
                MaxGridY = Mathf.Max(MaxGridY, gridY);
            }
            m_tiles.Add((gridX, gridY));
        }

        /// <summary>
        /// Fits the tiles to the bounds: when painting out of bounds is not allowed, tiles outside
        /// them are dropped; otherwise the bounds grow to hold every tile.
        /// </summary>
        public void RecalculateMapBounds()
        {
            if (!AllowPaintingOutOfBounds)
            {
                m_tiles.RemoveWhere(c => !InBounds(c.Item1, c.Item2));
                return;
            }
            foreach ((int x, int y) in m_tiles)
            {
                MaxGridX = Mathf.Max(MaxGridX, x);
                MaxGridY = Mathf.Max(MaxGridY, y);
            }
        }

        /// <summary>
        /// Would rebuild the mesh from the tiles; the stand-in keeps no mesh, so there is nothing
        /// to rebuild.
        /// </summary>
        public void UpdateMesh()
        {
        }

        private bool InBounds(int x, int y)
        {
            return x >= 0 && y >= 0 && x <= MaxGridX && y <= MaxGridY;
        }
    }
}
