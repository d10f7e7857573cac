/*
 * Drives one small icon slot with three states: a named sprite shown with its red channel set to
 * full or zero by the have flag, an unknown placeholder, or nothing at all.
 */
using UnityEngine;

public class HBMsgNode : MonoBehaviour {
    public UISprite iconBG;
    public UISprite elvesIcon;
    public GameObject unkIcon;
    public void Show(string tex, bool have) {
        elvesIcon.spriteName = tex;
        elvesIcon.gameObject.SetActive(true);
        unkIcon.SetActive(false);
        Color color = elvesIcon.color;
        // Only red is replaced, so green, blue and alpha keep whatever values the sprite already
        // had.
        color.r = have ? 1 : 0;
        elvesIcon.color = color;
    }

    public void ShowUnknownIcon() {
        elvesIcon.gameObject.SetActive(false);
        unkIcon.SetActive(true);
    }
    public void HideIcon() {
        elvesIcon.gameObject.SetActive(false);
        unkIcon.SetActive(false);
    }
}
