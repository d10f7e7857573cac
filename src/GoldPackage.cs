/*
 * Credits gold from the backpack, the mall or the lottery. The backpack path stores useAmount and
 * hands the ICount overload of EndSelect to the selection panel. That overload multiplies
 * getGoldCount by the absolute use count. The mall path credits getGoldCount once and returns one
 * display row.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 金点数包
/// </summary>
public class GoldPackage : Item
{
    public int getGoldCount;
    private int useAmount;

    public int GetGoldCount()
    {
        return getGoldCount;
    }

    public override void ApplyUsingInPanel(int useAmount)
    {
        this.useAmount = useAmount;
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);
    }

    public override void ApplyUsingByMallPanel()
    {
        if (Panel_Mall.Instance != null)
        {
            Panel_Mall.Instance.ShowAfterBuyToUseInMallPanel(EndSelect);
        }
        else
        {
            Debug.LogWarning("Panel_Mall object is Null, Please Check it!");
        }
    }

    private List<MallShowString> EndSelect()
    {
        List<MallShowString> showStrs = new List<MallShowString>();
        // A mall purchase credits a single getGoldCount, independent of any amount.
        DataManager.I.currData.ChangeGold(getGoldCount);
        showStrs.Add(new MallShowString()
        {
            name = Localization.Get("k80001"),
            amount = getGoldCount,
            icon = "icon_Resource_jinbi"
        });
        return showStrs;
    }


    /// <summary>
    /// Adds getGoldCount for each package used; the backpack passes useAmount as a negative stack change.
    /// </summary>
    string EndSelect(ICount icount)
    {
        icount.isGiftPage = true;
        icount.count = useAmount;

        DataManager.I.currData.ChangeGold(getGoldCount * Mathf.Abs(useAmount));
        return string.Format(Localization.Get("k4009"), GetName());
    }

    //在抽奖界面使用
    public override void ApplyUsingInLottery(int amount)
    {
        // The lottery reuses the scaled path: amount 2 with getGoldCount 500 credits 1000 gold,
        // and the ICount result is discarded.
        this.useAmount = amount;
        EndSelect(new ICount());
    }

}
