using UnityEngine;

/// <summary>
/// One prize cell of the lottery: icon (sized n), name, and a rare mark for creature prizes.
/// </summary>
public class LotteryItem : MonoBehaviour
{
    public UITexture tex_icon;
    public UILabel lab_name;
    public GameObject rareMark;

    /// <summary>rare marks a creature prize; clear empties and hides the cell.</summary>
    public void SetInfo(Texture icon, string name, int n, bool rare = false, bool clear = false)
    {
        tex_icon.mainTexture = icon;
        lab_name.text = name;
        if (n > 0)
        {
            tex_icon.width = n;
            tex_icon.height = n;
        }
        rareMark.SetActive(rare);
        tex_icon.gameObject.SetActive(!clear);
        lab_name.gameObject.SetActive(!clear);
    }

    public void SetInfo(Texture icon, int n, string name)
    {
        SetInfo(icon, name, n, false, false);
    }
}
