/*
 * Adds goldUp gold per fruit immediately, with no target selection; for example, goldUp 100 with
 * useAmount -3 gives 300, and the message shows the measured change in gold.
 */
using UnityEngine;

/// <summary>
/// 金坷垃
/// </summary>
public class GoldFruit : Item
{
    public int goldUp;

    public override void ApplyUsingInPanel(int useAmount)
    {
        GameData data = DataManager.I.currData;
        int oldGold = data.GetGold();
        int _useAmount = Mathf.Abs(useAmount);
        data.ChangeGold(goldUp*_useAmount);
        Panel_Backpack.Instance.Refresh(_useAmount);
        oldGold = data.GetGold() - oldGold;
        UISingleton<UIConfirmationBox>.Instance.Show(string.Format(Localization.Get("k5140"),
            GetName(), oldGold));
    }
}
