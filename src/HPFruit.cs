/*
 * Raises a chosen creature's struggling health by health, one fruit per use. EndSelect refuses
 * with count 0 when the struggling total already reaches StrugglingTotalMax, or when
 * struggling.health reaches StrugglingMax, checked in that order. Otherwise it consumes exactly
 * one fruit regardless of useAmount. It then reports the increase AddStruggling actually applied,
 * measured as the before/after difference.
 */
using UnityEngine;

/// <summary>
/// 生命树果实
/// </summary>
public class HPFruit : Item
{
    public int health;

    private static string Tips0 { get { return Localization.Get("k5141"); } }
    private static string Tips1 { get { return Localization.Get("k5142"); } }
    private static string Tips2 { get { return Localization.Get("k5143"); } }

    public override void ApplyUsingInPanel(int useAmount)
    {
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);
    }

    string EndSelect(DaldedorData pkm, ICount icount)
    {
        string petName = pkm.GetDatabase().GetName();
        if (pkm.struggling.Total() >= DaldedorAbility.StrugglingTotalMax)
        {
            icount.count = 0;
            return string.Format(Tips0, petName);
        }
        if (pkm.struggling.health >= DaldedorAbility.StrugglingMax)
        {
            icount.count = 0;
            return string.Format(Tips1, petName);
        }
        else
        {
            icount.count = 1;

            DaldedorAbility pa = new DaldedorAbility();
            pa.health = health;
            int old = pkm.struggling.health;
            pkm.struggling.AddStruggling(pa);
            old = pkm.struggling.health - old;
            return string.Format(Tips2, petName, old);
        }
    }
}
