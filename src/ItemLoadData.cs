using System;
using UnityEngine;
using LitJson;
using System.Xml.Serialization;

/// <summary>
/// item加载数据，用于地图进出时item实例数据的加载
/// </summary>
[Serializable]
public class ItemLoadData
{
	/// <summary>
	/// 道具哈希化Id
	/// </summary>
	public int hashId;

	/// <summary>
	/// 道具所在的Map对应的地图枚举
	/// </summary>
	public MapAreaType mapType;

	/// <summary>
	/// 道具所在的Area对应的地图枚举
	/// </summary>
	public GameAreaType areaType;

	/// <summary>
	/// 位置坐标x
	/// </summary>
	public int x;

	/// <summary>
	/// 位置坐标y
	/// </summary>
	public int y;

	/// <summary>
	/// 配置信息
	/// </summary>
	public string data;

	/// <summary>
	/// 道具装载状态
	/// </summary>
	public LoadState loadState;
}
