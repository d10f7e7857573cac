/*
 * Restores skill PP by ppUp, either on a Daldedor chosen in the backpack or on a battle target.
 * The panel path remembers useAmount and opens the selection panel. EndSelect then applies the
 * restore and reports through icount how many to consume.
 */
using System;
using UnityEngine;
public class PPMedicine : Item
{
	public int ppUp;
	private int useAmount;
	public override void ApplyUsingInPanel(int useAmount)
	{
		this.useAmount = useAmount;
		Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(new Func<DaldedorData, ICount, string>(this.EndSelect));
	}
	private string EndSelect(DaldedorData pokeData, ICount icount)
	{
		// With no equipped-skill list, nothing is consumed.
		if (pokeData.skillEquiped == null)
		{
			icount.count = 0;
			return string.Format(Localization.Get("k8236", true), new object[0]);
		}
		int num = 0;
		// Full skills are counted instead of changed. Null slots are skipped and not counted.
		for (int i = 0; i < pokeData.skillEquiped.Count; i++)
		{
			if (pokeData.skillEquiped[i] != null)
			{
				if (pokeData.skillEquiped[i].IsMaxTimes())
				{
					num++;
				}
				else
				{
					pokeData.skillEquiped[i].ChangTimes(this.ppUp);
				}
			}
		}
		// Only when every slot was already full is nothing consumed. For example, four slots all
		// at max give num 4 and a count of 0. Any null slot keeps num below Count.
		if (num == pokeData.skillEquiped.Count)
		{
			icount.count = 0;
			return string.Format(Localization.Get("k8237", true), this.GetName(), pokeData.GetDatabase().GetName());
		}
		icount.count = this.useAmount;
		return string.Format(Localization.Get("k8238", true), this.GetName(), pokeData.GetDatabase().GetName(), this.ppUp);
	}
	public override void ApplyUsingInBattle(BattlePkm target)
	{
		target.ChangePP(this.ppUp);
		BattleMsg.Log(string.Format(Localization.Get("k4013", true), target.pkmName, this.ppUp), null);
	}
	public int GetPPUpPer()
	{
		return this.ppUp;
	}
	/// <summary>
	/// A null target is ignored. The message goes through RPCInBattle rather than BattleMsg.
	/// </summary>
	public override void ApplyUsingInBattle(LBattlePkm target)
	{
		if (target == null)
		{
			return;
		}
		target.ChangePP(this.ppUp);
		MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format(Localization.Get("k4013", true), target.pkmName, this.ppUp));
	}
}
