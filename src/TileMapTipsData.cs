/*
 * Describes one map tip keyed by tile x, y, area and map; OpenTipsPanel shows the localized text
 * for tipsKey in a confirmation box.
 */
using System;
using UnityEngine;
using LitJson;
using System.Xml.Serialization;

/// <summary>
/// 右下角小提示
/// </summary>
[Serializable]
public class TileMapTipsData
{
	/// <summary>
	/// 坐标
	/// </summary>
	public int x;
	public int y;

	public GameAreaType areaId;
	public MapAreaType mapId;
	public string tipsKey;
	public int prefabId;

	/// <summary>
	/// 打开信息界面
	/// </summary>
	public void OpenTipsPanel()
	{
		UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get(tipsKey), null);
	}
}
