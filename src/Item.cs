/*
 * Abstract base for the item types: it carries the ItemDataInDB record and exposes virtual hooks
 * for use in the backpack, the mall, the lottery and the two battle types, which subclasses
 * override. Static helpers read the items usable in battle from the current save, collect distinct
 * ids of items of a given subclass from ItemMgr, and repack ItemData lists into stacks capped at
 * maxSize. The default lottery hook simply adds the drawn amount of this item to the save.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 道具
/// </summary>
public abstract class Item
{
    /// <summary>
    /// 道具数据库
    /// </summary>
    public ItemDataInDB database;

    protected Item()
    {

    }

    public static void GetItemsInBattle(bool daldedorBall, out List<ItemData> inBags)
    {
        inBags = DataManager.I.currData.GetItemsInBattle(daldedorBall);
    }
    /// <summary>
    /// icons is built in the same order as inBags, one entry per bag item.
    /// </summary>
    public static void GetItemsInBattle(bool daldedorBall, out List<ItemData> inBags, out List<string> icons)
    {
        inBags = DataManager.I.currData.GetItemsInBattle(daldedorBall);
        icons = new List<string>();
        for (int a = 0, b = inBags.Count; a < b; a++)
        {
            icons.Add(inBags[a].Get().database.icon);
        }
    }

    /// <summary>
    /// 获取对应类型的道具Id
    /// </summary>
    public static List<int> GetAllIds<T>() where T : Item
    {
        // Ids come back in first-seen order with duplicates dropped.
        List<int> list = new List<int>();
        List<T> treasures = MonoSingleton<ItemMgr>.Instance.GetItems<T>();
        for (int a = 0, b = treasures.Count; a < b; a++)
        {
            int hashid = treasures[a].database.hashId;
            if (!list.Contains(hashid))
            {
                list.Add(hashid);
            }
        }
        return list;
    }

    /// <summary>
    /// Regroups stacks by hashId. Stacks exactly at maxSize are kept as they are, while all other
    /// stacks of that id are summed and re-cut. With maxSize 60 and stacks 60, 30 and 50, the
    /// result is 60, 60 and 20. Entries whose hashId has no Item in ItemMgr are left out of the
    /// result.
    /// </summary>
    public static List<ItemData> Split(List<ItemData> list)
    {
        List<ItemData> newList = new List<ItemData>();
        Dictionary<int, List<ItemData>> dic = new Dictionary<int, List<ItemData>>();

        //分类
        for (int i = 0, imax = list.Count; i < imax; i++)
        {
            ItemData data = list[i];
            if (!dic.ContainsKey(data.hashId))
            {
                dic.Add(data.hashId, new List<ItemData>());
            }
            dic[data.hashId].Add(data);
        }

        //相同item集合再一次
        foreach (var v in dic)
        {
            Item item = MonoSingleton<ItemMgr>.Instance.GetItem(v.Key);
            if (item == null)
                continue;

            List<ItemData> sameDataList = v.Value;
            ItemData addData = new ItemData() { hashId = v.Key };

            //先删除所有数量满堆的item，数量没达到最大值的进行合并
            for (int j = sameDataList.Count - 1; j >= 0; j--)
            {
                ItemData id = sameDataList[j];
                if (id.amount != item.database.maxSize)
                {
                    addData.amount += id.amount;  //合并记录
                    sameDataList.RemoveAt(j);
                }
            }
            // Full stacks are the same ItemData objects as in the input; merged stacks are new
            // objects.
            newList.AddRange(sameDataList);
            newList.AddRange(Split(addData));
        }
        return newList;
    }

    /// <summary>
    /// Cuts one merged total into maxSize stacks plus a remainder; a zero remainder adds nothing,
    /// and itemData.amount is reduced to that remainder.
    /// </summary>
    private static List<ItemData> Split(ItemData itemData)
    {
        List<ItemData> list = new List<ItemData>();
        Item item = MonoSingleton<ItemMgr>.Instance.GetItem(itemData.hashId);
        if (item != null)
        {
            while (true)
            {
                if (itemData.amount >= item.database.maxSize)
                {
                    list.Add(new ItemData() { hashId = item.database.hashId, amount = item.database.maxSize });
                    itemData.amount -= item.database.maxSize;
                }
                else
                {
                    if (itemData.amount > 0)
                    {
                        list.Add(new ItemData() { hashId = item.database.hashId, amount = itemData.amount });
                    }
                    break;
                }
            }
        }
        else
        {
            Debug.LogWarning(233);
        }
        return list;
    }

    /// <summary>
    /// 检查道具是否属于某个类型
    /// </summary>
    public static bool CheckItemType(int itemID, List<int> itemList)
    {
        return itemList.Contains(itemID);
    }

    /// <summary>
    /// Returns null with a warning for an amount of zero or below.
    /// </summary>
    public ItemData NewItemData(int amount)
    {
        if (amount <= 0)
        {
            Debug.LogWarning(233);
            return null;
        }

        return new ItemData
        {
            hashId = database.hashId,
            amount = amount
        };
    }

    public string GetName()
    {
        return Localization.Get(database.nameKey);
    }

    public string GetDesc()
    {
        return Localization.Get(database.descKey);
    }

    /// <summary>
    /// 使用(在道具仓库界面使用)
    /// </summary>
    public virtual void ApplyUsingInPanel(int useAmount) { }

    //在商城界面使用
    public virtual void ApplyUsingByMallPanel() { }

    /// <summary>
    /// 在战斗中使用
    /// </summary>
    public virtual void ApplyUsingInBattle(BattlePkm target) { }

    //在抽奖界面使用
    public virtual void ApplyUsingInLottery(int amount)
    {
        // Default lottery handling adds amount of this item to the save; subclasses that override
        // this grant their own rewards instead.
        DataManager.I.currData.UpdateItemAmount(database.hashId, amount);
    }


    public virtual void ApplyUsingInBattle(LBattlePkm target) { }

}
