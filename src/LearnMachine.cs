/*
 * Opens the Daldedor selection panel from the backpack. After a pick it sets the consumed count to
 * zero and returns the message that the panel's UseMachine produces.
 */
using System;
public class LearnMachine : Item
{
	public float expRateGet = 0.5f;
	public override void ApplyUsingInPanel(int useAmount)
	{
		Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(new Func<DaldedorData, ICount, string>(this.EndSelect));
	}
	private string EndSelect(DaldedorData pokeData, ICount icount)
	{
		icount.count = 0;
		bool flag = false;
		string result = Panel_Backpack_SelectPanel.Instance.UseMachine(this, ref flag);
		return result;
	}
}
