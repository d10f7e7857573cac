/*
 * A bundle of temper cards, whose opening credits each card in temperList to the save data. From
 * the backpack it opens the selection panel without a target, and EndSelect(ICount) credits the
 * cards. From the mall it credits one of each card and returns entries for display. A lottery win
 * runs the backpack path with useAmount set to 1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class SpecialTemperPackage : Item
{
	private int useAmount;
	public List<TemperCard> temperList = new List<TemperCard>();
	public override void ApplyUsingInPanel(int useAmount)
	{
		this.useAmount = useAmount;
		Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(new Func<ICount, string>(this.EndSelect));
	}
	public override void ApplyUsingByMallPanel()
	{
		// With no mall panel instance, nothing is credited and only a warning is logged.
		if (Panel_Mall.Instance != null)
		{
			Panel_Mall.Instance.ShowAfterBuyToUseInMallPanel(new Func<List<MallShowString>>(this.EndSelect));
		}
		else
		{
			Debug.LogWarning("Panel_Mall object is Null, Please Check it!");
		}
	}
	private string EndSelect(ICount icount)
	{
		GameData currData = DataManager.I.currData;
		// useAmount is passed back as the count to consume, and isGiftPage marks the result as a
		// gift.
		icount.count = this.useAmount;
		icount.isGiftPage = true;
		// One card per entry for each bundle opened; the backpack passes useAmount as a negative
		// stack change.
		for (int i = 0; i < this.temperList.Count; i++)
		{
			TemperCard temperCard = this.temperList[i];
			currData.UpdateItemAmount(temperCard.database.hashId, Mathf.Abs(this.useAmount));
		}
		return string.Format(Localization.Get("k4009", true), this.GetName());
	}
	/// <summary>
	/// Each card is credited exactly once, whatever amount was bought. The display list follows
	/// temperList order with amount 1 per entry.
	/// </summary>
	private List<MallShowString> EndSelect()
	{
		List<MallShowString> list = new List<MallShowString>();
		GameData currData = DataManager.I.currData;
		for (int i = 0; i < this.temperList.Count; i++)
		{
			TemperCard temperCard = this.temperList[i];
			currData.UpdateItemAmount(temperCard.database.hashId, 1);
			MallShowString mallShowString = new MallShowString();
			mallShowString.amount = 1;
			mallShowString.name = temperCard.GetName();
			mallShowString.icon = temperCard.database.icon;
			mallShowString.hashId = temperCard.database.hashId;
			list.Add(mallShowString);
		}
		return list;
	}
	/// <summary>
	/// amount is ignored. Forcing useAmount to 1 credits one of each card, and the fresh ICount
	/// takes the count that no caller reads.
	/// </summary>
	public override void ApplyUsingInLottery(int amount)
	{
		this.useAmount = 1;
		this.EndSelect(new ICount());
	}
}
