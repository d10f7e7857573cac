/*
 * Raises the special-attack struggling value of a Daldedor picked in the backpack. EndSelect
 * consumes nothing once the struggling total or this stat has reached its cap. Otherwise it
 * consumes one fruit and reports the gain.
 */
using System;
public class SATKFruit : Item
{
	public int specificAttack;
	private static string Tips0
	{
		get
		{
			return Localization.Get("k5147", true);
		}
	}
	private static string Tips1
	{
		get
		{
			return Localization.Get("k5148", true);
		}
	}
	private static string Tips2
	{
		get
		{
			return Localization.Get("k5149", true);
		}
	}
	public override void ApplyUsingInPanel(int useAmount)
	{
		Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(new Func<DaldedorData, ICount, string>(this.EndSelect));
	}
	private string EndSelect(DaldedorData pkm, ICount icount)
	{
		string name = pkm.GetDatabase().GetName();
		// The total cap is checked first, so a Daldedor at both caps gets the Tips0 message.
		if (pkm.struggling.Total() >= DaldedorAbility.StrugglingTotalMax)
		{
			icount.count = 0;
			return string.Format(SATKFruit.Tips0, name);
		}
		if (pkm.struggling.specificAttack >= DaldedorAbility.StrugglingMax)
		{
			icount.count = 0;
			return string.Format(SATKFruit.Tips1, name);
		}
		// Exactly one is consumed, whatever useAmount ApplyUsingInPanel received.
		icount.count = 1;
		DaldedorAbility daldedorAbility = new DaldedorAbility();
		daldedorAbility.specificAttack = this.specificAttack;
		// The reported gain is after minus before, not specificAttack itself. For example, 250
		// before and 252 after reports 2.
		int specificAttack = pkm.struggling.specificAttack;
		pkm.struggling.AddStruggling(daldedorAbility);
		specificAttack = pkm.struggling.specificAttack - specificAttack;
		return string.Format(SATKFruit.Tips2, name, specificAttack);
	}
}
