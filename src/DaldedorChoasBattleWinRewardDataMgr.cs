/*
 * ScriptableObject table of chaos battle rewards, searched one entry at a time by victory count.
 */
using System.Collections.Generic;
using UnityEngine;

public class DaldedorChoasBattleWinRewardDataMgr : ScriptableObject
{
    public static DaldedorChoasBattleWinRewardDataMgr Instance;
    [SerializeField]
    private List<DaldedorChoasBattleReward> daldedorchoasbattlereward = new List<DaldedorChoasBattleReward>();


    /// <summary>
    /// Returns the first entry whose victorycount equals index, or null when none matches; the
    /// result panel treats null as no reward for that streak.
    /// </summary>
    public DaldedorChoasBattleReward GetReward(int index)
    {
        for (int i = 0, imax = daldedorchoasbattlereward.Count; i < imax; i++)
        {
            if (index == daldedorchoasbattlereward[i].victorycount)
            {
                return daldedorchoasbattlereward[i];
            }
        }
        return null;
    }
}
