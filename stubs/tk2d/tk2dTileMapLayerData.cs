// Stand-in for one layer of a tk2d tile map's data: tile ids by row (format: see tk2dTileMap.cs).
using System;
using System.Collections.Generic;

[Serializable]
public class tk2dTileMapLayerData
{
	public int layer;
	public List<string> rows = new List<string>();
}
