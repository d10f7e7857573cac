/*
 * Grants Diamond on purchase. ApplyUsingByMallPanel hands EndSelect to the mall panel, which calls
 * it to apply the grant and get the entries to display. Without a mall panel only a warning is
 * logged and nothing is granted.
 */
using UnityEngine;


public class Diamond_Buy : Item
{
    public Diamond_Buy()
    {
    }

    public int Diamond;

    public override void ApplyUsingByMallPanel()
    {
        if(Panel_Mall.Instance != null){
            Panel_Mall.Instance.ShowAfterBuyToUseInMallPanel(EndSelect);
        }else{
            Debug.LogWarning("Panel_Mall object is Null, Please Check it!");
        }
    }
    
    /// <summary>
    /// The diamonds are applied before the single display entry is built.
    /// </summary>
    private System.Collections.Generic.List<MallShowString> EndSelect()
    {
        System.Collections.Generic.List<MallShowString> _list = new System.Collections.Generic.List<MallShowString>();
        DataManager.I.currData.ChangeDiamond(Diamond);
        _list.Add(new MallShowString(){name = Localization.Get("k80003"), amount = Diamond, icon = "icon_Resource_zuanshi"});
        return _list;
    }
}
