/*
 * Shows one handbook entry as either a named, red-tinted sprite with a caption, the unknown
 * placeholder, or nothing. The two icon objects are toggled so that at most one is active.
 */
using UnityEngine;

public class HandbookNode : MonoBehaviour {
    public UISprite elvesIcon;
    public UILabel elvesName;
    public GameObject unkIcon;

    public void ShowElvesIcon(string tex, string name, bool have) {
        unkIcon.SetActive(false);

        elvesIcon.spriteName = tex;
        elvesName.text = name;
        elvesIcon.gameObject.SetActive(true);
        Color color = elvesIcon.color;
        // The red channel becomes 1 when have is true and 0 otherwise, and the other channels keep
        // their current values.
        color.r = have ? 1 : 0;
        elvesIcon.color = color;
    }


    public void ShowUnknownIcon() {
        elvesIcon.gameObject.SetActive(false);
        unkIcon.SetActive(true);
    }

    public void HideAll() {
        elvesIcon.gameObject.SetActive(false);
        unkIcon.SetActive(false);
    }
}
