/*
 * Adds the configured stat-rank changes to the target only if its attribute equals battleProp, and
 * then only with probability buffOdds.
 */
using UnityEngine;

/// <summary>
/// 宠物筛选性能力值修改Buff 如果宠物的属性为BattleProp就增加相应的能力值
/// </summary>
public class Buff_ModifyFilterAttr : BattleBuff
{
    /// <summary>
    /// 宠物的某种属性
    /// </summary>
    [SerializeField]
    BattleProp battleProp;
    /// <summary>
    /// 能力值改变的变量
    /// </summary>
    [SerializeField]
    ModifyRanks modifyRanks;

    /// <summary>
    /// 触发概率 某个属性的宠物独有的buff
    /// </summary>
    [SerializeField]
    [Range(0f,1f)]
    float buffOdds = 1f;

    public override void Affect()
    {
        base.Affect();

        BattlePkm targetPoke = Target();
        // Random.value lies in [0, 1], so buffOdds 1 always passes and 0.3 passes about three
        // times in ten; a pet of another attribute never gets the ranks.
        if (targetPoke != null && targetPoke.attribute == (int)battleProp && Random.value <= buffOdds)
            targetPoke.ModifyRanksAddValue(modifyRanks);
    }


    public override void LAffect()
    {
        base.LAffect();       
        LBattlePkm targetPoke = LTarget();
        if (targetPoke != null && targetPoke.attribute == (int)battleProp && Random.value <= buffOdds)
            targetPoke.ModifyRanksAddValue(modifyRanks);
    }
}
