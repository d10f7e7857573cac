/*
 * Stops the target's stat ranks from being lowered while the buff lasts by clearing canSubValue on
 * its ModifyRanks, and sets the flag again once the lifetime runs out.
 */
using UnityEngine;

/// <summary>
/// 保存能力情况 冰雪秘术（冰雪亲和” 的效果，无限延长该宠拍下的能力变化效果）
/// 如果有施加ModifyRanks的buff 使其无效  
/// </summary>
public class Buff_SaveState : BattleBuff
{

    public override void Affect()
    {
        base.Affect();

        BattleMsg.Log(string.Format(Localization.Get("k5050"), lifeTime));

        Target().GetModifyRanks().canSubValue = false;
    }


    public override void Tick()
    {
        base.Tick();

        // Checked after the base tick, so the flag comes back on the tick that leaves lifeTime at
        // zero or below.
        if (lifeTime <= 0)
            Target().GetModifyRanks().canSubValue = true;
    }


    public override void LAffect()
    {
        // Online, the flag is set before the log line and before the base call, the reverse of the
        // offline order.
        LTarget().GetModifyRanks().canSubValue = false;

        RPCInBattle.Instance.SyncBattleMsgLog2(string.Format(Localization.Get("k5050"), lifeTime)); //保存{0}回合状态

        base.LAffect();
    }


    public override void LTick()
    {
        base.LTick();
        if(lifeTime <= 0)
            LTarget().GetModifyRanks().canSubValue = true;
    }
}
