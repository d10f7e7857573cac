/*
 * Each tick, either adjusts health between the target and the pet that used the last skill or
 * heals the target, as chosen by buffWay. Affect caches the last skill's user in actioner0 for
 * offline play and LAffect caches it in actioner1 for online play; Tick and LTick dispatch on
 * buffWay to averaging, cutting the target down to the user's health, a fixed heal based on max
 * health, or a heal based on the last skill's total damage. Each branch skips pets that are null,
 * dead or in the bag, heal lines are logged with the k5047 format, and the heal amount is kept in
 * hpUp between ticks.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 每回合根据双方的血量进行一定的处理
/// </summary>
public class Buff_ForCountHp : BattleBuff
{
    /// <summary>
    /// 让dot对象的血量和施法者的血量平均
    /// </summary>
    BattlePkm actioner0;
    /// <summary>
    /// Online counterpart of actioner0, set in LAffect; the offline Same and ReduceToSame use a
    /// local of the same name for the target instead.
    /// </summary>
    LBattlePkm actioner1;

    /// <summary>
    /// 用于存储第一回合的血量
    /// 用于后面回合加血
    /// </summary>
    int hpUp = 0;
    /// <summary>
    /// Fraction used by the heal branches: of max health for GetSelfHpForTenTurn, of the last
    /// skill's damage for AttackAndGetHp.
    /// </summary>
    [SerializeField]
    float percentNum = 1f;

    /// <summary>
    /// 根据method决定出现的结果
    /// </summary>
    [SerializeField]
    BuffWay buffWay;


    static string HPUpTipsFormat
    {
        get
        {
            return Localization.Get("k5047");
        }
    }



    void OnDestroy()
    {
        actioner0 = null;
        actioner1 = null;
        Release();
    }

    public override void Affect()
    {
        // The user is captured once on application, so later ticks keep using that pet even after
        // other skills are used.
        actioner0 = ((BattleMgr)BattleMgr.Instance).GetLastSkillActioner();
    }
    public override void Tick()
    {
        // None and any unknown value do nothing here but still let base.Tick run.
        switch (buffWay)
        {
            case BuffWay.Same:
                Same();
                break;
            case BuffWay.ReduceToSame:
                ReduceToSame();
                break;
            case BuffWay.GetSelfHalfHp:
                GetSelfHalfHp();
                break;
            case BuffWay.GetSelfHpForTenTurn:
                GetSelfHpForTenTurn();
                break;
            case BuffWay.AttackAndGetHp:
                AttackAndGetHp();
                break;
            case BuffWay.None:
                break;
            default:
                break;
        }

        base.Tick();
    }

    /// <summary>
    /// 平均双方的血量
    /// </summary>
    private void Same()
    {
        BattlePkm actioner1 = Target();

        if (actioner1 == null || actioner0 == null
            || actioner1.inBag || actioner1.deaded
            || actioner0.deaded || actioner0.inBag)
            return;

        BattlePkm.AverageHealth(new List<BattlePkm>() { actioner0, actioner1 });
    }
    /// <summary>
    /// 对方血量减去施法者的血量 如果
    /// </summary>
    private void ReduceToSame()
    {
        BattlePkm actioner1 = Target();

        if (actioner1 == null || actioner0 == null
            || actioner1.inBag || actioner1.deaded
            || actioner0.deaded || actioner0.inBag)
            return;

        // Only ever lowers the target: target 120 and user 80 give a delta of 40 and the target
        // drops to 80; at or below the user's health nothing happens.
        int dmgDelta = actioner1.health - actioner0.health;//被减少了多少血量

        if (dmgDelta > 0)
            actioner1.ChangeHealth(-dmgDelta);

    }
    /// <summary>
    /// 获得自身的？%的血量
    /// </summary>
    private void GetSelfHalfHp()
    {
        // Forces the fraction to one half before sharing the fixed-heal logic; since hpUp is
        // cached on first use, the half is taken of max health at that first tick.
        if (percentNum != 0.5f)
            percentNum = 0.5f;

        GetSelfHpForTenTurn();
    }

    /// <summary>
    /// 自身血量10%
    /// </summary>
    private void GetSelfHpForTenTurn()
    {
        BattlePkm defer = Target();

        // A target at full health gets no heal and no log line.
        if (defer == null || defer.health == defer.maxHealth
            || defer.deaded || defer.inBag)
            return;

        // hpUp is computed once and then reused on every tick: max health 200 with percentNum 0.1
        // heals 20 each time, and a result below 1 becomes 1.
        if (hpUp == 0)
        {
            hpUp = Mathf.RoundToInt(defer.maxHealth * percentNum);
            if (hpUp < 1)
                hpUp = 1;
        }
        defer.ChangeHealth(hpUp);

        BattleMsg.Log(defer.left, string.Format(HPUpTipsFormat, defer.pkmName, hpUp));
    }

    /// <summary>
    /// 获得上一轮战斗伤害的总和的？％
    /// </summary>
    private void AttackAndGetHp()
    {
        BattlePkm defer = Target();

        if (defer == null || defer.health == defer.maxHealth
            || defer.deaded || defer.inBag)
            return;

        // Recomputed every tick from the last skill's total damage: 60 damage with percentNum 0.25
        // heals 15, and zero damage still heals the minimum of 1.
        hpUp = Mathf.RoundToInt(((BattleMgr)BattleMgr.Instance).GetLastSkillTotalDmgs() * percentNum);

        if (hpUp < 1)
            hpUp = 1;

        defer.ChangeHealth(hpUp);

        BattleMsg.Log(defer.left, string.Format(HPUpTipsFormat, defer.pkmName, hpUp));

    }




    //--------------------------------------- 以下是联机逻辑
    public override void LAffect()
    {
        // Only the online user is captured here; actioner0 is not set on this path.
        actioner1 = RPCInBattle.Instance.GetLastSkillActioner();
    }

    public override void LTick()
    {
        switch (buffWay)
        {
            case BuffWay.Same:
                LSame();
                break;
            case BuffWay.ReduceToSame:
                LReduceToSame();
                break;
            case BuffWay.GetSelfHalfHp:
                LGetSelfHalfHp();
                break;
            case BuffWay.GetSelfHpForTenTurn:
                LGetSelfHpForTenTurn();
                break;
            case BuffWay.AttackAndGetHp:
                LAttackAndGetHp();
                break;
            case BuffWay.None:
                break;
            default:
                break;
        }

        base.LTick();
    }



    private void LSame()
    {
        LBattlePkm target = LTarget();

        if (target == null || actioner1 == null
            || target.inBag || target.deaded
            || actioner1.deaded || actioner1.inBag)
            return;

        RPCInBattle.Instance.AverageHealth(new List<LBattlePkm>() { actioner1, target });
    }

    private void LReduceToSame()
    {
        LBattlePkm target = LTarget();

        if (target == null || actioner1 == null
            || target.inBag || target.deaded
            || actioner1.deaded || actioner1.inBag)
            return;

        int dmgDelta = target.health - actioner1.health;//被减少了多少血量

        if (dmgDelta > 0)
            target.ChangeHP(-dmgDelta);

    }

    private void LGetSelfHalfHp()
    {
        if (percentNum != 0.5f)
            percentNum = 0.5f;

        LGetSelfHpForTenTurn();
    }

    private void LGetSelfHpForTenTurn()
    {
        LBattlePkm defer = LTarget();

        if (defer == null || defer.health == defer.maxHealth
            || defer.deaded || defer.inBag)
            return;

        if (hpUp == 0)
        {
            hpUp = Mathf.RoundToInt(defer.maxHealth * percentNum);
            if (hpUp < 1)
                hpUp = 1;
        }

        defer.ChangeHP(hpUp);

        // Passes whether the pet's team side equals RoomMgr.left as the side flag for the synced
        // log line.
        RPCInBattle.Instance.SyncBattleMsgLog(defer.teamLeft == RoomMgr.left, string.Format(HPUpTipsFormat, defer.pkmName, hpUp));
    }

    private void LAttackAndGetHp()
    {
        LBattlePkm defer = LTarget();

        if (defer == null || defer.health == defer.maxHealth
            || defer.deaded || defer.inBag)
            return;

        // The online damage total is read from LBattleMgr.lastTotalDmgs rather than through a
        // method on the manager.
        hpUp = Mathf.RoundToInt(LBattleMgr.Instance.lastTotalDmgs * percentNum);

        if (hpUp < 1)
            hpUp = 1;

        defer.ChangeHP(hpUp);

        RPCInBattle.Instance.SyncBattleMsgLog(defer.teamLeft == RoomMgr.left, string.Format(HPUpTipsFormat, defer.pkmName, hpUp));
    }
}
