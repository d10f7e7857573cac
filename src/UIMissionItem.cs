/*
 * Shows one mission title in a list and picks its background sprite. A selected item uses the
 * selected sprite; otherwise the picked-up sprite is used once the mission's state reaches 2, and
 * the unlocked sprite before that. Clicks are forwarded to UIMissionMenu with the item itself.
 */
using UnityEngine;

public class UIMissionItem : MonoBehaviour {
    public const string SELECTED = "mission_selected";
    public const string PICKUPED = "mission_pickuped";
    public const string UNLOCKED = "mission_unlocked";

    [SerializeField]
    private UILabel labTitle;
    [SerializeField]
    private UISprite spBg;

    public int missionId { get; private set; }

    public bool selected { get; private set; }

    public void SetSelect(bool state)
    {
        selected = state;
        UpdateBgColor();
    }

    private void UpdateBgColor()
    {
        if (selected)
        {
            spBg.spriteName = SELECTED;
        }
        else
        {
            // Without a MissionManager the current sprite is left as it is.
            if (MonoSingleton<MissionManager>.Instance == null)
            {
                return;
            }
            Mission m = MonoSingleton<MissionManager>.Instance.GetMission(missionId);
            if (m == null)
            {
                spBg.spriteName = UNLOCKED;
            }
            else
            {
                // State 2 or higher shows the picked-up sprite; lower states and missing missions
                // show the unlocked one.
                spBg.spriteName = m.state >= 2 ? PICKUPED : UNLOCKED;
            }
        }
    }

    public void UpdatePanel(Mission mission)
    {
        labTitle.text = mission.GetTitleWithState(Color.black);
        // missionId is stored before UpdateBgColor, which looks the mission up by this id.
        missionId = mission.hashId;
        UpdateBgColor();
    }

    /// <summary>
    /// Called on click; passes this item, so the menu can read its missionId.
    /// </summary>
    private void OnClick()
    {
        UISingleton<UIMissionMenu>.Instance.ClickMissionTitle(this);
    }
}
