using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 单宝可梦的UI信息
/// </summary>
public class UIInfo
{
    //宝可梦id
    public int pkmId;

    //头像icon
    public string iconName;

    //名字
    public string daldedorName;

    #region 经验相关............

    //老等级
    public int oldLevel;
    //新等级
    public int newLevel;

    //修改前经验
    public int oldExp;
    //老的最大经验
    public int expMaxOld;

    //当前经验
    public int curExp;
    //新的最大经验
    public int expMax;

    #endregion

    #region 血相关

    //老血
    public int oldHealth;
    //新血
    public int newHealth;

    #endregion

    //经验信息列表
    public List<ExpInfo> expInfos = new List<ExpInfo>();

    //升级获得的能力值
    public DaldedorAbility abilitiesUp;

    //获得双倍学习力
    public bool doubleAbilitiesUp;
    //获得翻倍经验
    public bool doubleExpUp;

    public bool ismaxstruggling;

    //经验等级是否提升
    public bool ExpUped()
    {
        // Any level gain counts, whatever the exp values, since the two values then belong to
        // different levels.
        return LevelUped() ? true : oldExp < curExp;
    }

    //等级是否提升
    public bool LevelUped()
    {
        return newLevel > oldLevel;
    }

    //经验比例
    public float ExpRate()
    {
        // Fill fraction of the exp bar; for example 30 of 120 gives 0.25. An expMax of 0 gives
        // infinity or NaN rather than an exception.
        return 1f * curExp / expMax;
    }
}   
