/*
 * Hurts the pet that used the last skill by a share of the total damage that skill dealt, never
 * taking it below 1 health. The total and the user come from BattleMgr offline and from LBattleMgr
 * and RPCInBattle online, and the message is logged before the health change.
 */
using UnityEngine;
/// <summary>
/// 上一回合造成的伤害的几分之几会以HP的方式返回给BOSS 
/// </summary>
public class Buff_ReturnDam : BattleBuff {

    /// <summary>
    /// Share of the last skill's damage turned back on its user; 1 means the full amount.
    /// </summary>
    [SerializeField]
    float dmgScale = 1f;

    public override void Affect()
    {
        base.Affect();

        int lastSkillTotalDmgs = ((BattleMgr)BattleMgr.Instance).GetLastSkillTotalDmgs();

        BattlePkm actioner = ((BattleMgr)BattleMgr.Instance).GetLastSkillActioner();

        if (actioner != null)
        {
            // Rounds up: 45 damage at scale 0.25 is 11.25, so 12.
            int amount = Mathf.CeilToInt(lastSkillTotalDmgs * dmgScale);

            // Skipped at 1 health; otherwise clamped to health - 1, so with 8 health a 12-point
            // hit becomes 7.
            if (actioner.health - 1 > 0)     // 安全测试
            {
                amount = Mathf.Clamp(amount, 0, actioner.health - 1);
                if (amount > 0)
                {
                    BattleMsg.Log(string.Format(Localization.Get("k5049"),
                        actioner.pkmName , SkillDataMgr.Instance.GetData(HashId()).GetName() , amount));
                    actioner.ChangeHealth(-amount);
                }
            }
        }
    }

    public override void LAffect()
    {
        base.LAffect();

        int lastSkillTotalDmgs = LBattleMgr.Instance.lastTotalDmgs;

        LBattlePkm actioner = RPCInBattle.Instance.GetLastSkillActioner();

        if (actioner != null)
        {
            int amount = Mathf.CeilToInt(lastSkillTotalDmgs * dmgScale);

            if (actioner.health - 1 > 0)     // 安全测试
            {
                amount = Mathf.Clamp(amount, 0, actioner.health - 1);
                if (amount > 0)
                {
                    RPCInBattle.Instance.SyncBattleMsgLog2(
                        string.Format(Localization.Get("k5049"),
                        actioner.pkmName, SkillDataMgr.Instance.GetData(HashId()).GetName(), amount));
                    actioner.ChangeHP(-amount);
                }
            }
        }
    }

}
