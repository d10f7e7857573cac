/*
 * Asset holding the shop entry list, searched linearly. Group filtering returns a new list, hash
 * lookup returns the first match or null, and GetList returns a copy, so editing it leaves the
 * stored list unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class MallDataMgr : ScriptableObject
{
	[SerializeField]
	MallDataMgr mgr;
	[SerializeField]
	List<Mall> mallList;

	public List<Mall> GetMallsByGroup(Mall.GroupDType type)
	{
		List<Mall> list = new List<Mall>();
		for(int i = 0;i<mallList.Count;i++)
		{
			if(mallList[i].group == type)
			{
				list.Add(mallList[i]);
			}
		}
		return list;
	}

	public Mall GetMallItemByHashId(int hashId){
		foreach(Mall item in mallList){
			if(hashId == item.hashId){
				return item;
			}
		}
		return null;
	}

	public List<Mall> GetList()
	{
		List<Mall> list = new List<Mall>();
		list.AddRange(mallList.ToArray());
		return list;
	}
}
