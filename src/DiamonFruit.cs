/*
 * Adds diamonds when used from the backpack and shows the gain measured as the before/after
 * difference.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class DiamonFruit : Item
{	

	public int diamondUp;//钻石上涨量
	
	public DiamonFruit()
	{
		
	}

    /// <summary>
    /// 作用物品库面板
    /// </summary>
    /// <param name="useAmount"></param>
    /// <returns></returns>
    public override void ApplyUsingInPanel(int useAmount)
    {
        int beforeAmount = DataManager.I.currData.GetDiamond();

        // Abs makes -3 and 3 both grant 3 × diamondUp, and the same count is passed to the
        // backpack refresh.
        int use = Mathf.Abs(useAmount);
        DataManager.I.currData.ChangeDiamond(diamondUp * use);
        Panel_Backpack.Instance.Refresh(use);

        int afterAmount = DataManager.I.currData.GetDiamond() - beforeAmount;

        UISingleton<UIConfirmationBox>.Instance.Show(String.Format(Localization.Get("k5137"), GetName(), afterAmount), null);
    }
}
