using System;

/// <summary>
/// 闯塔数据
/// </summary>
[Serializable]
public class TSLayerData
{
	/// <summary>
	/// 当前大层数
	/// </summary>
	public int inLayer;

	/// <summary>
	/// 通关的最大大层数
	/// </summary>
	public int maxLayer;

	/// <summary>
	/// 所读档的复活机会
	/// </summary>
	public int reviveTimes;

	/// <summary>
	/// 1级内每50层封印
	/// </summary>
	public int lockState;

	/// <summary>
	/// 当前1级内的所有50层是否通过
	/// </summary>
	/// <returns></returns>
	public bool IsCleaned()
	{
		// Only a value of exactly 1 counts as cleared; any other value does not.
		return lockState == 1;
	}
}
