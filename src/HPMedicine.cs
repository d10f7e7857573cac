/*
 * Heals a creature with hpUp per bottle, in the backpack or in either battle type. Backpack use
 * stores useAmount and lets the player pick a target. EndSelect refuses with count 0 when the
 * creature's database entry is missing or it is at full health; otherwise it passes useAmount out
 * and heals hpUp times its absolute value. Every path reports the health difference measured
 * around the heal call rather than the nominal amount.
 */
using UnityEngine;

/// <summary>
/// 体力药
/// </summary>
public class HPMedicine : Item
{
    public int hpUp;
    private int useAmount;

    public override void ApplyUsingInPanel(int useAmount)
    {
        this.useAmount = useAmount;
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);
    }

    string EndSelect(DaldedorData pkm, ICount icount)
    {
        DaldedorDataInDB daldedorDB = pkm.GetDatabase();
        if (daldedorDB == null)
        {
            icount.count = 0;
            return string.Format(Localization.Get("k4011"), pkm.hashId);
        }

        string petName = daldedorDB.GetName();
        if (pkm.IsFullHealth())
        {
            icount.count = 0;
            return string.Format(Localization.Get("k8239"), petName);
        }

        icount.count = useAmount;

        int old = pkm.health;
        // For example, hpUp 50 with useAmount -2 requests 100 HP.
        pkm.ChangeHP(hpUp * Mathf.Abs(useAmount));
        old = pkm.health - old;
        return string.Format(Localization.Get("k8240"), petName, GetName(), petName, old);
    }

    /// <summary>
    /// In battle, a single dose of hpUp is applied to the target.
    /// </summary>
    public override void ApplyUsingInBattle(BattlePkm target)
    {
        int old = target.health;
        target.ChangeHealth(hpUp);
        old = target.health - old;
        BattleMsg.Log(string.Format(Localization.Get("k4012"), target.pkmName, old));
    }


    public int GetHPUpPer()
    {
        return hpUp;
    }
    public override void ApplyUsingInBattle(LBattlePkm target)
    {
        if (target == null)
        {
            return;
        }
        int old = target.health;
        target.ChangeHP(hpUp);
        old = target.health - old;
        // LBattlePkm use sends the log line through RPCInBattle instead of BattleMsg.
        MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format(Localization.Get("k5144"), target.pkmName, old));
    }
}
