/*
 * Places tip markers for the current map and opens a tip when a tile is checked. Awake creates a
 * child root. LoadItems clears that root and, when the asset holds tips for the given area and
 * map, adds one card_tips marker per tip at its tile position. The prefab is loaded from an asset
 * bundle only the first time. DeleteItems destroys the whole root and builds a new one rather than
 * removing markers one by one.
 */
using System;
using LitJson;
using UnityEngine;

/// <summary>
/// 地图上相应地方的小提示管理类
/// </summary>
public class TileMapTipsMgr : MonoSingleton<TileMapTipsMgr>
{
	public const string PrefabName = "card_tips";
	[SerializeField]
	private TileMapTipsDataMgr dataMgr;

	private Transform root;
	private GameObject prefab;

	/// <summary>
	/// 从Mgr中获取相应数据，并且让地图上的tile打开提示面板
	/// </summary>
	/// <param name="x">坐标x</param>
	/// <param name="y">坐标y</param>
	/// <param name="areaId">Area identifier.</param>
	/// <param name="mapId">Map identifier.</param>
	public bool CheckTips(int x, int y, GameAreaType areaId, MapAreaType mapId)
	{
		TileMapTipsData data = dataMgr.GetData(x, y, areaId, mapId);
		if (data != null)
		{
			data.OpenTipsPanel();
			return true;
		}
		return false;
	}

	/// <summary>
	/// 载入小提示数据
	/// </summary>
	/// <param name="areaId">Area identifier.</param>
	/// <param name="mapId">Map identifier.</param>
	public void LoadItems(GameAreaType areaId, MapAreaType mapId)
	{
		// A first pass only checks whether any tip matches, so a map with none just clears the old
		// markers.
		bool jugde = false;
		var database = dataMgr.GetData();//获取小提示数据集
		for (int i = 0, imax = database.Count; i < imax; i++)
		{
			TileMapTipsData data = database[i];
			if (data.areaId == areaId && data.mapId == mapId)
			{
				jugde = true;
				break;
			}
		}

		if (jugde)
		{
			Action loadEnd = () =>
			{
				for (int i = 0, imax = database.Count; i < imax; i++)
				{
					TileMapTipsData data = database[i];
					if (data.areaId == areaId && data.mapId == mapId)
					{
						GameObject tips = NGUITools.AddChild(root.gameObject, prefab);
						tips.transform.position = tk2dTileMapExtend.GetTilePosition(MapManager.Instance.currMap.showMap, data.x, data.y, 9);
					}
				}
				return;
			};

			if (prefab == null)
			{
				this.DeleteItems();
				// On the first load the bundle object is kept under root as the template, and
				// markers are placed only once currMap.showMap exists.
				MonoSingleton<ABundleLoad>.Instance.LoadABundleByName("card_tips.unity3d", PrefabName, (obj) =>
				{
					obj.transform.parent = root;
					prefab = obj;
					LogicHelper.WaitFor(() =>
					{
						return MapManager.Instance.currMap.showMap != null;
					}, 1, loadEnd);
				});
			}
			else
			{
				// The cached prefab lives under root, so it is moved out before DeleteItems
				// destroys root and then moved under the new root; without this the template would
				// be destroyed.
				prefab.transform.parent = this.transform;
				this.DeleteItems();
				prefab.transform.parent = root;
				loadEnd();
			}
		}
		else
		{
			DeleteItems();
		}
	}

	/// <summary>
	/// 删除当前地图上的所有小提示
	/// </summary>
	private void DeleteItems()
	{
		// An empty root is kept as it is, so there is no destroy-and-rebuild when there are no
		// markers.
		if (0 != root.childCount)
		{
			Destroy(root.gameObject);
			this.MakeRoot();
		}
	}

	/// <summary>
	/// 创建小提示的根节点
	/// </summary>
	private void MakeRoot()
	{
		root = NGUITools.AddChild(this.transform.gameObject).transform;
		root.name = "root";
	}

	private void Awake()
	{
		// root must exist before LoadItems or DeleteItems, because both read root.
		this.MakeRoot();
	}

}
