using System;
using UnityEngine;
using LitJson;
using System.Xml.Serialization;

/// <summary>
/// npc加载数据，用于地图一些的NPC进出时数据的加载
/// </summary>
[Serializable]
public class NPCLoadData
{
	/// <summary>
	/// NPC数据Key
	/// </summary>
	public string key;

	/// <summary>
	/// 地图标识
	/// </summary>
	public MapAreaType mapType;

	/// <summary>
	/// 场景标识
	/// </summary>
	public GameAreaType areaType;

	/// <summary>
	/// 接取任务状态
	/// </summary>
	public TaskSignType taskSignType;

	/// <summary>
	/// 对应的missionId
	/// </summary>
	public int missionId;

	/// <summary>
	/// 走位信息
	/// </summary>
	public bool usePositionSettings;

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

	/// <summary>
	/// 是否是默认动作，默认动作会定时随机播放一些动作
	/// </summary>
	public bool inDefaultAnim;

	/// <summary>
	/// 加载状态
	/// </summary>
	public LoadState loadState;

	/// <summary>
	/// 对话状态
	/// </summary>
	public NPCDialogState dialogState;

	/// <summary>
	/// 战斗状态
	/// </summary>
	public NPCBattleState battleState;

	/// <summary>
	/// 是否已经逃跑
	/// </summary>
	public bool isEscaped;

}
