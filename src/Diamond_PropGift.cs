/*
 * Grants a fixed diamond amount plus one stack of another item (addItem) when this gift is used
 * from the backpack, the mall or the lottery. The backpack path stores useAmount and hands the
 * ICount overload of EndSelect to the selection panel. The mall path hands over the parameterless
 * overload, which also returns display rows. Both overloads credit Diamond once and add
 * addItem.amount of addItem.hashId, with neither value scaled by useAmount.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 钻石+物品礼品
/// </summary>
public class Diamond_PropGift : Item
{
    public int Diamond;
    private int useAmount;
    public AddItem addItem = new AddItem();

    [System.Serializable]
    public class AddItem
    {
        public int amount;
        public int hashId;
    }

    public override void ApplyUsingInPanel(int useAmount)
    {
        this.useAmount = useAmount;
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);
    }

    string EndSelect(ICount icount)
    {
        DataManager.I.currData.ChangeDiamond(Diamond);
        // Passes the stored useAmount out through icount and marks the result as a gift page for
        // the caller.
        icount.count = useAmount;
        icount.isGiftPage = true;
        DataManager.I.currData.UpdateItemAmount(addItem.hashId, addItem.amount);
        return string.Format(Localization.Get("k4009"), GetName());
    }

    private List<MallShowString> EndSelect()
    {
        List<MallShowString> showStrs = new List<MallShowString>();
        DataManager.I.currData.ChangeDiamond(Diamond);
        showStrs.Add(new MallShowString()
        {
            name = Localization.Get("k80003"),
            amount = Diamond,
            icon = "icon_Resource_zuanshi"
        });
        // The second row describes addItem, with name and icon read from the Item registered under
        // addItem.hashId in ItemMgr.
        showStrs.Add(new MallShowString()
        {
            name = MonoSingleton<ItemMgr>.Instance.GetItem(addItem.hashId).GetName(),
            amount = addItem.amount,
            icon = MonoSingleton<ItemMgr>.Instance.GetItem(addItem.hashId).database.icon
        });
        DataManager.I.currData.UpdateItemAmount(addItem.hashId, addItem.amount);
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
        // Runs the backpack reward path with a throwaway ICount; the returned message is
        // discarded.
        EndSelect(new ICount());
    }

}
