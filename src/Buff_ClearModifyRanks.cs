/*
 * Resets one sign of a pet's stat-rank modifiers to zero: with upOrDown true it zeroes each
 * negative rank, with it false each positive rank, across ATK, DEF, SATK, SDEF, SPE, CRI and DEX.
 * Affect and LAffect differ only in reaching the ModifyRanks through Target() or LTarget(); both
 * run the base method first. Ranks of the other sign and ranks already at zero are left as they
 * are.
 */
using UnityEngine;

/// <summary>
/// 清除宠物的debuff效果 如果正向 就是 多给与1跳正向能力值debuff效果为正 
/// </summary>
public class Buff_ClearModifyRanks : BattleBuff {

    /// <summary>
    /// 正向还是负向清除
    /// </summary>
    [SerializeField]
    bool upOrDown = false;

    public override void Affect()
    {
        base.Affect();

        ModifyRanks targetModifyRanks = Target().GetModifyRanks();

        // True picks the helper that lifts lowered ranks, false the one that drops raised ranks:
        // ATK -2 and DEF +1 become ATK 0, DEF +1 when true, and ATK -2, DEF 0 when false.
        if (upOrDown)
        {
            ClearDownModifyRanksDown(targetModifyRanks);
        }
        else
        {
            ClearDownModifyRanksUp(targetModifyRanks);
        }

    }

    public override void LAffect()
    {
        base.LAffect();

        ModifyRanks targetModifyRanks = LTarget().GetModifyRanks();

        if (upOrDown)
        {
            ClearDownModifyRanksDown(targetModifyRanks);
        }
        else
        {
            ClearDownModifyRanksUp(targetModifyRanks);
        }
    }


    /// <summary>
    /// down到最上方的
    /// </summary>
    private void ClearDownModifyRanksDown(ModifyRanks modifyRanks)
    {
        // Each rank is checked on its own, so only values below zero change.
        if (modifyRanks.ATK < 0)
        {
            modifyRanks.ATK = 0;
        }
        if (modifyRanks.DEF < 0)
        {
            modifyRanks.DEF = 0;
        }
        
        if (modifyRanks.SATK < 0)
        {
            modifyRanks.SATK = 0;
        }
        
        if (modifyRanks.SDEF < 0)
        {
            modifyRanks.SDEF = 0;
        }
        
        if (modifyRanks.SPE < 0)
        {
            modifyRanks.SPE = 0;
        }
        if (modifyRanks.CRI < 0)
        {
            modifyRanks.CRI = 0;
        }
        if (modifyRanks.DEX < 0)
        {
            modifyRanks.DEX = 0;
        }       
    }

    /// <summary>
    /// 清除增益
    /// </summary>
    private void ClearDownModifyRanksUp(ModifyRanks modifyRanks)
    {
        // Mirror of the helper above: only values above zero are reset.
        if(modifyRanks.ATK > 0)
        {
            modifyRanks.ATK = 0;
        }
        if (modifyRanks.DEF > 0)
        {
            modifyRanks.DEF = 0;
        }
        
        if (modifyRanks.SATK > 0)
        {
            modifyRanks.SATK = 0;
        }
        
        if (modifyRanks.SDEF > 0)
        {
            modifyRanks.SDEF = 0;
        }
        
        if (modifyRanks.SPE > 0)
        {
            modifyRanks.SPE = 0;
        }
        if (modifyRanks.CRI > 0)
        {
            modifyRanks.CRI = 0;
        }
        if (modifyRanks.DEX > 0)
        {
            modifyRanks.DEX = 0;
        } 
    }

}
