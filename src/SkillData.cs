using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// 游戏内技能的数据存储
/// </summary>
[Serializable]
public class SkillData
{
	/// <summary>
	/// 技能的哈希化Id
	/// 对应SkillDataMgr中SkillDataInDB的Id
	/// </summary>
	public int hashId;

	/// <summary>
	/// 剩余次数
	/// </summary>
	public int times = 0;

	/// <summary>
	/// 这个技能被使用的次数的上限值
	/// </summary>
	private int maxTimes;

	/// <summary>
	/// 获取技能的数据库结构
	/// </summary>
	/// <returns></returns>
	public SkillDataInDB GetDatabase()
	{
		// Returns whatever SkillDataMgr gives for an unknown id; MaxTimes dereferences it without
		// a check.
		return SkillDataMgr.Instance.GetData(this.hashId);
	}

	/// <summary>
	/// 重置次数
	/// </summary>
	public void ResetTimes()
	{
		this.times = this.MaxTimes();
	}

	/// <summary>
	/// 剩余次数是否已满
	/// </summary>
	/// <returns>true 已满， false 未满</returns>
	public bool IsMaxTimes()
	{
		return this.times == this.MaxTimes();
	}

	/// <summary>
	/// 获取技能剩余次数
	/// </summary>
	/// <returns></returns>
	public int Times()
	{
		return this.times;
	}

	/// <summary>
	/// 获取技能最大使用次数
	/// </summary>
	/// <returns></returns>
	public int MaxTimes()
	{
		// The max is cached lazily because it is private and not serialized; zero or below means
		// not loaded yet, so a database value of 0 is read again on every call.
		if (this.maxTimes <= 0)
		{
			this.maxTimes = this.GetDatabase().times;
		}
		return this.maxTimes;
	}

	/// <summary>
	/// 修改剩余次数
	/// </summary>
	/// <param name="amount"></param>
	public int ChangTimes(int amount)
	{
		if (amount != 0)
		{
			// Zero is skipped, so no database lookup happens for a no-op change.
			this.times = Mathf.Clamp(this.times + amount, 0, MaxTimes());
		}
		return this.times;
	}

	/// <summary>
	/// 设置这个技能剩余次数
	/// </summary>
	/// <param name="toTimes"></param>
	/// <returns></returns>
	public int SetTimes(int toTimes)
	{
		this.times = Mathf.Clamp(toTimes, 0, this.MaxTimes());
		return this.times;
	}

	/// <summary>
	/// 复制1个 影子对象s
	/// </summary>
	/// <returns></returns>
	public SkillData Clone()
	{
		// The clone leaves the cached max empty; it is loaded again on first use.
		var data = new SkillData();
		data.hashId = this.hashId;
		data.times = this.times;
		return data;
	}

	/// <summary>
	/// 类信息表现
	/// </summary>
	/// <returns></returns>
	public override string ToString()
	{
		return string.Format("{0}/{1}", Times(), MaxTimes());
	}
}
