/*
 * Sets a Daldedor's temper to a value drawn from the card's list. The backpack path stores
 * useAmount and opens the selection panel. EndSelect then calls UseTemperCard and either consumes
 * useAmount with a message showing the new temper, or consumes none when the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class TemperCard : Item
{
	private int useAmount;
	public List<DaldedorTemper.Enums> toTemper = new List<DaldedorTemper.Enums>();
	public override void ApplyUsingInPanel(int useAmount)
	{
		this.useAmount = useAmount;
		Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(new Func<DaldedorData, ICount, string>(this.EndSelect));
	}
	private string EndSelect(DaldedorData pokeData, ICount icount)
	{
		// A null or empty list consumes nothing and leaves temper unchanged.
		if (this.toTemper != null && this.toTemper.Count > 0)
		{
			this.UseTemperCard(pokeData);
			icount.count = this.useAmount;
			return string.Format(Localization.Get("k8289", true), new object[]
			{
				this.GetName(),
				pokeData.GetDatabase().GetName(),
				pokeData.GetTemperName(),
				pokeData.GetTemperDesc()
			});
		}
		icount.count = 0;
		return Localization.Get("k8290", true);
	}
	/// <summary>
	/// Returns false and leaves temper as it was when the list is empty.
	/// </summary>
	public bool UseTemperCard(DaldedorData pokeData)
	{
		if (this.toTemper.Count > 1)
		{
			// The integer form of Random.Range excludes max, so index runs from 0 to Count−1. A
			// four-entry card yields 0–3.
			int index = this.RandomNum(0, this.toTemper.Count);
			pokeData.temper = (int)this.toTemper[index];
			return true;
		}
		if (this.toTemper.Count == 1)
		{
			pokeData.temper = (int)this.toTemper[0];
			return true;
		}
		Debug.Log("The TemperCard is not exist");
		return false;
	}
	private int RandomNum(int min, int max)
	{
		return UnityEngine.Random.Range(min, max);
	}
}
