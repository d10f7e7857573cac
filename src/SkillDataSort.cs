using System;
using System.Collections.Generic;

/// <summary>
/// 技能排序器，用于和精灵的数据类一起使用的
/// 技能对比器
/// 根据技能ID进行排列，越小的越前
/// 
/// </summary>
public class SkillDataSort : IComparer<SkillData>
{
	/// <summary>
	/// 对传入的两个对象进行排序
	/// </summary>
	/// <param name="x">X.</param>
	/// <param name="y">Y.</param>
	public int Compare(SkillData x, SkillData y)
	{
		// Ascending by id, so sorted lists put the lowest id first.
		return x.hashId.CompareTo(y.hashId);
	}
}
