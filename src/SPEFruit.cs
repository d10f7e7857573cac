/*
 * Raises a Daldedor's speed struggling value through the backpack selection panel. Either cap
 * reached means nothing is consumed. Otherwise one fruit is used and the measured increase is
 * reported.
 */
using System;
public class SPEFruit : Item
{
	public int speed;
	private static string Tips0
	{
		get
		{
			return Localization.Get("k5153", true);
		}
	}
	private static string Tips1
	{
		get
		{
			return Localization.Get("k5154", true);
		}
	}
	private static string Tips2
	{
		get
		{
			return Localization.Get("k5155", true);
		}
	}
	public override void ApplyUsingInPanel(int useAmount)
	{
		Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(new Func<DaldedorData, ICount, string>(this.EndSelect));
	}
	private string EndSelect(DaldedorData pkm, ICount icount)
	{
		string name = pkm.GetDatabase().GetName();
		// The total cap takes precedence over the speed cap when both apply.
		if (pkm.struggling.Total() >= DaldedorAbility.StrugglingTotalMax)
		{
			icount.count = 0;
			return string.Format(SPEFruit.Tips0, name);
		}
		if (pkm.struggling.speed >= DaldedorAbility.StrugglingMax)
		{
			icount.count = 0;
			return string.Format(SPEFruit.Tips1, name);
		}
		// One fruit is consumed regardless of useAmount.
		icount.count = 1;
		DaldedorAbility daldedorAbility = new DaldedorAbility();
		daldedorAbility.speed = this.speed;
		// The increase is measured around AddStruggling, so the message shows what was applied
		// rather than the speed field.
		int speed = pkm.struggling.speed;
		pkm.struggling.AddStruggling(daldedorAbility);
		speed = pkm.struggling.speed - speed;
		return string.Format(SPEFruit.Tips2, name, speed);
	}
}
