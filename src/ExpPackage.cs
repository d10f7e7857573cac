/*
 * Adds getExpCount to the current save's exp once per use from the backpack, the mall or the
 * lottery. The backpack overload of EndSelect also passes the stored useAmount out through icount.
 * The mall overload returns a single display row showing getExpCount.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// EX点数包
/// </summary>
public class ExpPackage : Item
{
    public int getExpCount;
    private int useAmount;

    public int GetExpCount()
    {
        return getExpCount;
    }

    public override void ApplyUsingInPanel(int useAmount)
    {
        this.useAmount = useAmount;
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);
    }

    string EndSelect(ICount icount)
    {
        icount.count = useAmount;
        icount.isGiftPage = true;
        // exp rises by getExpCount once per callback; useAmount only goes into icount.
        DataManager.I.currData.exp += getExpCount;
        return string.Format(Localization.Get("k4009"), GetName());
    }

    private List<MallShowString> EndSelect()
    {
        DataManager.I.currData.exp += getExpCount;
        return new List<MallShowString>()
        {
            new MallShowString()
            {
                name = Localization.Get("k80002"),
                amount = getExpCount,
                icon = "icon_Resource_jingyan"
            },
        };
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

    //在抽奖界面使用
    public override void ApplyUsingInLottery(int amount)
    {
        EndSelect(new ICount());
    }

}
