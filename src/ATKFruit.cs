/*
 * Raises the struggling attack of one creature the player picks. ApplyUsingInPanel opens the
 * creature picker with EndSelect as its callback. EndSelect refuses when the creature's struggling
 * total or its attack is already at its cap. Otherwise it adds attack through AddStruggling and
 * reports the change. It sets icount.count to the number of items consumed, 0 or 1.
 */
using UnityEngine;

public class ATKFruit : Item
{
    public int attack;	// 使用后攻击力提升的量

    private static string Tips0
    {
        get
        {
            return Localization.Get("k5131");
        }
    }
    private static string Tips1
    {
        get
        {
            return Localization.Get("k5132");
        }
    }
    private static string Tips2
    {
        get
        {
            return Localization.Get("k5133");
        }
    }

    /// <summary>
    /// 作用物品库面板
    /// </summary>
    /// <param name="useAmount"></param>
    /// <returns></returns>
    public override void ApplyUsingInPanel(int useAmount)
    {
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);
    }

    private string EndSelect(DaldedorData pkm, ICount icount)
    {
        string name = pkm.GetDatabase().GetName();
        // The total cap is checked before the per-stat cap, so a creature at both limits gets the
        // Tips0 message.
        if (pkm.struggling.Total() >= DaldedorAbility.StrugglingTotalMax)
        {
            icount.count = 0;
            return string.Format(Tips0, name);
        }
        else if (pkm.struggling.attack >= DaldedorAbility.StrugglingMax)
        {
            icount.count = 0;
            return string.Format(Tips1, name);
        }
        else
        {
            icount.count = 1;
            DaldedorAbility increasedValue = new DaldedorAbility();
            increasedValue.attack = attack;
            // The gain is measured as a before/after difference, so the message shows the change
            // AddStruggling actually made, which may differ from attack.
            int t = pkm.struggling.attack;
            pkm.struggling.AddStruggling(increasedValue);
            t = pkm.struggling.attack - t;
            return string.Format(Tips2, name, t);
        }

    }
}
