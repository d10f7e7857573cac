/*
 * Clears the abnormal state of every pet on the target's side, not just the target itself.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 清除所有异常状态    冰封攻击（解除所有异常状态）
/// </summary>
public class Buff_RemoveAllAbs : BattleBuff
{
    public override void Affect()
    {
        BattlePkm targetPoke = Target();
        if(targetPoke == null)
            return;

        // Offline uses BattlePkm.GetAll for the target's side, online LBattleMgr.GetPkmsInTeam2
        // for its team; the count is read once before the loop.
        List<BattlePkm> pkms = BattlePkm.GetAll(targetPoke.left, false , false);
        for (int i = 0, j = pkms.Count; i < j; i++)
        {
            BattlePkm p = pkms[i];
            // Only pets that currently have a state are reset.
            if (p.abnormal != AbnormalState.None)
                p.SetAbnormalState(AbnormalState.None);
        }
    }


    public override void LAffect()
    {
        LBattlePkm targetPoke = LTarget();
        if (targetPoke == null)
            return;

        List<LBattlePkm> pkms = LBattleMgr.Instance.GetPkmsInTeam2(targetPoke.teamLeft);
        for (int i = 0, j = pkms.Count; i < j; i++)
        {
            LBattlePkm p = pkms[i];
            if (p.abnormal != AbnormalState.None)
                p.SetAbnormalState(AbnormalState.None);
        }
    }


}
