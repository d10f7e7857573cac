/*
 * Holds one achievement's definition and the player's progress on it as a serializable record,
 * with helpers that fill its reward lists from '#'-separated strings and copy one record into
 * another. Reward IDs and amounts are kept as parallel lists, and the amount string also sets the
 * point and diamond fields from its first two entries.
 */
using System;
using UnityEngine;
using System.Collections.Generic;


public enum AchiType
{
    daldedor = 0,
    box = 1,
    events = 2,
    fight = 3,
    missions = 4,
    USD = 5,
}

public enum PmType
{
    pmNum = 0,  // 已获得妖怪数量
    parNum,     // 获得妖怪数量
    high,       // 一度获得妖怪
    super,      // 二度获得妖怪
    ultra,      // 三度获得妖怪
    level,      // 已获得的等阶总和
    fullLevel,  // 0SS妖怪数量
    npc,        // 战胜NPC数量
    badgeNum,   // 获得徽章数量
    magicColor, // 获得百变怪种类
    mainMission,// 完成主线任务
    branchMission,// 完成支线任务
    energy1,    // 收到一次能量数量
    energy2,    // 赠送一次能量数量
    energy3,    // 一共收能量数量
    energy4,    // 一共赠送能量数量
    pmFish,     // 钓到普通妖怪
    pmFishEvo,  // 钓到进化妖怪
    pmFishSuper,// 钓到第二序列的超级妖怪
    box,        // 开盲目宝箱
    dollar,     // 获得小红包
    pokeBall,  // 拥有的精英球数量
    oldPokeBall,  // 拥有的妖怪球数量
    bulldozer, // 拥有的挖掘器数
    crackWater,  // 拥有的碎冰锤数
    playtitle,  //可解锁称号数
    push,       //点赞过的个数
    badgePoints,     //当前德芙值
    currentSealCount, //当前开启的封印数
    onlyCollectTarget, //某妖怪有No可收集
    playerUpTargetCount, //玩家妖怪成长目标数
    accumulateLogin, //累积上线，无间断
    inheritNumber,  //获得次数
    exchangeTime,  //兑换NFC时间
    incubation,      // 已开启的孵蛋位的数量
    evolutionNum,   // evolution count (AchievementTool)
}

[System.Serializable]
public class Achievement
{
    public int hashID;
    public AchiType type = AchiType.daldedor;
    public PmType pmType = PmType.pmNum;
    public bool isGet = false;
    public bool isTip = false;
    public String isGetTime;
    public int diamond = 0;
    public int point = 0;
    public String content = string.Empty;
    public String awardName = string.Empty;
    public String awardIcon = string.Empty;
    public int isShow = 0; // 0.不显示 1.显示 一直为0加用于数组占位 扩展用
    public int curNum = 0;
    public int totalNum = 0;
    public string idStr;
    public string amountStr;

    public List<int> awardIDList = new List<int>();
    public List<int> amountList = new List<int>();

    /// <summary>
    /// Appends each '#'-separated integer to awardIDList; the list is not cleared first, so a
    /// second call adds to the earlier entries.
    /// </summary>
    public void SetIDStr(string str)
    {
        ProcessStr(str, awardIDList);
    }

    /// <summary>
    /// Parses into amountList, then takes its first entry as point and its second as diamond; for
    /// example "100#5" gives point 100 and diamond 5. Fewer than two entries in amountList makes
    /// the index step throw.
    /// </summary>
    public void SetAmountStr(string str)
    {
        ProcessStr(str, amountList);
        point = amountList[0];
        diamond = amountList[1];
    }

    /// <summary>
    /// int.Parse throws on any piece that is not an integer, including the empty piece left by a
    /// leading, trailing or doubled '#'.
    /// </summary>
    void ProcessStr(string str, List<int> tempList)
    {
        string[] arr = str.Split('#');
        foreach (string i in arr)
        {
            int a = int.Parse(i);
            tempList.Add(a);
        }
    }

    /// <summary>
    /// Copies every field from am; the two lists are appended to rather than replaced, so the
    /// target should start with empty lists, as a freshly built Achievement does.
    /// </summary>
    public void CloneSelf(Achievement am)
    {
        hashID = am.hashID;

        type = am.type;
        pmType = am.pmType;
        isGet = am.isGet;
        isTip = am.isTip;
        isGetTime = am.isGetTime;
        diamond = am.diamond;
        point = am.point;
        content = am.content;
        awardName = am.awardName;
        awardIcon = am.awardIcon;
        isShow = am.isShow;
        curNum = am.curNum;
        totalNum = am.totalNum;
        idStr = am.idStr;
        amountStr = am.amountStr;

        for(int i = 0; i < am.awardIDList.Count; i++)
        {
            awardIDList.Add(am.awardIDList[i]);
        }
        for(int i = 0; i < am.amountList.Count; i++)
        {
            amountList.Add(am.amountList[i]);
        }
    }
        



}
