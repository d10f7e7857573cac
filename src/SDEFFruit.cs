/*
 * Raises the special-defence struggling value of a Daldedor chosen in the backpack. A reached
 * total cap or stat cap consumes nothing and returns a message. Otherwise one fruit is used and
 * the actual gain is reported.
 */
using System;
public class SDEFFruit : Item
{
	public int specificDefence;
	private static string Tips0
	{
		get
		{
			return Localization.Get("k5150", true);
		}
	}
	private static string Tips1
	{
		get
		{
			return Localization.Get("k5151", true);
		}
	}
	private static string Tips2
	{
		get
		{
			return Localization.Get("k5152", true);
		}
	}
	public override void ApplyUsingInPanel(int useAmount)
	{
		Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(new Func<DaldedorData, ICount, string>(this.EndSelect));
	}
	private string EndSelect(DaldedorData pkm, ICount icount)
	{
		string name = pkm.GetDatabase().GetName();
		// Checking the total before the single stat means the total-cap message takes precedence.
		if (pkm.struggling.Total() >= DaldedorAbility.StrugglingTotalMax)
		{
			icount.count = 0;
			return string.Format(SDEFFruit.Tips0, name);
		}
		if (pkm.struggling.specificDefence >= DaldedorAbility.StrugglingMax)
		{
			icount.count = 0;
			return string.Format(SDEFFruit.Tips1, name);
		}
		// The count is fixed at one, so the useAmount passed to ApplyUsingInPanel has no effect
		// here.
		icount.count = 1;
		DaldedorAbility daldedorAbility = new DaldedorAbility();
		daldedorAbility.specificDefence = this.specificDefence;
		// The difference around AddStruggling is what gets shown. For example, 100 before and 106
		// after reports 6.
		int specificDefence = pkm.struggling.specificDefence;
		pkm.struggling.AddStruggling(daldedorAbility);
		specificDefence = pkm.struggling.specificDefence - specificDefence;
		return string.Format(SDEFFruit.Tips2, name, specificDefence);
	}
}
