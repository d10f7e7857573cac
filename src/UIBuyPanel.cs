/*
 * Lets the player buy ability fruit with diamonds for one stat, adding the purchased count
 * straight onto that stat. Show copies the current daldedor's individual values, sets the cap to
 * the room left below 31 and resets the count. The steppers keep the count and total in step with
 * the mall price. Confirm checks diamonds, writes the copy back to UIAbilityMenu.current and
 * refreshes the menu. Awake must run before Show, since it sets Instance and looks up the mall
 * entry that Init reads.
 */
using UnityEngine;

public class UIBuyPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject root;
    [SerializeField]
    private UILabel lab_name;
    [SerializeField]
    private UILabel lab_buyCount;
    [SerializeField]
    private UILabel lab_DanJia;
    [SerializeField]
    private UILabel lab_totalPay;
    [SerializeField]
    private GameObject btn_cut;
    [SerializeField]
    private GameObject btn_add;
    [SerializeField]
    private GameObject btn_Max;
    [SerializeField]
    private GameObject btn_canel;
    [SerializeField]
    private GameObject btn_confirm;

    private int fruitId;
    private int buyCount = 0;
    private int totalpay = 0;

    private int currentIndex = 0;

    private int MaxSize = 0; //最大可买数量

    /// <summary>
    /// Copy of the individual values being edited. It is written back to current only on a paid
    /// confirm.
    /// </summary>
    private DaldedorAbility individual;

    private AudioManager am;

    private Mall mall;

    public static UIBuyPanel Instance { get; private set; }

    void Awake()
    {
        am = ResourceMgr<AudioClip, AudioManager>.Instance;
        buyCount = 0;
        Instance = this;

        fruitId = UIAbilityMenu.abilityFruitId;

        mall = MonoSingleton<MallManager>.Instance.GetMallItemByHashId(fruitId);
        if(mall == null)
        {
            Debug.LogError("能力果初始化出错");
        }
    }

    void Start()
    {
        UIEventListener.Get(btn_cut).onClick = OnClick_btn_cut;
        UIEventListener.Get(btn_add).onClick = OnClick_btn_add;
        UIEventListener.Get(btn_Max).onClick = OnClick_btn_max;
        UIEventListener.Get(btn_canel).onClick = OnClick_btn_canel;
        UIEventListener.Get(btn_confirm).onClick = OnClick_btn_confirm;
    }

    void OnClick_btn_cut(GameObject go)
    {
        if(buyCount != 0)
        {
            buyCount--;
            lab_buyCount.text = buyCount.ToString();
            // The total is recomputed from the count; for example, 3 at a price of 20 gives 60.
            totalpay = buyCount * mall.payAmount;
            lab_totalPay.text = totalpay.ToString();
        }
        am.ClickPlay(SoundType.Click);
    }

    void OnClick_btn_add(GameObject go)
    {
        // Add stops at MaxSize and shows a tip instead.
        if(buyCount < MaxSize)
        {
            buyCount++;
            lab_buyCount.text = buyCount.ToString();
            totalpay = buyCount * mall.payAmount;
            lab_totalPay.text = totalpay.ToString();
        }
        else
        {
             MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4063"));
        }
        am.ClickPlay(SoundType.Click);
    }
    
    void OnClick_btn_max(GameObject go)
    {
        if(buyCount < MaxSize)
        {
            buyCount = MaxSize;
            lab_buyCount.text = buyCount.ToString();
            totalpay = buyCount * mall.payAmount;
            lab_totalPay.text = totalpay.ToString();
        }
        am.ClickPlay(SoundType.Click);
    }
    void OnClick_btn_canel(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        root.SetActive(false);
    }

    void OnClick_btn_confirm(GameObject go)
    {
        int myDiamond = DataManager.I.currData.GetDiamond();
        // A count of 0 costs 0 and passes this check.
        if(totalpay <= myDiamond)
        {
            // Only the stat picked in Show is raised, and only on the copy.
            switch (currentIndex)
            {
                case 0:
                    individual.health = individual.health + buyCount;
                    break;
                case 1:
                    individual.attack = individual.attack + buyCount;
                    break;
                case 2:
                    individual.defence = individual.defence + buyCount;
                    break;
                case 3:
                    individual.specificAttack = individual.specificAttack + buyCount;
                    break;
                case 4:
                    individual.specificDefence = individual.specificDefence + buyCount;
                    break;
                case 5:
                    individual.speed = individual.speed + buyCount;
                    break;
                default:
                     MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4003"));

                    root.SetActive(false);
                    break;
            }

           DataManager.I.currData.ChangeDiamond(-totalpay);

           MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k4004"));
           

           // Assigning the copy replaces current's individual values.
           UIAbilityMenu.current.individual = individual;
        }
        else
        {
            MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k5037"));
        }
        // The menu refreshes and the panel closes whether or not the purchase went through.
        UISingleton<UIAbilityMenu>.Instance.UpdatePanel();
        root.SetActive(false);
        am.ClickPlay(SoundType.Click);
    }

    public void Show(int index)
    {
        root.SetActive(true);
        Init();
        // Cloning keeps stepping and cancelling from touching current.
        individual = UIAbilityMenu.current.individual.Clone();
        currentIndex = index;

        switch (currentIndex)
        {
            case 0:
                // Example: health 28 gives MaxSize 3.
                MaxSize = 31 - individual.health;
                break;
            case 1:
                MaxSize = 31 - individual.attack;
                break;
            case 2:
                MaxSize = 31 - individual.defence;
                break;
            case 3:
                MaxSize = 31 - individual.specificAttack;
                break;
            case 4:
                MaxSize = 31 - individual.specificDefence;
                break;
            case 5:
                MaxSize = 31 - individual.speed;
                break;
            // An index outside 0 to 5 allows up to 31.
            default:
                MaxSize = 31;
                break;
        }
    }


    /// <summary>
    /// Resets the count to 0 and fills the name, unit price and total from the mall entry.
    /// </summary>
    void Init()
    {
        buyCount = 0;
        lab_buyCount.text = buyCount.ToString();
        totalpay = buyCount * mall.payAmount;
        lab_totalPay.text = totalpay.ToString();
        lab_DanJia.text = mall.payAmount.ToString();
        lab_name.text = mall.GetDataBase().GetName();
    }

    void OnDestroy()
    {
        Instance = null;
    }
}
