/*
 * Summarises one save slot: its index, file name, save date and area. CreateInstance builds the
 * summary from a GameData. GetAreaName turns the area into text through TransferManager and
 * returns an empty string when that manager is absent.
 */
using System;
using UnityEngine;

/// <summary>
/// 游戏数据简易信息
/// </summary>
[Serializable]
public class GameDataInfo
{
	public int _index;		//	所属存档索引
	public string _name;		//	存档名
	public string _date;		//	保存日期
	public GameAreaType _area;	//	所属区域

	/// <summary>
	/// 获取存档区域文本
	/// </summary>
	/// <returns>string 区域文本</returns>
	public string GetAreaName()
	{
		if (TransferManager.Instance != null)
			return TransferManager.Instance.GetGameAreaName(_area);

		return string.Empty;
	}

	public static GameDataInfo CreateInstance(GameData data, int index)
	{
		GameDataInfo gdi = new GameDataInfo();
		gdi._index = index;
		gdi._date = data.date;
		gdi._name = data.fileName;
		gdi._area = data.areaType;
		return gdi;
	}
}
