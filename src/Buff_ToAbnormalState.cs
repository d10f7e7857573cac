using UnityEngine;

/// <summary>
/// 给目标施加异常状态 睡眠 中毒 麻痹 灼烧
/// </summary>
public class Buff_ToAbnormalState : BattleBuff
{
    [SerializeField]
    AbnormalState abnormalState;

    public override void Affect()
    {
        BattlePkm targetPoke = Target();

        // Like the online version, this checks targetPoke for null.
        if(targetPoke != null && targetPoke.CanToAbnormalState(abnormalState))
            targetPoke.SetAbnormalState(abnormalState);

    }


    public override void LAffect()
    {
        LBattlePkm targetPoke = LTarget();

        if (targetPoke != null && targetPoke.CanToAbnormalState(abnormalState))
            targetPoke.SetAbnormalState(abnormalState);
    }
}
