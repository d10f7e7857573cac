/*
 * One entry in the awards list: SetInformation fills the name, count and icon, sizes the
 * background to fit the text, and makes the entry destroy itself when its position tween finishes.
 */
using System;
using UnityEngine;

public class AwardsItem : MonoBehaviour
{
    public GameObject uiAwardsItem;
    [SerializeField]
    GameObject num_Group;
    [SerializeField]
    UILabel lab_Name;
    [SerializeField]
    UILabel lab_Num;
    [SerializeField]
    UITexture icon_tex;
    [SerializeField]
    UILabel lab_Add;
    char[] chr;
    public bool isSet;
    public bool isGetTween;
    public bool isPlay;
    public TweenPosition tp;

    void OnDestroy()
    {
        icon_tex.mainTexture = null;
        GC.Collect();
    }

    public void SetInformation(int count,Texture icon_tex,string name)
    {
        lab_Name.text = name;
        

        lab_Num.text = count.ToString();
        // The this prefix is required because the icon_tex parameter hides the field of the same
        // name.
        this.icon_tex.mainTexture = icon_tex;
        SetPosition_End();
        isSet = true;
        tp.SetOnFinished(new EventDelegate(() =>
        {
            Destroy(this.gameObject);
        }));

    }

    private void SetPosition_End()
    {
        int l1 = lab_Name.text.Length;
        int l2 = lab_Num.text.Length;

        float l1val = (l1 * 30);
        float l2val = (l2 * 18);

        // Width is 192 fixed plus 30 per name character and 18 per count character; name "Gold"
        // with count 100 gives 192 + 120 + 54 = 366.
        int needWidth = Mathf.CeilToInt(75 + l1val+l2val+53 + 21 + 43);

        gameObject.GetComponent<UITexture>().width = needWidth;

        gameObject.GetComponent<UITexture>().UpdateAnchors();
    }



    public enum IconType
    {
        Gold,
        Diamond,
        Exp
    }
}
