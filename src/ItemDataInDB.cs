/*
 * Serializable record describing one item type: its id, localization keys, icon, type flags, price
 * and the per-stack cap that Item.Split uses.
 */
using System;

/// <summary>
/// 道具数据在数据库
/// </summary>
[Serializable]
public class ItemDataInDB
{
    public int hashId;
    public string nameKey;
    public string descKey;
    public string icon;//对应在Resources目录下的Thumbnails中的Texture2D
    public ItemType itemType;
    public PayType payType;

    public int maxSize = 60;//单个道具最大数量
    public bool saleAble = true;//是否可以被卖
    public bool useAbleInPanel = true;//是否可以在仓库界面使用
    public bool useAbleInBattle;//是否可以在战斗场景使用
    public int sell;//出售价格
    public bool showInBag = true;//是否在背包里显示
    public bool openSelect;
}
