/*
 * Scene singleton that fronts a MallDataMgr asset. Lookups log an error and return null when no
 * asset is assigned, and GetItemsByGroup maps each entry of a group to its Item. The static
 * GetMallIconList loads the asset by path itself and collects icon names only for entries whose
 * Item exists.
 */
using UnityEngine;
using System.Collections.Generic;


public class MallManager : MonoSingleton<MallManager> {

	[SerializeField]
	MallDataMgr dataMgr;

	public  List<Mall> GetMallsByGroup(Mall.GroupDType type)
	{
		if(dataMgr == null){
			Debug.LogError("MallDataMgr丢失");
			return null;
		}
		return dataMgr.GetMallsByGroup(type);
	}

	void Update()
	{
	}

	public List<Item> GetItemsByGroup(Mall.GroupDType type)
	{
		List<Mall> malls = GetMallsByGroup(type);
		List<Item> items = new List<Item>();
		for(int i = 0; i < malls.Count; i++)
		{
			items.Add(malls[i].GetDataBase());
		}
		return items;
	}

	public Mall GetMallItemByHashId (int hashId)
	{
		if(dataMgr == null){
			Debug.LogError("MallDataMgr丢失");
			return null;
		}
		return dataMgr.GetMallItemByHashId(hashId);
	}




	public static List<string> GetMallIconList(){
		MallDataMgr dataMgr = Resources.LoadAssetAtPath<MallDataMgr>("Assets/Resources/MallDataMgr.asset");
		List<Mall> list = dataMgr.GetList();
		List<string> iconNames = new List<string>();
		for ( int i = 0 ; i < list.Count; i++)
		{
			Item item = ItemMgr.Instance.GetItem (list[i].hashId);
			if(item!=null){
				iconNames.Add (item.database.icon);
			}else{
				continue;
			}
		}
		return iconNames;
	}
}
