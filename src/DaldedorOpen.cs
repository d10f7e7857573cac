using System;
using System.Xml.Serialization;

/// <summary>
/// 遮罩物
/// </summary>
[Serializable]
public class DaldedorOpen
{
	//	解锁 ：0 - 未解锁、1 - 解锁、2 - 已收集
	public const int Lock = 0;
	/// <summary>
	/// Values of flag; they rise with progress from locked to unlocked to owned.
	/// </summary>
	public const int UnLocked = 1;
	public const int Owned = 2;

    public int hashId;
    public int flag = 0;
}
