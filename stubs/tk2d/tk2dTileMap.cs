// Stand-in for tk2d's tk2dTileMap: int tile layers and the position/tile queries MapManager makes.
//
// Data form (component fields in a view JSON):
//   { "type": "tk2dTileMap", "width": 40, "height": 30, "tileSize": 1.0,
//     "tileIntVals": [0, 3, 201, 202],
//     "layers": [ { "layer": 11, "rows": ["1,1,1,1", "1,0,2,-1"] } ] }
// - width, height: the map size in tiles; tileSize: world units per tile (same on x and y).
// - layers: only the layers that hold tiles; "layer" is the index asked for (GetTileIdAtPosition(pos, 11)).
//   rows[y] is row y (rows[0] is y = 0, the bottom row); each row is tile ids separated by commas, x = 0 first.
//   -1, an empty entry, a missing row/column or a missing layer mean no tile.
// - tileIntVals[id] is the TileInfo.intVal of tile id (0 past the end of the list).
// - Tile (x, y) has its centre at map position + (x * tileSize, y * tileSize, 0) in world space, so tile x spans
//   [x - 0.5, x + 0.5) * tileSize about the map's position.
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;

public class tk2dTileMap : MonoBehaviour
{
	public int width;
	public int height;
	public float tileSize = 1f;
	public List<int> tileIntVals = new List<int>();
	public List<tk2dTileMapLayerData> layers = new List<tk2dTileMapLayerData>();

	Dictionary<int, int[,]> parsed;

	/// <summary>The tile under a world position; false when that is outside the map (x, y are still given).</summary>
	public bool GetTileAtPosition(Vector3 position, out int x, out int y)
	{
		Vector3 local = position - transform.position;
		x = Mathf.FloorToInt(local.x / tileSize + 0.5f);
		y = Mathf.FloorToInt(local.y / tileSize + 0.5f);
		return x >= 0 && x < width && y >= 0 && y < height;
	}

	/// <summary>World position of the centre of tile (x, y).</summary>
	public Vector3 GetTilePosition(int x, int y)
	{
		return transform.position + new Vector3(x * tileSize, y * tileSize, 0f);
	}

	/// <summary>The tile id on that layer at a world position; -1 outside the map or where there is no tile.</summary>
	public int GetTileIdAtPosition(Vector3 position, int layer)
	{
		int x, y;
		if (!GetTileAtPosition(position, out x, out y)) return -1;
		int[,] tiles;
		if (!Layers().TryGetValue(layer, out tiles)) return -1;
		return tiles[x, y];
	}

	/// <summary>The info of a tile id; null for no tile (negative id).</summary>
	public TileInfo GetTileInfoForTileId(int tileId)
	{
		if (tileId < 0) return null;
		TileInfo info = new TileInfo();
		if (tileIntVals != null && tileId < tileIntVals.Count) info.intVal = tileIntVals[tileId];
		return info;
	}

	Dictionary<int, int[,]> Layers()
	{
		if (parsed != null) return parsed;
		parsed = new Dictionary<int, int[,]>();
		if (layers == null) return parsed;
		foreach (tk2dTileMapLayerData l in layers)
		{
			int[,] tiles = new int[width, height];
			for (int x = 0; x < width; x++)
				for (int y = 0; y < height; y++) tiles[x, y] = -1;
			for (int y = 0; l.rows != null && y < l.rows.Count && y < height; y++)
			{
				string[] ids = (l.rows[y] ?? "").Split(',');
				for (int x = 0; x < ids.Length && x < width; x++)
				{
					int id;
					if (int.TryParse(ids[x].Trim(), out id)) tiles[x, y] = id;
				}
			}
			parsed[l.layer] = tiles;
		}
		return parsed;
	}
}
