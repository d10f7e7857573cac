/*
 * Displays one backpack slot: an icon sprite, an optional count label and the item data it stands
 * for.
 */
using UnityEngine;

public class ItemNode : MonoBehaviour
{
    /// <summary>
    /// 图标主体
    /// </summary>
    public UISprite itemIcon;

    /// <summary>
    /// 数量
    /// </summary>
    public UILabel number;

    /// <summary>
    /// Set by Show and cleared by Hide, so callers can tell a filled slot from an empty one.
    /// </summary>
    public bool bUsing { get; private set; }
    [HideInInspector]
    public ItemData data;

    void OnDestroy() {
        itemIcon = null;
        number = null;
        data = null;
    }

    public void Hide() {
        bUsing = false;
        itemIcon.spriteName = string.Empty;
        number.gameObject.SetActive(false);
    }

    public void Show(string tex,int num) {
        // A count of -1 hides the label, although its text is still set to "-1" below.
        if (num == -1) {
            number.gameObject.SetActive(false);
        } else {
            number.gameObject.SetActive(true);
        }
        bUsing = true;

        itemIcon.spriteName = tex;
        number.text = num.ToString();
    }
}
