/*
 * An asset that holds every map tip record. GetData() returns the list itself, so any change to it
 * changes the asset's data. The four-argument overload scans the list and returns the first record
 * whose map, area and tile coordinates all match, or null.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Xml.Serialization;

/// <summary>
/// 地图小提示数据集合
/// </summary>
public class TileMapTipsDataMgr : ScriptableObject
{
	[SerializeField]
	private List<TileMapTipsData> database = new List<TileMapTipsData>();

	/// <summary>
	/// 获取小提示数据
	/// </summary>
	public List<TileMapTipsData> GetData()
	{
		return database;
	}

	/// <summary>
	/// 通过x,y坐标，areaId地图Id,mapId在地图配置表中查找相应的数据
	/// </summary>
	public TileMapTipsData GetData(int x,int y,GameAreaType areaId, MapAreaType mapId)
	{
		for(int i = 0,imax = database.Count; i < imax; i++)
		{ 
			TileMapTipsData data = database[i];
			if(data.mapId == mapId && data.areaId == areaId && data.x == x && data.y == y)
			{
				return data;
			}
		}
		return null;
	}
}
