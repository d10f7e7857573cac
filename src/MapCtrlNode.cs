using UnityEngine;

/// <summary>
/// The tile maps of the loaded map (MapManager.currMap): eventMap holds the event layers the
/// movement checks read, showMap the visible map. Set by LoadResourceManager.LoadMapByAName.
/// </summary>
public class MapCtrlNode
{
    public tk2dTileMap eventMap;
    public tk2dTileMap showMap;
}
