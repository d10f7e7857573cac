/*
 * Can be used from the backpack, the mall panel or a lottery. The backpack and lottery paths share
 * EndSelect(ICount), which reports the stored useAmount as consumed and flags the gift page. The
 * mall path uses the parameterless EndSelect, which returns display entries. useAmount is stored
 * only by ApplyUsingInPanel, so the lottery path reports whatever value was stored last.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Gives diamonds plus one random level-100 creature chosen from daldedorId.
/// </summary>
public class Diamond_DaldedordGift : Item
{	
    public Diamond_DaldedordGift()
    {
    }

    public List<int> daldedorId = new List<int>();
    public int Diamond;

    private int useAmount;
    public override void ApplyUsingInPanel(int useAmount)
    {
        this.useAmount = useAmount;
        //一次性全部使用 只能用于单个精灵
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);
    }

    /// <summary>
    /// Diamonds and the creature are granted once per call, whatever useAmount is; only the
    /// consumed count reflects it.
    /// </summary>
    private string EndSelect(ICount icount)
    {
        DataManager.I.currData.ChangeDiamond(Diamond);
        icount.count = useAmount;
        icount.isGiftPage = true;
        // daldedorId must not be empty, and each id must exist in the catalogue.
        int res = Random.Range(0, daldedorId.Count);
        DaldedorDataInDB daldedor = DaldedorMgr.Instance.GetDaldedorDataInDB(daldedorId[res]);
        DaldedorData tmpDaldedor = daldedor.RandomDaldedor(100);
        DataManager.I.currData.CaptureDaldedor(tmpDaldedor);
        return string.Format(Localization.Get("k4009"), GetName());
    }
    
    /// <summary>
    /// Unlike EndSelect(ICount), this sets experience to 1 and adds a second display entry that
    /// carries the new creature.
    /// </summary>
    private System.Collections.Generic.List<MallShowString> EndSelect()
    {
        
        System.Collections.Generic.List<MallShowString> _list = new System.Collections.Generic.List<MallShowString>();
        
        DataManager.I.currData.ChangeDiamond(Diamond);
        _list.Add(new MallShowString(){name = Localization.Get("k80003"), amount = Diamond, icon = "icon_Resource_zuanshi"});
        int res = Random.Range(0, daldedorId.Count);
        DaldedorDataInDB daldedor = DaldedorMgr.Instance.GetDaldedorDataInDB(daldedorId[res]);
        DaldedorData tmpDaldedor = daldedor.RandomDaldedor(100);
        tmpDaldedor.experience = 1; //如果为0，精灵的经验值就不会被道具影响
        DataManager.I.currData.CaptureDaldedor(tmpDaldedor);
        _list.Add(new MallShowString(){name = tmpDaldedor.GetDatabase().GetName(), amount = 1, icon = tmpDaldedor.GetDatabase().icon, _pd = tmpDaldedor});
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
        // A throwaway ICount takes count and isGiftPage, so only the diamond and creature grants
        // have lasting effect.
        EndSelect(new ICount());
    }
}
