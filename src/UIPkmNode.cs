/*
 * One row in the LAN screen. UpdatePanel fills the icon, index, name, level, HP and attribute, and
 * shows the reset and gift buttons as requested. Each button passes this node to UILanSystem.
 */
using UnityEngine;

public class UIPkmNode : MonoBehaviour
{
    [SerializeField] private UITexture texIcon;
    [SerializeField] private UILabel    labIndex;
    [SerializeField] private UILabel    labName;
    [SerializeField] private UILabel    labLv;
    [SerializeField] private UILabel    labHp;
    [SerializeField] private UISprite   spHp;
    [SerializeField] private UITexture  texAttribute;
    [SerializeField] private GameObject btnReset;
    [SerializeField] private GameObject btnGift;

    void Awake()
    {
        UIEventListener.Get(btnReset).onClick = ClickBtnReset;
        UIEventListener.Get(btnGift).onClick = ClickBtnGift;
    }

    /// <summary>
    /// Releases the texture references when the row is destroyed.
    /// </summary>
    void OnDestroy()
    {
        texIcon.mainTexture = null;
        texAttribute.mainTexture = null;
    }

    public void UpdatePanel(Texture icon, int index, string name, int lv, int curHp, int maxHp, Texture attribute, bool reset, bool gift)
    {
        texIcon.mainTexture   = icon;
        labIndex.text         = index.ToString();
        labName.text          = name;
        labLv.text            = lv.ToString();
        labHp.text            = string.Format("{0}/{1}", curHp, maxHp);
        // The 1.0f factor forces float division: 30 of 120 HP gives 0.25, where integer division
        // would give 0.
        spHp.fillAmount       = 1.0f * curHp / maxHp;
        texAttribute.mainTexture = attribute;
        // The reset and gift flags only toggle button visibility; the click handlers stay
        // registered from Awake.
        btnReset.SetActive(reset);
        btnGift.SetActive(gift);
    }

    void ClickBtnReset(GameObject go)
    {
        UISingleton<UILanSystem>.Instance.ResetPkmHpAndPP(this);
    }

    void ClickBtnGift(GameObject go)
    {
        UISingleton<UILanSystem>.Instance.SendPkmGift(this);
    }
}
