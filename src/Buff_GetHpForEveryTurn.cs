/*
 * Each tick, drains a slice of the target's max health and, for the Absorption way, gives the same
 * amount to the pet that used the last skill. Affect captures the target and that user once,
 * guarded by init, and ends the buff at once with a no-effect log when either is missing or in the
 * bag, or when the skill hash and target attribute match the fixed exception pair. Tick rechecks
 * those same conditions every turn, and the drain never takes the target below 1 health. The
 * online methods mirror this through LTarget, RPCInBattle and ChangeHP.
 */
using UnityEngine;

public class Buff_GetHpForEveryTurn : BattleBuff
{
    public enum UseWay
    {
        Absorption,     // 对方减hp，施法者加hp
        ReduceOther,    // 仅对方减少hp
    }

    public UseWay way;
    public float HpPrecent;     // 百分之几的hp 会用除法


    //技能释放者
	BattlePkm atker0;
    BattlePkm defer0;

    LBattlePkm atker1;
    LBattlePkm defer1;

    /// <summary>
    /// Guards Affect and LAffect so the pets are captured only on the first call.
    /// </summary>
    bool init = false;

    void OnDestory()
    {
        atker0 = null;
        defer0 = null;
        atker1 = null;
        defer1 = null;
        Release();
    }

    public override void Affect()
    {
        if (init)
            return;
        init = true;

        defer0 = Target();
        atker0 = BattleMgr.Instance.GetLastSkillActioner();

        if (defer0 == null || atker0 == null || defer0.inBag || atker0.inBag
            || (HashId() == 1025 && defer0.attribute == 1))   // 如果trickroom对自家草系宠物生效 取消该宠物的hp减少debuff
        {
            BattleMsg.Log(Localization.Get("k5048"));                //效果无效
            // Sets the remaining lifetime to zero so the buff does not run on.
            lifeTime = 0;
            return;
        }
    }


    public override void Tick()
    {
        if (defer0 == null || atker0 == null || defer0.inBag || atker0.inBag
             || (HashId() == 1025 && defer0.attribute == 1))   // 如果trickroom对自家草系宠物生效 取消该宠物的hp减少debuff
        {
            // Checked again every tick, so the drain stops as soon as either pet is in the bag.
            lifeTime = 0;
            return;
        }

        int amountN = defer0.maxHealth;

        // HpPrecent works as a divisor: max health 160 with HpPrecent 8 drains floor(20.0) = 20
        // per tick.
        float amountF = amountN * 1f / HpPrecent;

        int amount = Mathf.FloorToInt(amountF);

        // A target at 1 health is skipped, and the clamp keeps at least 1 health: with 15 health a
        // drain of 20 becomes 14.
        if (defer0.health - 1 > 0)     // 安全测试
        {
            amount = Mathf.Clamp(amount, 0, defer0.health - 1);
            if (amount > 0)
            {
                defer0.ChangeHealth(-amount);
                // The user is healed by the clamped amount, not the unclamped one.
                if (way == UseWay.Absorption)
                {
                    atker0.ChangeHealth(amount);
                }
            }
        } 

        base.Tick();
    }



    public override void LAffect()
    {
        if (init)
            return;
        init = true;

        defer1 = LTarget();
        atker1 = RPCInBattle.Instance.GetLastSkillActioner();

        if (defer1 == null || atker1 == null
            || defer1.inBag || atker1.inBag
            || (HashId() == 1025 && defer1.attribute == 1))   // 如果trickroom对自家草系宠物生效 取消该宠物的hp减少debuff
        {
            RPCInBattle.Instance.SyncBattleMsgLog2(Localization.Get("k5048"));                //效果无效
            lifeTime = 0;
            return;
        }
    }


    public override void LTick()
    {
        if (defer1 == null || atker1 == null
            || defer1.inBag || atker1.inBag
            || (HashId() == 1025 && defer1.attribute == 1))   // 如果trickroom对自家草系宠物生效 取消该宠物的hp减少debuff
        {
            lifeTime = 0;
            return;
        }

        int amountN = defer1.maxHealth;

        float amountF = amountN * 1f / HpPrecent;

        int amount = Mathf.FloorToInt(amountF);

        if (defer1.health - 1 > 0)     // 安全测试
        {
            amount = Mathf.Clamp(amount, 0, defer1.health - 1);
            if (amount > 0)
            {
                defer1.ChangeHP(-amount);
                if (way == UseWay.Absorption)
                {
                    atker1.ChangeHP(amount);
                }
            }
        }

        base.Tick();
    }    


}
