/*
 * Adds |useAmount| times the tType value (100, 200 or 300) to the save's no-encounter count.
 * useAmount must be negative, and it is checked against the held amount before anything changes.
 */
using UnityEngine;

/// <summary>
/// 灭虫器
/// </summary>
public class Insecticide : Item
{
    public enum TType
    {
        Normal = 100,
        Good = 200,
        Best = 300,
    }

    public TType tType;

    public override void ApplyUsingInPanel(int useAmount)
    {
        UIConfirmationBox confirmBox = UISingleton<UIConfirmationBox>.Instance;
        if (useAmount >= 0)
        {
            Debug.LogWarning("[Error] useAmount = " + useAmount);
            return;
        }

        GameData gameData = DataManager.I.currData;
        int amount = gameData.GetItemAmount(database.hashId);
        // Holding 1 and using -2 gives -1, so only the shortage message is shown and nothing is
        // consumed.
        if (amount + useAmount < 0)
        {
            confirmBox.Show(Localization.Get("k5145"));
        }
        else
        {
            // For example, Good with useAmount -2 gives 2 × 200 = 400, and Refresh receives the
            // positive 2.
            int count = Mathf.Abs(useAmount) * (int)tType;
            gameData.AddNoEncountCount(count);
            confirmBox.Show(string.Format(Localization.Get("k5146"), count));
            Panel_Backpack.Instance.Refresh(-useAmount);
        }
    }
}
