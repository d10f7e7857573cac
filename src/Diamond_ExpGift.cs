/*
 * Adds Diamond to the player's diamonds and Exp to the player's exp, from the backpack, the mall
 * panel or a lottery. The backpack path passes EndSelect(ICount) to the creature picker, though it
 * reads no creature. It reports the stored useAmount as consumed and flags the gift page. The mall
 * path applies the same two grants and returns two display entries.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class Diamond_ExpGift : Item
{
    public int Diamond;
    public int Exp;
    private int useAmount;
    public Diamond_ExpGift()
    {
    }

    public override void ApplyUsingInPanel(int useAmount)
    {
        this.useAmount = useAmount;
        //一次性全部使用 只能用于单个精灵
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);
    }


    private string EndSelect(ICount icount)
    {
        DataManager.I.currData.ChangeDiamond(Diamond);
        icount.count = useAmount;
        icount.isGiftPage = true;
        // Exp and diamonds are added once per call, not once per unit of useAmount.
        DataManager.I.currData.exp += Exp;
        return string.Format(Localization.Get("k4009"), GetName());
    }

    private System.Collections.Generic.List<MallShowString> EndSelect()
    {

        System.Collections.Generic.List<MallShowString> _list = new System.Collections.Generic.List<MallShowString>();
        DataManager.I.currData.ChangeDiamond(Diamond);
        _list.Add(new MallShowString(){name = Localization.Get("k80003"), amount = Diamond, icon = "icon_Resource_zuanshi"});
        _list.Add(new MallShowString(){ name = Localization.Get("k80002"), amount = Exp, icon = "icon_Resource_jingyan" });//径验值
        DataManager.I.currData.exp += Exp;
        return _list;
    }

    public override void ApplyUsingByMallPanel()
    {
        if(Panel_Mall.Instance != null){
            // Without a mall panel an error is logged and nothing is granted.
            Panel_Mall.Instance.ShowAfterBuyToUseInMallPanel(EndSelect);
        }else{
            Debug.LogError("Panel_Mall object is Null, Please Check it!");
        }
    }

    /// <summary>
    /// 抽奖时直接发放奖励
    /// 隨便塞一個傳進來（實際用不到）
    /// </summary>
    /// <param name="amount"></param>
    public override void ApplyUsingInLottery(int amount)
    {
        // A throwaway ICount takes the consumed count and gift flag, so only the diamond and exp
        // grants last.
        EndSelect(new ICount());
    }
}
