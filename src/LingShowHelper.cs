/*
 * Sets up the tilemap on this object as a square size-by-size grid, optionally fills every cell
 * with the same tile data, and assigns the texture its material reads as _Mask.
 */
using CreativeSpore.SuperTilemapEditor;
using UnityEngine;
using XiaWorld;

public class LingShowHelper : MonoBehaviour
{
    public void Init(int size, bool visible = false, bool fill = true)
    {
        var tile = GetComponent<CreativeSpore.SuperTilemapEditor.Tilemap>();
        tile.ClearMap();
        // The max grid values are inclusive, so size 4 gives cells 0 through 3.
        tile.MaxGridX = size - 1;
        tile.MaxGridY = size - 1;

        tile.AllowPaintingOutOfBounds = false;
        tile.IsBurshMode = true;
        tile.RecalculateMapBounds();
        if (fill)
        {
            for (var x = 0; x < size; x++)
            for (var y = 0; y < size; y++)
                tile.SetTileData(x, y, 1, 0, 0);
            tile.UpdateMesh();
        }

        tile.IsVisible = visible;
    }

    public void SetTex(Texture tex)
    {
        var tile = GetComponent<CreativeSpore.SuperTilemapEditor.Tilemap>();
        tile.Material.SetTexture("_Mask", tex);
    }
}
