/*
 * Holds the chaos battle's current win streak and the team icon names shared between panels, and
 * passes reward lookups by victory count to a serialized reward table. Each reward pairs a
 * parallel id list with a num list.
 */
using System.Collections.Generic;
using UnityEngine;

public class DaldedorChoasBattleMgr : MonoSingleton<DaldedorChoasBattleMgr>
{
    [SerializeField]
    private DaldedorChoasBattleWinRewardDataMgr pkcbwrdmgr;
    [HideInInspector]
    public int victory = 0;
    [HideInInspector]
    public List<string> selfIconName = new List<string>();
    [HideInInspector]
    public List<string> enemyIconName = new List<string>();

    public DaldedorChoasBattleReward GetReward(int victorycount)
    {
        return pkcbwrdmgr.GetReward(victorycount);
    }
}
[System.Serializable]
public class DaldedorChoasBattleReward
{
    public int victorycount;
    public List<int> id = new List<int>();
    public List<int> num = new List<int>();
}
