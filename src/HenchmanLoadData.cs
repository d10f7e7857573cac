using System;
using UnityEngine;
using LitJson;
using System.Xml.Serialization;

/// <summary>
/// 跟随的NPC在场景切换间数据加载载体
/// </summary>
[Serializable]
public class HenchmanLoadData
{
	/// <summary>
	/// npc数据Key
	/// </summary>
	public string key;

	/// <summary>
	/// 地图标识
	/// </summary>
	public MapAreaType mapArea;

	/// <summary>
	/// 场景标识
	/// </summary>
	public GameAreaType gameArea;

	/// <summary>
	/// locator 坐标x
	/// </summary>
	public int x;

	/// <summary>
	/// locator 坐标y
	/// </summary>
	public int y;

	/// <summary>
	/// 方向
	/// </summary>
	public RoleDir dir;
}
