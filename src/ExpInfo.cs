using UnityEngine;

/// <summary>
/// 经验信息
/// </summary>
public class ExpInfo
{
    //当前等级
    public int curLv;
    //当前经验
    public int curExp;
    //下一级当前最大经验
    public int maxExp;
}
