/*
 * Fills one award slot with the icon from MissionManager's award data and the given amount,
 * blanking both when the award id is unknown.
 */
using UnityEngine;

public class UIAwardItem : MonoBehaviour {
    [SerializeField]
    private UILabel labAmount;
    [SerializeField]
    private UISprite spIcon;

    public void UpdatePanel(int awardId, int amount)
    {
        MissionAward data = MonoSingleton<MissionManager>.Instance.GetAward(awardId);
        // Both fields are cleared so nothing from a previous award remains shown.
        if (data == null)
        {
            spIcon.spriteName = string.Empty;
            labAmount.text = string.Empty;
        }
        else
        {
            spIcon.spriteName = data.icon;
            labAmount.text = amount.ToString();
        }
    }
}
