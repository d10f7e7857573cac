/*
 * Popup for spending ability fruit on the stat chosen in UIAbilityMenu. The player steps a count
 * between 0 and a cap, and accepting deducts the fruit, raises the individual stat and opens
 * UIAbilityResult. The cap is the smaller of the fruit owned and the room left below 31,
 * recomputed on each Add or Max click. Closing, whether by cancel or after accept, refreshes the
 * menu.
 */
using UnityEngine;

public class UIAbilityUp : MonoSingleton<UIAbilityUp>
{
    [SerializeField] private GameObject root;
    [SerializeField] private UITexture texIcon;
    [SerializeField] private UILabel labAbilityTitle;
    [SerializeField] private UILabel labAbility;
    [SerializeField] private UILabel labItemAmount;
    [SerializeField] private UILabel labUseItemAmount;
    [SerializeField] private GameObject btnAdd;
    [SerializeField] private GameObject btnSub;
    [SerializeField] private GameObject btnMax;
    [SerializeField] private GameObject btnAccept;
    [SerializeField] private GameObject btnCancel;

    private string[] keys;

    /// <summary>
    /// Count chosen during this opening; Open resets it to 0.
    /// </summary>
    private int useItemAmount;

    private void Awake()
    {
        UIEventListener.Get(btnAdd).onClick = ClickBtnAdd;
        UIEventListener.Get(btnSub).onClick = ClickBtnSub;
        UIEventListener.Get(btnMax).onClick = ClickBtnMax;
        UIEventListener.Get(btnAccept).onClick = ClickBtnAccept;
        UIEventListener.Get(btnCancel).onClick = ClickBtnCancel;
    }

    private void ClickBtnAdd(GameObject go)
    {
        int ability = UIAbilityMenu.current.individual.GetAbilityParam(UIAbilityMenu.selected);
        int itemAmount = DataManager.I.currData.GetItemAmount(UIAbilityMenu.abilityFruitId, false);

        // Cap example: 12 fruits and a stat of 25 give Clamp(12, 0, 6) = 6, so Add stops at 6.
        if(useItemAmount < Mathf.Clamp(itemAmount, 0, 31 - ability))
        {
            ++useItemAmount;
        }
        labUseItemAmount.text = useItemAmount.ToString();
    }

    private void ClickBtnSub(GameObject go)
    {
        if(useItemAmount > 0)
        {
            --useItemAmount;
        }
        labUseItemAmount.text = useItemAmount.ToString();
    }

    private void ClickBtnMax(GameObject go)
    {
        int ability = UIAbilityMenu.current.individual.GetAbilityParam(UIAbilityMenu.selected);
        int itemAmount = DataManager.I.currData.GetItemAmount(UIAbilityMenu.abilityFruitId, false);

        useItemAmount = Mathf.Clamp(itemAmount, 0, 31 - ability);
        labUseItemAmount.text = useItemAmount.ToString();
    }

    private void ClickBtnAccept(GameObject go)
    {
        // A count of 0 does nothing and leaves the popup open.
        if(useItemAmount <= 0)
        {
            return;
        }

        DataManager.I.currData.UpdateItemAmount(UIAbilityMenu.abilityFruitId, -useItemAmount);

        int origVal = UIAbilityMenu.current.individual.GetAbilityParam(UIAbilityMenu.selected);
        // Example: using 4 on a stat of 20 sets it to 24, and the result popup shows 20, 24 and a
        // gain of 4.
        int newVal = useItemAmount + origVal;
        UIAbilityMenu.current.individual.SetAbilityParam(UIAbilityMenu.selected, newVal);

        MonoSingleton<UIAbilityResult>.Instance.Open(origVal, newVal);
        // Closing after opening the result refreshes the menu behind it.
        ClickBtnCancel(null);
    }

    private void ClickBtnCancel(GameObject go)
    {
        root.SetActive(false);
        Release();
        UISingleton<UIAbilityMenu>.Instance.UpdatePanel();
    }

    public void Open()
    {
        if(keys == null)
        {
            keys = new string[] { "k8036", "k8037", "k8038", "k8039", "k8040", "k8041" };
        }

        // Reuses the menu's icon texture instead of loading one, so Release only drops the
        // reference and the menu's group keeps ownership.
        texIcon.mainTexture = UISingleton<UIAbilityMenu>.Instance.texIcon.mainTexture;
        labAbilityTitle.text = Localization.Get(keys[UIAbilityMenu.selected]);
        labAbility.text = UIAbilityMenu.current.individual.GetAbilityParam(UIAbilityMenu.selected).ToString();
        labItemAmount.text = DataManager.I.currData.GetItemAmount(UIAbilityMenu.abilityFruitId, false).ToString();
        useItemAmount = 0;
        labUseItemAmount.text = "0";
        root.SetActive(true);
    }

    private void Release()
    {
        texIcon.mainTexture = null;
    }

    private void OnDestroy()
    {
        texIcon.mainTexture = null;
    }
}
