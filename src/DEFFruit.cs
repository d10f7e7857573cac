/*
 * Raises the struggling defence of one creature the player picks. ApplyUsingInPanel opens the
 * creature picker with EndSelect as its callback. EndSelect refuses when the struggling total or
 * defence is already at its cap. Otherwise it adds defence through AddStruggling and reports the
 * difference it measured, setting icount.count to the items consumed, 0 or 1.
 */
using UnityEngine;

public class DEFFruit : Item
{
    public int defence;

    private static string Tips0
    {
        get
        {
            return Localization.Get("k5134");
        }
    }
    private static string Tips1
    {
        get
        {
            return Localization.Get("k5135");
        }
    }
    private static string Tips2
    {
        get
        {
            return Localization.Get("k5136");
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
        // The total cap is tested first, so a creature at both limits gets the Tips0 message.
        if (pkm.struggling.Total() >= DaldedorAbility.StrugglingTotalMax)
        {
            icount.count = 0;
            return string.Format(Tips0, name);
        }
        else if (pkm.struggling.defence >= DaldedorAbility.StrugglingMax)
        {
            icount.count = 0;
            return string.Format(Tips1, name);
        }
        else
        {
            icount.count = 1;
            DaldedorAbility increasedValue = new DaldedorAbility();
            increasedValue.defence = defence;
            // Reading defence before and after shows the change AddStruggling actually made, which
            // may differ from the defence field.
            int t = pkm.struggling.defence;
            pkm.struggling.AddStruggling(increasedValue);
            t = pkm.struggling.defence - t;
            return string.Format(Tips2, name, t);
        }

    }
}
