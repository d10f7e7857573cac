/*
 * ScriptableObject asset holding the item database list. GetData(id) does a linear search and
 * returns the first entry with a matching hashId, or null. GetData() returns the list itself, so
 * changes to the returned list change the asset's data.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemDataMgr : ScriptableObject
{
    [SerializeField]
    private List<ItemDataInDB> database = new List<ItemDataInDB>();

    /// <summary>
    /// 根据主键ID获取道具数据
    /// </summary>
    public ItemDataInDB GetData(int itemId)
    {
        for (int a = 0, b = database.Count; a < b; a++)
        {
            ItemDataInDB i = database[a];
            if (i.hashId == itemId)
            {
                return i;
            }
        }
        return null;
    }
    /// <summary>
    /// 获取所有道具数据
    /// </summary>
    public List<ItemDataInDB> GetData()
    {
        return database;
    }
}
