/*
 * Adds the configured modifyRanks to the target's stat ranks once, when the buff is applied.
 */
using UnityEngine;

// 效果只来源于技能释放者，没有反复叠加的问题 将属性加到宠物身上
public class Buff_RanksModifier : BattleBuff
{

    //不断修改目标战斗宠物的能力值
    [SerializeField]
    ModifyRanks modifyRanks;

    void OnDestroy()
    {
        modifyRanks = null;
        Release();
    }

	public override void Affect ()
    {
        BattlePkm target = Target();
        // With no target the lifetime is zeroed so the buff does not persist.
        if (target == null)
        {
            lifeTime = 0;
            return;
        }

        target.ModifyRanksAddValue(modifyRanks);
    }


    public override void LAffect()
    {
        LBattlePkm target = LTarget();
        if (target == null)
        {
            lifeTime = 0;
            return;
        }
        target.ModifyRanksAddValue(modifyRanks);
    }


}
