using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Describes the Result in one battle.
/// </summary>
public class BattleResult
{
    /// <summary>
    /// The battle is win or lose.
    /// </summary>
    //true表示左边属于胜利方
    public bool leftWinner;

    /// <summary>
    /// The new pkms in battle result, including the captured pkms.
    /// </summary>
    public List<DaldedorData> newDaldedors = new List<DaldedorData>();

    /// <summary>
    /// The npc keys.
    /// </summary>
    public List<string> npcKeys = new List<string>();

    /// <summary>
    /// The award Ids.
    /// </summary>
    public List<int> awardIds = new List<int>();

    /// <summary>
    /// The award amounts.
    /// </summary>
    public List<int> awardAmounts = new List<int>();

    /// <summary>
    /// Provide the ui info which describes the pkm's info before battle ends.
    /// </summary>
    public List<UIInfo> uiInfos = new List<UIInfo>();

    /// <summary>
    /// Provide the ui info which describes the pkm's skill learned by level up.
    /// </summary>
    public List<GetNewSkillUIInfo> uiInfos2 = new List<GetNewSkillUIInfo>();

    /// <summary>
    /// Provide the ui info which describes the pkm's level up info.
    /// </summary>
    public List<LvUpInfo> uiInfos3 = new List<LvUpInfo>();

    /// <summary>
    /// Appends bar segments to each UIInfo's expInfos. After a level gain: the part of the old
    /// level, one full bar for each level in between, then the part of the new level. For example,
    /// level 5 to 8 gives segments for levels 5, 6, 7 and 8. Without a gain there is one segment.
    /// Entries are appended, so a second call duplicates them.
    /// </summary>
    public void CaculateExpInfos()
    {
        for (int i = 0, imax = uiInfos.Count; i < imax; i++)
        {
            UIInfo info = uiInfos[i];
            if (info.LevelUped())
            {
                info.expInfos.Add(new ExpInfo()
                    {
                        curLv   = info.oldLevel,
                        curExp  = info.oldExp,
                        maxExp  = info.expMaxOld
                    });



                //如果升级了
                DaldedorMgr mgr = DaldedorMgr.Instance;
                // Covers only levels strictly between old and new, so a gain of one level adds no
                // middle entry; levels with no database entry are skipped.
                for (int m = info.oldLevel + 1, n = info.newLevel; m < n; m++)
                {
                    DaldedorDataInDB data = mgr.GetDaldedorDataInDB(info.pkmId);
                    if (null != data)
                    {
                        //按照等级转换为需要的总经验值
                        int exp = mgr.GetExp(data.expRare, m, m + 1);
                        // A level passed through is shown as a full bar, so current and max are
                        // the same value.
                        info.expInfos.Add(new ExpInfo()
                        {
                            curLv   = m,
                            curExp  = exp,
                            maxExp  = exp
                        });
                    }
                }
                info.expInfos.Add(new ExpInfo()
                {
                    curLv   = info.newLevel,
                    curExp  = info.curExp,
                    maxExp  = info.expMax
                });
            }
            else
            {
                info.expInfos.Add(new ExpInfo()
                {
                    curLv   = info.oldLevel,
                    curExp  = info.curExp,
                    maxExp  = info.expMax
                });
            }
        }
    }

    /// <summary>
    /// 获得抓捕宝可梦
    /// </summary>
    public DaldedorData CapturedDaldedor()
    {
        // Throws when nothing was captured; check IsCaptureDaldedor first.
        return newDaldedors[0];
    }

    /// <summary>
    /// Use this function to check if there are more than one captured daldedor.
    /// </summary>
    public bool IsCaptureTooMore()
    {
        return newDaldedors.Count > 1;
    }

    /// <summary>
    /// Use this function to check if new Daldedor captured.
    /// </summary>
    public bool IsCaptureDaldedor()
    {
        return newDaldedors.Count > 0;
    }

    public bool IsGetNewSkill()
    {
        return uiInfos2.Count > 0;
    }
}
