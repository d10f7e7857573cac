using System;
using System.Xml.Serialization;

/// <summary>
/// 物品数据
/// </summary>
[Serializable]
public class ItemData
{
	/// <summary>
	/// 数量
	/// </summary>
	public int amount;

	/// <summary>
	/// 物品哈希化Id
	/// </summary>
	public int hashId;

	/// <summary>
	/// 装备了该物品的精灵
	/// </summary>
	/// <returns></returns>
	public DaldedorData GetEquipTarget()
	{
		// Equipment is looked up from the current save, so this depends on DataManager.I.currData
		// being loaded.
		return DataManager.I.currData.TryGetEquipTarget(this);
	}

	/// <summary>
	/// 取出用该ID创建的实例
	/// 这里为这个ID对应的物品实例
	/// </summary>
	/// <returns></returns>
	public Item Get()
	{
		return MonoSingleton<ItemMgr>.Instance.GetItem(hashId);
	}

	/// <summary>
	/// 获取物品类型
	/// </summary>
	/// <returns></returns>
	public ItemType GetItemType()
	{
		// Throws if the hashId has no matching item, because Get() is dereferenced without a null
		// check.
		return this.Get().database.itemType;
	}

	/// <summary>
	/// 获取物品的图标名
	/// </summary>
	/// <returns></returns>
	public string GetItemIconName()
	{
		return this.Get().database.icon;
	}
}
