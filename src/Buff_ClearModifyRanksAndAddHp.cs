/*
 * Zeroes every negative stat rank of the target while leaving positive ones, then heals it by
 * maxHealth / addHpNum, offline through ChangeHealth and online through ChangeHP.
 */
using UnityEngine;

/// <summary>
/// 清除宠物的常规debuff效果 并恢复宠物一半的HP
/// </summary>
public class Buff_ClearModifyRanksAndAddHp : BattleBuff {
    
    /// <summary>
    /// Divisor of max health for the heal: 1 heals the full max health, 2 half of it; it must not
    /// be zero, since integer division by zero throws.
    /// </summary>
    [SerializeField]
    int addHpNum = 1;

    public override void Affect()
    {
        base.Affect();

        ModifyRanks targetModifyRanks = Target().GetModifyRanks();

        ClearDownModifyRanks(targetModifyRanks);

        // Integer division truncates: maxHealth 151 with addHpNum 2 heals 75.
        Target().ChangeHealth(Target().maxHealth / addHpNum);
    }

    public override void LAffect()
    {
        base.LAffect();

        ModifyRanks targetModifyRanks = LTarget().GetModifyRanks();

        ClearDownModifyRanks(targetModifyRanks);

        LTarget().ChangeHP(LTarget().maxHealth / addHpNum);
    }


    /// <summary>
    /// 清除下降能力
    /// </summary>
    private void ClearDownModifyRanks(ModifyRanks modifyRanks)
    {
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

}
