/*
 * Pins the target on the field and drains it each tick: Affect clears switchAble and fixes the
 * per-tick damage, Tick deals it and logs it with the k5051 format, and End sets switchAble back.
 * target0 with Tick and End serves offline play, target1 with the L-methods online play through
 * SetSwitchAble and ChangeHP.
 */
using UnityEngine;

/// <summary>
/// 无法被替换下场 且回合末掉血
/// </summary>
public class Buff_Shackles : BattleBuff
{

    BattlePkm target0;
    LBattlePkm target1;

    /// <summary>
    /// Per-tick damage, computed once on application and afterwards only ever lowered by the clamp
    /// in the tick.
    /// </summary>
    int dmg = 0;

    static string TipsFormat
    {
        get
        {
            return Localization.Get("k5051");
        }
    }

    void OnDestroy()
    {
        target0 = null;
        target1 = null;
        Release();
    }

    public override void Affect()
    {
        target0 = Target();
        if (target0 == null)
        {
            lifeTime = 0;
            return;
        }

        target0.switchAble = false;
        // One sixteenth of max health rounded down, at least 1: max health 200 gives 12, max
        // health 10 gives 1.
        dmg = Mathf.FloorToInt(target0.maxHealth * 1f / 16f);
        if (dmg < 1)
        { dmg = 1; }
    }

    public override void Tick()
    {
        if (target0 == null)
        {
            lifeTime = 0;
            return; 
        }

        if (target0.health - 1 > 0)     // 安全测试
        {
            // The clamp writes back into dmg, so a low target keeps the smaller value: dmg 12 at 5
            // health becomes 4 for this and every later tick. At 1 health nothing is dealt.
            dmg = Mathf.Clamp(dmg, 0, target0.health - 1);
            if (dmg > 0)
            {
                target0.ChangeHealth(-dmg);
                BattleMsg.Log(target0.left, string.Format(TipsFormat, target0.pkmName, dmg));
            }
        }

        base.Tick();
    }

    /// <summary>
    /// Switching is allowed again only if a target was captured on application.
    /// </summary>
    public override void End()
    {
        if (target0 != null)
        {
            target0.switchAble = true;
        }      
    }




    public override void LAffect()
    {
        target1 = LTarget();
        if (target1 == null)
        {
            lifeTime = 0;
            return;
        }

        target1.SetSwitchAble(false);
        dmg = Mathf.FloorToInt(target1.maxHealth * 1f / 16f);
        if (dmg < 1)
        { dmg = 1; }
    }

    public override void LTick()
    {
        if (target1 == null)
        {
            lifeTime = 0;
            return;
        }

        if (target1.health - 1 > 0)     // 安全测试
        {
            dmg = Mathf.Clamp(dmg, 0, target1.health - 1);
            if (dmg > 0)
            {
                target1.ChangeHP(-dmg);
                RPCInBattle.Instance.SyncBattleMsgLog(target1.sceneLeft, string.Format(TipsFormat, target1.pkmName, dmg));
            }
        }

        base.LTick();
    }

    public override void LEnd()
    {
        if(target1 != null)
        {
            target1.SetSwitchAble(true);
        }       
    }

}
