using UnityEngine;

/// <summary>
/// One skill row (creature details, ability info): attribute icon, name, power, PP left of max and damage type.
/// </summary>
public class ElvesSkillNode : MonoBehaviour
{
    public UISprite attIcon;
    public UILabel skillName;
    public UILabel skillPower;
    public UILabel skillTimes;
    public UILabel skillType;

    /// <summary>Fills and shows the row (its callers number no rows: n is -1).</summary>
    public void Show(int attribute, string nameKey, int power, int timesLeft, int timesMax, int n, DamageType type)
    {
        gameObject.SetActive(true);
        attIcon.spriteName = AttIconName.names[attribute];
        skillName.text = Localization.Get(nameKey);
        skillPower.text = power.ToString();
        skillTimes.text = string.Format(Localization.Get("k5029"), timesLeft, timesMax);
        skillType.text = type.ToString();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
