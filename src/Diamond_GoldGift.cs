/*
 * Grants Gold and Diamond from the backpack, the mall panel or a lottery. The backpack and lottery
 * paths go through EndSelect(ICount), which reports the stored useAmount as consumed and flags the
 * gift page. The mall path applies the same grants and returns a display entry for each.
 */
using UnityEngine;

public class Diamond_GoldGift : Item
{
    public Diamond_GoldGift()
    {
    }

    public int Diamond;
    private int useAmount;
    /// <summary>
    /// Default gold grant when no other value is assigned.
    /// </summary>
    public int Gold = 100000;

    public override void ApplyUsingInPanel(int useAmount)
    {
        this.useAmount = useAmount;
        //一次性全部使用 只能用于单个精灵
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);

    }

    /// <summary>
    /// Gold and diamonds are each granted once per call, regardless of useAmount.
    /// </summary>
    private string EndSelect(ICount icount)
    {
        DataManager.I.currData.ChangeGold(Gold);
        DataManager.I.currData.ChangeDiamond(Diamond);
        icount.isGiftPage = true;
        icount.count = useAmount;
        return string.Format(Localization.Get("k4009"), GetName());
    }
    
    private System.Collections.Generic.List<MallShowString> EndSelect()
    {
        
        System.Collections.Generic.List<MallShowString> _list = new System.Collections.Generic.List<MallShowString>();
        
        DataManager.I.currData.ChangeGold(Gold);
        DataManager.I.currData.ChangeDiamond(Diamond);
        _list.Add(new MallShowString(){name = Localization.Get("k80001"), amount = Gold, icon = "icon_Resource_jinbi"});
        _list.Add(new MallShowString(){name = Localization.Get("k80003"), amount = Diamond, icon = "icon_Resource_zuanshi"});
        return _list;
    }
    
    public override void ApplyUsingByMallPanel()
    {
        if(Panel_Mall.Instance != null){
            Panel_Mall.Instance.ShowAfterBuyToUseInMallPanel(EndSelect);
        }else{
            Debug.LogWarning("Panel_Mall object is Null, Please Check it!");
        }
    }

    /// <summary>
    /// 抽奖时直接发放奖励
    /// 隨便塞一個傳進來（實際用不到）
    /// </summary>
    /// <param name="amount"></param>
    public override void ApplyUsingInLottery(int amount)
    {
        // A throwaway ICount absorbs the count and gift flag, so only the gold and diamond grants
        // last.
        EndSelect(new ICount());
    }
}
