using UnityEngine;

/// <summary>
/// Tile map helpers: the world position of a tile centre drawn on a given layer.
/// </summary>
public static class tk2dTileMapExtend
{
    /// <summary>
    /// The centre of tile (x, y) with z set by the layer: higher layers are drawn nearer the camera
    /// (z = map z - layer).
    /// </summary>
    public static Vector3 GetTilePosition(this tk2dTileMap map, int x, int y, int layer)
    {
        Vector3 p = map.GetTilePosition(x, y);
        p.z = map.transform.position.z - layer;
        return p;
    }
}
