/*
 * Locks the target into a forced skill for a random 2 or 3 turns, then tries to inflict
 * abnormalState when the buff ends. Affect sets the lifetime and asks the player, or RPCInBattle
 * online, to force the skill identified by this buff's HashId; End applies the state only if the
 * target is still on the field and CanToAbnormalState allows it.
 */
using System;
using UnityEngine;

/// <summary>
/// 无视需缠buff优先度，至少持续施加两回合，并在第三回合施加状态
/// </summary>
public class Buff_KeeponBuff : BattleBuff
{
    [SerializeField]
    private AbnormalState abnormalState;

    /// <summary>
    /// 添加现有buff后3回合，色诱buff-需缠buff后3回合
    /// </summary>
    public override void Affect()
    {
        BattlePkm targetPoke = Target();
        if (targetPoke == null || targetPoke.inBag)
        {
            return;
        }
        // Random.Range with int bounds excludes the upper bound, so lifeTime is 2 or 3.
        lifeTime = UnityEngine.Random.Range(2, 4);

        // The forced count is one less than the lifetime, so 1 or 2, and HashId() fills two
        // argument positions.
        targetPoke.player.SetForceSkill(HashId(), targetPoke.inBagIndex, this.LifeTime() - 1, HashId());
    }

    /// <summary>
    /// buff结束上对应状态
    /// </summary>
    public override void End()
    {
        BattlePkm targetPoke = Target();
        if (targetPoke == null || targetPoke.inBag)
        {
            return;
        }

        // If CanToAbnormalState refuses, the buff ends without applying anything.
        if (targetPoke.CanToAbnormalState(this.abnormalState))
        {
            targetPoke.SetAbnormalState(this.abnormalState);
        }
    }


    public override void LAffect()
    {
        LBattlePkm targetPoke = LTarget();
        if (targetPoke == null || targetPoke.inBag)
        {
            return;
        }
        lifeTime = UnityEngine.Random.Range(2, 4);

        RPCInBattle.Instance.SetForceSkill(targetPoke.playerId, HashId(), targetPoke.inBagIndex, lifeTime - 1, HashId());
    }

    public override void LEnd()
    {
        LBattlePkm targetPoke = LTarget();
        if (targetPoke == null || targetPoke.inBag)
        {
            return;
        }

        if (targetPoke.CanToAbnormalState(this.abnormalState))
        {
            targetPoke.SetAbnormalState(this.abnormalState);
        }

    }
}
