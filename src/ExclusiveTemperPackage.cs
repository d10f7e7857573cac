/*
 * Gives one copy of every TemperCard in temperList when the package is opened from the backpack,
 * the mall or the lottery. Both EndSelect overloads walk the list and either raise the held amount
 * by one or create a new ItemData with amount 1, so a card listed twice is granted twice. The
 * backpack overload also reports the stored useAmount through icount, and the mall overload
 * returns one display row per card. The number of cards granted does not depend on useAmount.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 专精性格包
/// </summary>
public class ExclusiveTemperPackage : Item
{
    public List<TemperCard> temperList = new List<TemperCard>();
    private int useAmount = 0;

    public override void ApplyUsingInPanel(int useAmount)
    {
        this.useAmount = useAmount;
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);
    }

    string EndSelect(ICount icount)
    {
        GameData gameData = DataManager.I.currData;
        icount.count = useAmount;
        icount.isGiftPage = true;

        for (int i = 0; i < temperList.Count; i++)
        {
            // HasItem decides between bumping an existing entry and adding a fresh ItemData of
            // amount 1.
            if (gameData.HasItem(temperList[i].database.hashId))
            {
                gameData.UpdateItemAmount(temperList[i].database.hashId, 1);
            }
            else
            {
                ItemData data = new ItemData();
                data.hashId = temperList[i].database.hashId;
                data.amount = 1;
                gameData.AddItem(data);
            }
        }

        return string.Format(Localization.Get("k5139"), GetName());
    }

    private List<MallShowString> EndSelect()
    {
        GameData gameData = DataManager.I.currData;
        List<MallShowString> showStrs = new List<MallShowString>();

        for (int i = 0; i < temperList.Count; i++)
        {
            if (gameData.HasItem(temperList[i].database.hashId))
            {
                gameData.UpdateItemAmount(temperList[i].database.hashId, 1);
            }
            else
            {
                ItemData data = new ItemData();
                data.hashId = temperList[i].database.hashId;
                data.amount = 1;
                gameData.AddItem(data);
            }
            // Each granted card gets its own row with amount 1, in list order.
            showStrs.Add(new MallShowString()
            {
                name = temperList[i].GetName(),
                amount = 1,
                icon = temperList[i].database.icon
            });

        }

        return showStrs;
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
        // Lottery use runs the backpack path with a discarded ICount.
        EndSelect(new ICount());
    }

}
