/*
 * Identifies one daldedor in battle by side, bag index and player, and collects the damage entries
 * dealt to it. The int player id finds scene BattlePkm objects, while the NetworkPlayer id asks
 * LBattleMgr for an LBattlePkm. GetControl chooses between the two by scene name. Both ids keep
 * their default values until their setters run, so set them before any lookup.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 左半边宝可梦相关类
/// </summary>
[System.Serializable]
public class LeftPairTarget
{
    #region 属性相关................................

    //左边宝可梦
    public bool left                        = false;

    private int playerId;

    private NetworkPlayer playerId2;

    //宝可梦序号
    public int target                       = -1;

    public void SetPlayerId(int id)
    {
        playerId = id;
    }

    public int GetPlayerId()
    {
        return playerId;
    }

    public void SetPlayerId2(NetworkPlayer id)
    {
        playerId2 = id;
    }

    public NetworkPlayer GetPlayerId2()
    {
        return playerId2;
    }
    #endregion

    public List<DmgInfo> skDmgs = new List<DmgInfo>();

    //得到伤害值总数
    public int GetTotalDmgs()
    {
        // skDmgs is public and may be set to null, which counts as a total of 0.
        if (null != skDmgs)
        {
            int totalDmg = 0;
            for (int i = 0, imax = skDmgs.Count; i < imax; i++)
            {
                DmgInfo info = skDmgs[i];
                totalDmg += info.dmgAmount;
            }
            return totalDmg;
        }
        return 0;
    }

    public LBattlePkm GetBattlePkmInTeam()
    {
        // This path uses playerId2, not the int playerId.
        return MonoSingleton<LBattleMgr>.Instance.GetPkmInTeam(playerId2, left, target);
    }

    //得到宝可梦战斗实例
    public BattlePkm GetBattleDaldedor()
    {
        // FindObjectsOfType scans the loaded scene on every call, and the first BattlePkm matching
        // side, slot and int player id is returned.
        BattlePkm[] daldedors = GameObject.FindObjectsOfType<BattlePkm>();
        for (int i = 0, imax = daldedors.Length; i < imax; i++)
        {
            BattlePkm bp = daldedors[i];
            if (null != bp && bp.left == this.left && bp.inBagIndex == this.target && bp.playerId == playerId)
                return bp;
        }
        return null;
    }

    //得到控制类
    public FightElvesControl GetControl()
    {
        // The scene named Play uses scene BattlePkm instances; every other scene looks the daldedor
        // up through LBattleMgr.
        if (Application.loadedLevelName == "Play")
        {
            BattlePkm bp = GetBattleDaldedor();
            return (null != bp) ? bp.controller : null;
        }
        else
        {
            LBattlePkm lbp = GetBattlePkmInTeam();
            return (null != lbp) ? lbp.controller : null;
        }
    }
}
