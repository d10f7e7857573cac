/*
 * Shows one daldedor's three rows of six stats, its temper and a recommended stat, and routes
 * clicks on the six add buttons to the fruit-use popup, a confirmation or the buy panel.
 * SetCurrent must run before UpdatePanel, because the static current and the recommended index it
 * sets are read there and by the popups. The clicked button's position in btns becomes the static
 * selected index. UIAbilityUp, UIAbilityResult and UIBuyPanel all read that index, and every stat
 * row uses the same order. Textures go into group 201, which Release unloads when the panel is
 * left or destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAbilityMenu : UISingleton<UIAbilityMenu>
{
    /// <summary>
    /// Texture group shared with UIAbilityResult, so unloading it drops the textures of both
    /// panels.
    /// </summary>
    public const int TextureGroupId = 201;

    public const int BuyFruitNum = 10;
    public const int PayForFruit = 5;

    /// <summary>
    /// Stat index 0 to 5 of the last clicked add button, in the order health, attack, defence,
    /// specificAttack, specificDefence, speed. It is -1 when the click came from an object not in
    /// btns.
    /// </summary>
    public static int selected { get; private set; }
    /// <summary>
    /// Daldedor shown by the panel and edited by UIAbilityUp and UIBuyPanel. Release sets it back
    /// to null.
    /// </summary>
    public static DaldedorData current { get; private set; }

    private static int fruitId = 0;
    /// <summary>
    /// Cached hash id of the first AbilityFruit item. It stays 0 until a lookup returns a non-null
    /// fruit, so until then every read repeats the lookup.
    /// </summary>
    public static int abilityFruitId
    {
        get
        {
            if(fruitId <= 0)
            {
                AbilityFruit af = MonoSingleton<ItemMgr>.Instance.GetItems<AbilityFruit>()[0];
                if(af != null)
                {
                    fruitId = af.database.hashId;
                }
            }
            return fruitId;
        }
    }

    public UITexture texIcon;

    [SerializeField] private GameObject buyTips;
    [SerializeField] private GameObject btnCancel;
    [SerializeField] private GameObject btnAccept;

    [SerializeField] private UILabel labTemper;
    [SerializeField] private UILabel lab_Temper_tuijian;

    /// <summary>
    /// Each label array holds one row of six stats in the same index order as selected. lab3 holds
    /// the six recommendation markers.
    /// </summary>
    [SerializeField] private UILabel[] lab0 = new UILabel[6];
    [SerializeField] private UILabel[] lab1 = new UILabel[6];
    [SerializeField] private UILabel[] lab2 = new UILabel[6];
    [SerializeField] private GameObject[] lab3 = new GameObject[6];

    [SerializeField] private List<GameObject> btns = new List<GameObject>();
    [SerializeField] private GameObject btnBack;
    [SerializeField] private GameObject btnTemper;

    /// <summary>
    /// Marker slot in lab3 to show, taken from the database. It is 0 when there is no daldedor or
    /// database.
    /// </summary>
    private static int recommendIndex;

    public static void SetCurrent(DaldedorData pd)
    {
        current = pd;
        // Reset first so that a null daldedor or missing database leaves slot 0 rather than the
        // previous daldedor's slot.
        recommendIndex = 0;
        if(current == null) { return; }
        DaldedorDataInDB db = current.GetDatabase();
        if(db == null) { return; }
        recommendIndex = db.GetRecommendAbIndex();
    }

    /// <summary>
    /// Binds the two tip buttons to the given callbacks, replacing any earlier binding so only the
    /// latest pair runs. A null callback does nothing on click.
    /// </summary>
    private void OpenBuyTips(System.Action cancel, System.Action accept)
    {
        UIEventListener.Get(btnCancel).onClick = ui => { if(cancel != null) { cancel(); } };
        UIEventListener.Get(btnAccept).onClick = ui => { if(accept != null) { accept(); } };
        buyTips.SetActive(true);
    }

    public void UpdatePanel()
    {
        if(current == null)
        {
            Debug.LogWarning("[Error] current == null");
            return;
        }
        // The first row is the computed ability, the second the struggling values, and the third
        // the individual values that the add buttons raise.
        DaldedorAbility pa = current.GetAbility();
        lab0[0].text = pa.health.ToString();
        lab0[1].text = pa.attack.ToString();
        lab0[2].text = pa.defence.ToString();
        lab0[3].text = pa.specificAttack.ToString();
        lab0[4].text = pa.specificDefence.ToString();
        lab0[5].text = pa.speed.ToString();

        pa = current.struggling;
        lab1[0].text = pa.health.ToString();
        lab1[1].text = pa.attack.ToString();
        lab1[2].text = pa.defence.ToString();
        lab1[3].text = pa.specificAttack.ToString();
        lab1[4].text = pa.specificDefence.ToString();
        lab1[5].text = pa.speed.ToString();

        pa = current.individual;
        lab2[0].text = pa.health.ToString();
        lab2[1].text = pa.attack.ToString();
        lab2[2].text = pa.defence.ToString();
        lab2[3].text = pa.specificAttack.ToString();
        lab2[4].text = pa.specificDefence.ToString();
        lab2[5].text = pa.speed.ToString();

        // All six markers are hidden before one is shown, so switching daldedors leaves no stale
        // highlight.
        for(int i = 0; i < 6; ++i)
        {
            lab3[i].SetActive(false);
        }
        lab3[recommendIndex].SetActive(true);

        TextureMgr tm = ResourceMgr<Texture, TextureMgr>.Instance;
        if(tm != null)
        {
            string texname = current.GetDatabase().icon;
            // A cached texture is assigned at once. Otherwise it loads into group 201 and the
            // callback assigns it whenever the load finishes.
            if(tm.Has(texname, TextureGroupId))
            {
                texIcon.mainTexture = tm.Get(texname, TextureGroupId);
            }
            else
            {
                tm.LoadUncompressed(texname, TextureGroupId, tex =>
                {
                    texIcon.mainTexture = tex;
                });
            }
        }
        else
        {
            texIcon.mainTexture = null;
        }


        labTemper.text = current.GetTemperName() + "(" + current.GetTemperDesc() + ")";
        lab_Temper_tuijian.text = current.GetRecommendTemperName() + "(" + current.GetRecommendTemperDesc() + ")";
    }

    private void ClickBtnTemper(GameObject go)
    {
        GameData gd = DataManager.I.currData;
        // With temper items the temper popup opens. Otherwise a confirmation offers the mall;
        // accepting it shows the money bar, loads the mall on its boutique tab, and then releases
        // and deletes this panel inside the load callback, so the menu stays until the mall is
        // ready.
        if(gd.HasTemperItems())
        {
            MonoSingleton<UITemperBlock>.Instance.Open();
        }
        else
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8061"), Localization.Get("k8062"), Localization.Get("k8007"), () =>
            {
                UISingleton<Panel_Money>.Instance.Show(true, 0.0f);
                GameUIControl.Instance.LoadUINP(GameUIType.panel_Mall, ui =>
                {
                    Panel_Mall.Instance.Show(Mall.GroupDType.Boutique, Panel_Mall.SelectType.Boutique, false);
                    Release();
                    GameUIControl.Instance.DeletePanel(gameObject);
                });
            });
        }
    }

    private void ClickBtnBack(GameObject go)
    {
        // Release and DeletePanel run inside the load callback, so this panel is torn down only
        // after the details panel has loaded.
        GameUIControl.Instance.LoadUINP(GameUIType.Panel_Details, gu =>
        {
            Release();
            GameUIControl.Instance.DeletePanel(gameObject);
        });
    }

    private void ClickBtnAddAbility(GameObject go)
    {
        GameData gd = DataManager.I.currData;
        bool b = true;
        // IndexOf gives -1 for an unknown object, which falls to the default case and stops.
        selected = btns.IndexOf(go);
        // b becomes false when the chosen individual stat is already 31 or more. The tip is shown
        // then, and the later branches use b to avoid raising the stat.
        switch(selected)
        {
        case 0:
            if(current.individual.health >= 31)
            {
                MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                b = false;
            }
            break;
        case 1:
            if(current.individual.attack >= 31)
            {
                MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                b = false;
            }
            break;
        case 2:
            if(current.individual.defence >= 31)
            {
                MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                b = false;
            }
            break;
        case 3:
            if(current.individual.specificAttack >= 31)
            {
                MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                b = false;
            }
            break;
        case 4:
            if(current.individual.specificDefence >= 31)
            {
                MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                b = false;
            }
            break;
        case 5:
            if(current.individual.speed >= 31)
            {
                MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
                b = false;
            }
            break;
        default:
            Debug.LogWarning("[Error] 233, selected = " + selected);
            return;
        }
        // With fruit in stock, open the fruit popup, or show a confirmation if the stat is full.
        // Without fruit, open the buy panel for this stat, or do nothing beyond the tip already
        // shown.
        if(gd.HasItem(abilityFruitId))
        {
            if(b)
            {
                MonoSingleton<UIAbilityUp>.Instance.Open();
            }
            else
            {
                UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8060"), null);
            }
        }
        else
        {
            if(b)
            {
                UIBuyPanel.Instance.Show(selected);
            }
        }
    }

    private void Awake()
    {
        UIEventListener.Get(btnBack).onClick = ClickBtnBack;
        UIEventListener.Get(btnTemper).onClick = ClickBtnTemper;
        // The order of btns fixes the stat index each button selects.
        for(int i = 0, length = btns.Count; i < length; ++i)
        {
            UIEventListener.Get(btns[i]).onClick = ClickBtnAddAbility;
        }
    }

    /// <summary>
    /// Drops references and the static current, so SetCurrent is needed again before the next
    /// UpdatePanel. The group unload also clears the textures UIAbilityResult loaded into group
    /// 201.
    /// </summary>
    private void Release()
    {
        labTemper = null;
        btnBack = null;
        btnTemper = null;
        lab0 = null;
        lab1 = null;
        lab2 = null;
        if(btns != null)
        {
            btns.Clear();
            btns = null;
        }
        texIcon.mainTexture = null;
        current = null;
        if(ResourceMgr<Texture, TextureMgr>.Instance != null)
        {
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(TextureGroupId);
        }
    }

    private void OnDestroy()
    {
        _instance = null;
        Release();
    }
}
