using System.Collections.Generic;

/// <summary>
/// 物品排序器，用于和精灵的数据类一起使用的
/// 物品对比器
/// 根据物品ID进行排列，越小的越前
/// </summary>
public class SortItemData : IComparer<ItemData>
{
	/// <summary>
	/// 对传入的两个对象进行排序
	/// </summary>
	/// <param name="x">X.</param>
	/// <param name="y">Y.</param>
	public int Compare(ItemData x, ItemData y)
	{
		// Ascending by hashId; a null entry throws.
		return x.hashId.CompareTo(y.hashId);
	}
}
