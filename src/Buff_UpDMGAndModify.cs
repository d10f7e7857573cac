/*
 * Raises the target's stat ranks when applied and, after nextRound ticks, writes the flat bonus
 * dmgPoint into the target's appendNum slot for battleProp until the buff ends. The offline and
 * online paths differ only in using Target() or LTarget().
 */
using UnityEngine;
/// <summary>
/// 上升技能伤害并同时增加能力值
/// </summary>
public class Buff_UpDMGAndModify : BattleBuff {

    /// <summary>
    /// 影响的能力值
    /// </summary>
    [SerializeField]
    ModifyRanks modifyRanks;
    /// <summary>
    /// 第几种技能
    /// </summary>
    [SerializeField]
    BattleProp battleProp;
    /// <summary>
    /// 伤害点数
    /// </summary>
    [SerializeField]
    int dmgPoint;
    /// <summary>
    /// 下几回合
    /// </summary>
    [SerializeField]
    int nextRound = 1;

    public override void Affect()
    {
        base.Affect();
        BattlePkm targetPoke = Target();
        targetPoke.ModifyRanksAddValue(modifyRanks);
    }

    public override void Tick()
    {
        base.Tick();
        // The counter runs after base.Tick: with nextRound 1 the bonus is set on the first tick,
        // with 2 on the second, and it is rewritten on every tick after that.
        nextRound--;

        if (nextRound <= 0)
        {
            BattlePkm targetPoke = Target();
            // appendNum is indexed by the integer value of battleProp.
            targetPoke.appendNum[(int)battleProp] = dmgPoint;
        }
    }

    public override void End()
    {
        base.End();

        BattlePkm targetPoke = Target();
        // Resets the slot to 0 rather than to any earlier value; the rank changes made on
        // application are not undone here.
        targetPoke.appendNum[(int)battleProp] = 0;
    }


    public override void LAffect()
    {
        base.LAffect();
        LBattlePkm targetPoke = LTarget();
        targetPoke.ModifyRanksAddValue(modifyRanks);
    }
    public override void LTick()
    {
        base.LTick();
        nextRound--;

        if (nextRound <= 0)
        {
            LBattlePkm targetPoke = LTarget();
            targetPoke.appendNum[(int)battleProp] = dmgPoint;
        }
    }
    public override void LEnd()
    {
        base.LEnd();
        LBattlePkm targetPoke = LTarget();
        targetPoke.appendNum[(int)battleProp] = 0;
    }

}
