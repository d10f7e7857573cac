/*
 * Runs the in-game shop panel. Four tab buttons each fill a cached list of row widgets from
 * MallManager's item group, and cheap goods use a second layout (selectPan2, item_table2). A Buy
 * click goes through ClickBuy, which checks the balance, then to a confirmation dialog, then to
 * ConfirmBuyGoods. That method grants items and deducts in-game currency, or for recharge products
 * starts a store purchase through OpenIABHandler. Store callbacks update the cached SKU details
 * and the blocking mask. Unity calls Awake, OnEnable and Start in that order, so the first page is
 * built before Start loads store details and defaultData.
 */
using System;
using System.Timers;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using OnePF;

public class Panel_Mall : MonoBehaviour
{
    /// <summary>
    /// Static handle for other code. Awake and OnEnable set it and Close sets it to null, so it is
    /// null once the panel has closed.
    /// </summary>
    public static Panel_Mall Instance { get; private set; }

    /// <summary>
    /// Set through ShowMainPageWhenClose. ClickClose reads it once, asks Panel_Main to fold, then
    /// clears it.
    /// </summary>
    private bool smFlag;

    /// <summary>
    /// Returns this so the call can be chained onto whatever opens the panel.
    /// </summary>
    public Panel_Mall ShowMainPageWhenClose()
    {
        smFlag = true;
        return this;
    }

    public enum GoosType
    {
        GoldPackage,
        ExpPackage,
        SpecialTemperPackage,
        ExclusiveTemperPackage,
    }

    /// <summary>
    /// ShowPanel stores the tab in currentSelectType. ClickBuy reads it to pick the row list to
    /// search.
    /// </summary>
    public enum SelectType
    {
        None,               //空 
        GiftPackage,        //超级礼包  
        CheapGoods,         //便宜道具
        Boutique,           //精选道具 
        DiamondRecharge,    //钻石充值 
    }

    /// <summary>
    /// Set by ClickBuy when the balance is short. ClickTipsConfirm opens the recharge tab for
    /// Diamond and the gift-package tab for Gold.
    /// </summary>
    public enum NotEnoughType
    { 
        None,
        Diamond,
        Gold,
    }


    public UIScrollView scrollView;

    public GameObject rootPanel;

    public GameObject btn_SuperGiftPackage;

    public GameObject btn_CheapGoods;

    public GameObject btn_SelectedExquisiteGoods;

    public GameObject btn_DiamondRecharge;

    public GameObject girdContent;

    /// <summary>
    /// selectPan1 and girdContent belong to the tabbed layout shown by Show(type, selType).
    /// selectPan2 belongs to the cheap-goods layout shown by the parameterless Show.
    /// </summary>
    public GameObject selectPan1;

    public GameObject selectPan2;
    
    public UIScrollView scrollView2;

    public MyUITable item_table2;

    public GameObject btn_back;

    /// <summary>
    /// item_table parents rows created while isGoldPan is false, and item_table2 parents rows
    /// created while it is true.
    /// </summary>
    public MyUITable item_table;

    /// <summary>
    /// Row prefab cloned by SetSelectItems. Each clone must carry a UIMallItem with a btn_buy
    /// object.
    /// </summary>
    public GameObject prefab;

    /// <summary>
    /// Generic confirm/cancel dialog. What its confirm button does depends on notEnough.
    /// </summary>
    public GameObject tipsPanel;

    public GameObject tipsConfirm;

    public GameObject tipsCancel;

    public UILabel labTipsConfirm;

    public UILabel labTipsContent;

    /// <summary>
    /// Blocking overlay shown while a store purchase runs. FailToBuy also uses its label for
    /// failure text.
    /// </summary>
    public GameObject panel_Mask;

    public UILabel lab_mask;

    /// <summary>
    /// Purchase confirmation dialog. ShowPanel_Buy fills it and ClosePanel_Buy empties it.
    /// </summary>
    public GameObject tipsPanel_Buy;

    public GameObject tipsPanel_Buy_Confirm;

    public GameObject tipsPanel_Buy_Cancel;

    public UILabel labTipsBuy_Name;

    public UILabel labTipsBuy_Des;

    public UILabel labTipBuy_payCount;

    public UISprite sp_BuyGoodsIcon;

    public UISprite sp_payIcon;

    /// <summary>
    /// Shown in place of the price count and currency icon when the item has buyType None. Its text
    /// is copied from the row's lab_forDiamond.
    /// </summary>
    public UILabel lab_DiamondBuy;

    public UILabel lab_x;

    /// <summary>
    /// How many of the item being bought the player owns. ShowUITipsPanel refreshes it after each
    /// purchase.
    /// </summary>
    public UILabel lab_num;

    /// <summary>
    /// Pack size. Visible only when the Mall amount is greater than one.
    /// </summary>
    public UILabel lab_down;

    public GameObject tipsPanel_AfterBuy;

    public GameObject tipsPanel_AfterBuy_Confirm;

    public UILabel labTipsAfterBuy;

    /// <summary>
    /// Row widgets for one tab. SetPageList creates them only while the list is null or empty, so a
    /// later ShowPanel reuses existing rows and only hides or shows them.
    /// </summary>
    private List<UIMallItem> giftPackagelist;

    private List<UIMallItem> cheapGoodsList;

    private List<UIMallItem> boutiqueList;

    private List<UIMallItem> diamondRechargeList;

    //贴图名
    private List<string> giftPackageString;

    /// <summary>
    /// Icon names for one tab, indexed like its row list. Close sets these lists to null, so they
    /// are rebuilt from item data on the next show.
    /// </summary>
    private List<string> cheapGoodsString;

    private List<string> boutiqueString;

    private List<string> diamondRechargeString;

    /// <summary>
    /// Save data captured in Start. AddItem and JudgeBuy read it, so they depend on Start having
    /// run.
    /// </summary>
    private GameData defaultData;

    private SelectType currentSelectType;

    /// <summary>
    /// Mall record picked by the last Buy click. The confirm handler and both ShowUITipsPanel
    /// overloads dereference it, so ClickBuy must have set it since the last Close.
    /// </summary>
    private Mall currentBuyMallItem;

    private NotEnoughType notEnough;

    /// <summary>
    /// Sprites of the four tab buttons, all recolored together by ChangeColorForBtn.
    /// </summary>
    private List<UISprite> btnSps;

    /// <summary>
    /// Set by ShowInOtherPanel and cleared by Close. While set, OnEnable does not open the default
    /// tab and ClickClose leaves Panel_Money visible.
    /// </summary>
    private bool isOpenThisInOtherPanel;

    /// <summary>
    /// The selected tab button. A tab click on this same button returns early, so the page is not
    /// rebuilt.
    /// </summary>
    private GameObject currentBtn;

    private AudioManager am;

    /// <summary>
    /// Store SKU details. While this is null, ShowPanel prices recharge rows from MallManager's HK
    /// price instead of the store.
    /// </summary>
    private List<SkuDetails> listDetail;

    /// <summary>
    /// True in the cheap-goods layout. It chooses which scroll view and table ShowPanel resets and
    /// which table new rows are parented under.
    /// </summary>
    private bool isGoldPan;

    private TextureMgr tmgr;

    /// <summary>
    /// Texture group that Close unloads.
    /// </summary>
    public const int IconGroupId = 3333;

    /// <summary>
    /// Runs on every enable: re-registers Instance, drops store details, hides the mask, then opens
    /// the gift-package tab unless ShowInOtherPanel has already chosen one.
    /// </summary>
    void OnEnable()
    {
        Instance = this;

        listDetail = null;

        panel_Mask.SetActive(false);

        rootPanel.SetActive(true);

    	scrollView.ResetPosition();
        if (!isOpenThisInOtherPanel)
        {
            Show(Mall.GroupDType.GiftPackage, SelectType.GiftPackage);
        }
    }

    /// <summary>
    /// Caches the audio and texture managers and wires every button. It runs before the first
    /// OnEnable, so am and btnSps exist when that first Show needs them.
    /// </summary>
    void Awake()
    {
        //贴图管理
        tmgr = ResourceMgr<Texture, TextureMgr>.Instance;

        Instance = this;

		am = ResourceMgr<AudioClip, AudioManager>.Instance;
        if (btnSps == null || btnSps.Count == 0)
        {
            btnSps = new List<UISprite>();
            btnSps.Add(btn_CheapGoods.GetComponent<UISprite>());
            btnSps.Add(btn_DiamondRecharge.GetComponent<UISprite>());
            btnSps.Add(btn_SelectedExquisiteGoods.GetComponent<UISprite>());
            btnSps.Add(btn_SuperGiftPackage.GetComponent<UISprite>());
        }

        UIEventListener.Get(btn_SuperGiftPackage).onClick = ClickSuperGiftPackage;

        UIEventListener.Get(btn_CheapGoods).onClick = ClickCheapGoods;

        UIEventListener.Get(btn_SelectedExquisiteGoods).onClick = ClickExquisiteGoods;

        UIEventListener.Get(btn_DiamondRecharge).onClick = ClickDiamondRecharge;

        UIEventListener.Get(btn_back).onClick = ClickClose;

        UIEventListener.Get(tipsCancel).onClick = ClickTipsCancel;

        UIEventListener.Get(tipsConfirm).onClick = ClickTipsConfirm;

        UIEventListener.Get(tipsPanel_Buy_Confirm).onClick = ClickTipsPanel_Buy_Confirm;

        UIEventListener.Get(tipsPanel_Buy_Cancel).onClick = ClickTipsPanel_Buy_Cancel;

        UIEventListener.Get(tipsPanel_AfterBuy_Confirm).onClick = ClickAfterBuyConfirm;
    	
    }

    /// <summary>
    /// Runs after the first OnEnable, so the first page was built without store details. Fetches
    /// those details and the save data, and hides the three dialogs.
    /// </summary>
    void Start()
    {
        listDetail = OpenIABHandler.Instance.GetDetails();
        
        tipsPanel.SetActive(false);

        tipsPanel_AfterBuy.SetActive(false);

        tipsPanel_Buy.SetActive(false);

        defaultData = DataManager.I.currData;
    }

    /// <summary>
    /// Sets all four tabs to sprite a12, then sets the given button to a13, so only that button
    /// differs from the rest.
    /// </summary>
    private void ChangeColorForBtn(GameObject btn)
    {
        foreach (var item in btnSps)
        {
            item.spriteName = "a12";
        }
        btn.GetComponent<UISprite>().spriteName = "a13";
    }

    /// <summary>
    /// Closes both the purchase confirmation and the after-purchase dialog.
    /// </summary>
    private void ClickAfterBuyConfirm(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        tipsPanel_Buy.SetActive(false);
        tipsPanel_AfterBuy.SetActive(false);
    }


    
    /// <summary>
    /// Each of the four tab handlers plays the click sound, ignores a click on the tab already
    /// selected, marks the new tab and rebuilds the page. They differ only in the group and tab
    /// they pass.
    /// </summary>
    private void ClickDiamondRecharge(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
		if (go == currentBtn)
			return;
		currentBtn = go;
        ChangeColorForBtn(go);

        ShowPanel(Mall.GroupDType.DiamondRecharge, SelectType.DiamondRecharge);
    }

    private void ClickSuperGiftPackage(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
		if (go == currentBtn)
			return;
		currentBtn = go;
        ChangeColorForBtn(go);

        ShowPanel(Mall.GroupDType.GiftPackage, SelectType.GiftPackage);
    }

    private void ClickCheapGoods(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
		if (go == currentBtn)
			return;
		currentBtn = go;
        ChangeColorForBtn(go);

        ShowPanel(Mall.GroupDType.CheapGoods, SelectType.CheapGoods);
    }
    
    private void ClickExquisiteGoods(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
		if (go == currentBtn)
			return;
		currentBtn = go;
        ChangeColorForBtn(go);

        ShowPanel(Mall.GroupDType.Boutique, SelectType.Boutique);
    }

    /// <summary>
    /// Runs when the player confirms a purchase. It re-checks the balance, calls ConfirmBuyGoods,
    /// and then chooses which follow-up message, if any, to show.
    /// </summary>
    private void ClickTipsPanel_Buy_Confirm(GameObject go)
    {
        am.ClickPlay(SoundType.Click);

        // The balance is checked again at confirm time. If it is short, the message is shown and
        // nothing is granted or charged.
        if(currentBuyMallItem.buyType == Mall.TypeForBuy.Diamond)
        {
            if(DataManager.I.currData.GetDiamond() < currentBuyMallItem.payAmount)
            {
                ShowUITipsPanel(Localization.Get("k8229"));
                return;
            }
        }
        else if(currentBuyMallItem.buyType == Mall.TypeForBuy.Gold)
        {
            if(DataManager.I.currData.GetGold() < currentBuyMallItem.payAmount)
            {
                ShowUITipsPanel(Localization.Get("k8230"));
                return;
            }
        }


        // ConfirmBuyGoods returns true both for a finished in-game purchase and for a store
        // purchase it has started. Recharge and gift-package purchases return here with no award
        // tip; the gift package shows its results through AddItem.
        if (ConfirmBuyGoods())
        {
            if (currentBuyMallItem.buyType == Mall.TypeForBuy.None)
            {
                return;
            }
            else
            {
                if (currentBuyMallItem.group == Mall.GroupDType.DiamondRecharge || currentBuyMallItem.group == Mall.GroupDType.GiftPackage)
                {
                    return;
                }
                // Boutique and cheap goods show the granted amount with the item's icon and name.
                // Example: buying a pack of 3 shows 3 next to that item's icon.
                Item i = currentBuyMallItem.GetDataBase();
                ShowUITipsPanel(currentBuyMallItem.amount, i.database.icon, i.GetName());
            }
        }
        else
        {
            // ConfirmBuyGoods returns false only on the recharge path, when JudgeBuy refuses or no
            // SKU exists. Items without an in-game price stop silently; others get the k8255
            // message formatted with the product name.
            if (currentBuyMallItem.buyType == Mall.TypeForBuy.None)
            {
                return;
            }
            else
            {
                ShowUITipsPanel(string.Format(Localization.Get("k8255"),currentBuyMallItem.GetDataBase().GetName()));
            }
        }
    }

    /// <summary>
    /// Sends a text message to GetAwardsManager and refreshes the owned count of
    /// currentBuyMallItem, so that field must be set.
    /// </summary>
    private void ShowUITipsPanel(string text)
    { 
        MonoSingleton<GetAwardsManager>.Instance.SetMallTips(text);
        lab_num.text = DataManager.I.currData.GetItemAmount(currentBuyMallItem.hashId, false).ToString();
    }

    /// <summary>
    /// Award version of the message: shows an amount, icon and name through GetAwardsManager, then
    /// refreshes the owned count the same way.
    /// </summary>
    private void ShowUITipsPanel(int amount,string icon,string name,int hashId = 0)
    { 
        MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem(amount, icon, name, hashId);
         lab_num.text = DataManager.I.currData.GetItemAmount(currentBuyMallItem.hashId, false).ToString();
    }

    /// <summary>
    /// Cancel closes the purchase dialog and blanks its labels and sprites.
    /// </summary>
    private void ClickTipsPanel_Buy_Cancel(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        ClosePanel_Buy();
    }

    private void ClickTipsCancel(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        tipsPanel.SetActive(false);
    }

    /// <summary>
    /// Confirming after a shortfall jumps to the matching tab and updates currentBtn, so the tab
    /// handler's repeat-click guard stays correct. With notEnough None it only closes the dialog.
    /// </summary>
    private void ClickTipsConfirm(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        if (notEnough == NotEnoughType.Diamond)
        {
            currentBtn = btn_DiamondRecharge;
            ChangeColorForBtn(btn_DiamondRecharge);
            ShowPanel(Mall.GroupDType.DiamondRecharge, SelectType.DiamondRecharge);
        }
        else if (notEnough == NotEnoughType.Gold) 
        {
            currentBtn = btn_SuperGiftPackage;
            ChangeColorForBtn(btn_SuperGiftPackage);
            ShowPanel(Mall.GroupDType.GiftPackage, SelectType.GiftPackage);
        }
        tipsPanel.SetActive(false);
    }

    /// <summary>
    /// 清除页面上的控制
    /// </summary>
    private void ClearAllSelectItem()
    {
        // Hides the rows of all four tabs without destroying them. ClearSelectItem skips null and
        // empty lists.
        ClearSelectItem(giftPackagelist);

        ClearSelectItem(cheapGoodsList);

        ClearSelectItem(boutiqueList);

        ClearSelectItem(diamondRechargeList);
    }

    private void ClearSelectItem(List<UIMallItem> mallList)
    {
        if (mallList != null && mallList.Count > 0)
        {
            for (int i = 0; i < mallList.Count; i++)
            {
                mallList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 购买!
    /// </summary>
    private bool ConfirmBuyGoods()
    {
        // Grants first, then charges. Boutique and cheap goods go into the inventory, and gift
        // packages are added and used at once. Recharge products start a store purchase and return
        // early, so they never reach the currency deduction. Example: a Gold item with payAmount
        // 500 and amount 3 adds 3 to the stack, then calls ChangeGold(-500).
        Item item = currentBuyMallItem.GetDataBase();
        switch (currentBuyMallItem.group)
        {
            case Mall.GroupDType.Boutique:
            case Mall.GroupDType.CheapGoods:
                AddItem(item.database.hashId, currentBuyMallItem.amount);
                break;
            case Mall.GroupDType.GiftPackage:
                AddItem(item.database.hashId, currentBuyMallItem.amount, true);
                break;
            case Mall.GroupDType.DiamondRecharge:
                // Recharge products are bought through the store by SKU string. JudgeBuy first
                // rejects a purchase that would take a balance past GameData.MAXNUMBER.
                string type = GetTypeString(currentBuyMallItem.hashId);
                if(!JudgeBuy(type))
                {
                    UIConfirmationBox.Instance.Show(Localization.Get("k4002"));
                    Debug.LogWarning("Diamond or Gold was out of range ");
                    return false;
                }
                else if(type != string.Empty)
                {
                    Debug.Log("Buying Goods in Mall!");
                    // The mask stays up after this method returns. It goes down when CloseMask, a
                    // QuerySuccess overload, QueryLose or FailToBuy's coroutine hides it.
                    panel_Mask.SetActive(true);
                    lab_mask.text = "正在購買,請不要關閉遊戲...";
                    OpenIABHandler.Instance.PurchaseProduct(type);

                    return true;
                }
                else
                {
                    Debug.LogWarning("The GetTypeString method is retun Empty, please check this method ");
                    return false;
                }
            case Mall.GroupDType.none:
                break;
        }



        //购买！
        switch (currentBuyMallItem.buyType)
        {
            // Charges payAmount in the item's own currency. buyType None charges nothing.
            case Mall.TypeForBuy.Diamond:
                DataManager.I.currData.ChangeDiamond(-currentBuyMallItem.payAmount);
                break;
            case Mall.TypeForBuy.Gold:
                DataManager.I.currData.ChangeGold(-currentBuyMallItem.payAmount);
                break;
        }

        return true;
    }

    /// <summary>
    /// Adds the fixed increment for the given SKU to the current balance and compares the result
    /// with GameData.MAXNUMBER. pm_giftbag_3 checks both diamonds and gold. Example: with diamonds
    /// at MAXNUMBER minus 100, pm_diamond_item2 adds 138, the sum is over the limit, and the result
    /// is false. An unknown SKU also gives false.
    /// </summary>
    private bool JudgeBuy(string type)
    {
        int diamond = defaultData.GetDiamond();
        int gold = defaultData.GetGold();
     
		switch (type)
		{
		case "pm_giftbag4":
			diamond = diamond + 2988;
			if (GameData.MAXNUMBER >= diamond)
				return true;
			else return false;
		case "pm_giftbag_3":
			diamond = diamond + 1988;
            gold = gold + 100000;
			if (GameData.MAXNUMBER >= diamond && GameData.MAXNUMBER >= gold)
				return true;
			else return false;
		case "pm_giftbag_2":
			diamond = diamond + 988;
			if (GameData.MAXNUMBER >= diamond)
			    return true;
			else return false;
		case "pm_giftbag_1":
			diamond = diamond + 298;
			if (GameData.MAXNUMBER >= diamond)
				return true;
			else return false;
		case "pm_diamond_item1":
			diamond = diamond + 68;
			if (GameData.MAXNUMBER >= diamond)
				return true;
			else return false;
		case "pm_diamond_item2":
			diamond = diamond + 138;
			if (GameData.MAXNUMBER >= diamond)
				return true;
			else return false;
		case "pm_diamond_item3":
			diamond = diamond + 208;
			if (GameData.MAXNUMBER >= diamond)
				return true;
			else return false;

		default:
			return false;
		}
    }

    /// <summary>
    /// 获取购买类型
    /// </summary>
    private string GetTypeString(int hashId)
    {
        // Maps seven recharge hash ids to store SKU strings. Any other id gives string.Empty,
        // which ConfirmBuyGoods treats as having no product.
        switch (hashId)
        {
            
			case 3074: return "pm_giftbag4";
			case 3075: return "pm_giftbag_3";
			case 3076: return "pm_giftbag_2";
			case 3077: return "pm_giftbag_1";
			case 3078: return "pm_diamond_item1";
			case 3079: return "pm_diamond_item2";
			case 3080: return "pm_diamond_item3";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Receives, through a callback, the result list that AddItem checks after using an item.
    /// </summary>
    public void ShowAfterBuyToUseInMallPanel(Func<List<MallShowString>> callBack)
    {
        mallShowList = callBack();
    }

    /// <summary>
    /// Only ShowAfterBuyToUseInMallPanel gives this a value. AddItem sets it to null before using
    /// the item, so a non-null value afterwards means the use path reported results through that
    /// method.
    /// </summary>
    private List<MallShowString> mallShowList;
    /// <summary>
    /// Uses an item from the shop context. With no reported results it shows k4003. Otherwise it
    /// shows k4004, and on confirmation it opens a capture tip for each entry carrying DaldedorData
    /// and an award tip for every other entry.
    /// </summary>
    public void AddItem(int hashId)
    {
        mallShowList = null;
        Item it = MonoSingleton<ItemMgr>.Instance.GetItem(hashId);
        it.ApplyUsingByMallPanel();
        if(mallShowList == null)
        {
            UIConfirmationBox.Instance.Show(Localization.Get("k4003"));
        }
        else
        {
            UIConfirmationBox.Instance.Show(Localization.Get("k4004"), () =>
                {
                    if (mallShowList.Count > 0)
                    {
                        for (int i = 0; i < mallShowList.Count; i++)
                        {
                            DaldedorData pd = mallShowList[i]._pd;
                            if (pd != null)
                            {
                                // The lambda captures this iteration's pd, so each loaded panel
                                // opens with its own entry.
                                GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetCeleMonsterData, (go) =>
                                {
                                    go.GetComponent<UICapturedTip>().Open(CapturedTitle.GetANewPkm, pd, null, true);
                                });
                            }
                            else
                            {
                                ShowUITipsPanel(mallShowList[i].amount, mallShowList[i].icon, mallShowList[i].name);
                            }
                        }
                    }

                }
            );
                
            // Loads the awards panel if none exists, otherwise reuses the existing one, so the
            // queued award tips get shown.
            if(Panel_GetAwards.Instance == null)
            {
                GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_GetAwards, (go) =>
                {
                    go.GetComponent<Panel_GetAwards>().ShowCoroutine();
                });
            }
            else
            {
                Panel_GetAwards.Instance.ShowCoroutine();
            }
        }	
    }

    /// <summary>
    /// With isUse set, the item is used at once, reporting through mallShowList the same way as the
    /// public AddItem but with award tips only. Otherwise the amount goes into defaultData.
    /// </summary>
    private void AddItem(int hashId,int amount,bool isUse = false)
    {
        if(isUse)
        {
            mallShowList = null;
            Item it = MonoSingleton<ItemMgr>.Instance.GetItem(hashId);
            it.ApplyUsingByMallPanel();
            if (mallShowList == null)
            {
                UIConfirmationBox.Instance.Show(Localization.Get("k4003"));
            }
            else
            {
                UIConfirmationBox.Instance.Show(Localization.Get("k4004"), () =>
                {
                    for (int i = 0; i < mallShowList.Count; i++)
                    {
                        ShowUITipsPanel(mallShowList[i].amount, mallShowList[i].icon, mallShowList[i].name);
                    }
                }
                );

                if (Panel_GetAwards.Instance == null)
                {
                    GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_GetAwards, (go) =>
                    {
                        go.GetComponent<Panel_GetAwards>().ShowCoroutine();
                    });
                }
                else
                {
                    Panel_GetAwards.Instance.ShowCoroutine();
                }
            }

        }
        else if (defaultData.HasItem(hashId))
        {
            // An existing stack passes amount to UpdateItemAmount. A new id gets a fresh ItemData
            // holding that amount.
            defaultData.UpdateItemAmount(hashId,amount);
        }
        else
        {
            ItemData it = new ItemData();
            it.hashId = hashId;
            it.amount = amount;
            defaultData.AddItem(it);
        }
    }

    private object IsNull(Item item,GoosType type)
    {
        switch (type)
        {
            case GoosType.ExpPackage:
                ExpPackage e1 = item as ExpPackage;
                return e1;
            case GoosType.GoldPackage:
                GoldPackage e2 = item as GoldPackage;
                return e2;
            case GoosType.SpecialTemperPackage:
                SpecialTemperPackage e3 = item as SpecialTemperPackage;
                return e3;
            case GoosType.ExclusiveTemperPackage:
                ExclusiveTemperPackage e4 = item as ExclusiveTemperPackage;
                return e4;
            default:
                return null;
        }
    }

    /// <summary>
    /// Store query result. A null list keeps the details already cached. The mask is hidden either
    /// way.
    /// </summary>
    public void QuerySuccess(List<SkuDetails> list)
    {
        if (list != null)
        {
            listDetail = list;
        }
        else
        {
            Debug.Log("Querry success, but SkuDetail list is null!");
        }
        panel_Mask.SetActive(false);
    }

    /// <summary>
    /// Passes the cached details to the caller and then opens the recharge tab. A null callback
    /// only hides the mask.
    /// </summary>
    public void QuerySuccess(Action<List<SkuDetails>> callBack)
    {
        if (callBack != null)
        {
            callBack(listDetail);
            currentBtn = btn_DiamondRecharge;
            ChangeColorForBtn(currentBtn);
            ShowPanel(Mall.GroupDType.DiamondRecharge, SelectType.DiamondRecharge);
        }
        panel_Mask.SetActive(false);
    }

    /// <summary>
    /// On a failed query, hides the mask and every row, leaving the page empty.
    /// </summary>
    public void QueryLose()
    {
        Debug.LogError("Query lose");
        panel_Mask.SetActive(false);
        ClearAllSelectItem();
    }

    /// <summary>
    /// Shows the failure text on the mask for 1.2 seconds, then hides it.
    /// </summary>
    public void FailToBuy(string tips)
    {
        StartCoroutine(BuyTips(tips));
    }

    private IEnumerator BuyTips(string tips)
    {
        panel_Mask.SetActive(true);
        lab_mask.text = tips;
        yield return new WaitForSeconds(1.2f);
        CloseMask();
    }

    public void CloseMask()
    {
        panel_Mask.SetActive(false);
    }

    /// <summary>
    /// Cheap-goods layout: swaps in selectPan2, shows the money bar and builds rows under
    /// item_table2, since isGoldPan is set before ShowPanel runs.
    /// </summary>
    public void Show()
    {
        girdContent.SetActive(false);
        selectPan1.SetActive(false);
        selectPan2.SetActive(true);
        isGoldPan = true;
        UISingleton<Panel_Money>.Instance.Show(true);
        ShowPanel(Mall.GroupDType.CheapGoods, Panel_Mall.SelectType.CheapGoods);
    }

    /// <summary>
    /// The cheap-goods tab always goes to the parameterless Show. Any other group switches back to
    /// the tabbed layout and selects the tab button matching the group.
    /// </summary>
    public void Show(Mall.GroupDType type, SelectType selType,bool isOpenThisInOtherPanel = false)
    {
        if(type == Mall.GroupDType.CheapGoods && selType == Panel_Mall.SelectType.CheapGoods )
        {
            Show();
            return;
        }
        isGoldPan = false;
        girdContent.SetActive(true);
        selectPan1.SetActive(true);
        selectPan2.SetActive(false);

        switch (type)
        {
            case Mall.GroupDType.Boutique:
                currentBtn = btn_SelectedExquisiteGoods;
                break;
            case Mall.GroupDType.CheapGoods:
                currentBtn = btn_CheapGoods;
                break;
            case Mall.GroupDType.DiamondRecharge:
                currentBtn = btn_DiamondRecharge;
                break;
            case Mall.GroupDType.GiftPackage:
                currentBtn = btn_SuperGiftPackage;
                break;
            // Group none returns before recoloring or rebuilding, so the page stays as it was.
            case Mall.GroupDType.none:
                return;
            default:
                break;
        }
        ChangeColorForBtn(currentBtn);
        ShowPanel(type, selType);
    }

    /// <summary>
    /// Sets the flag first, so OnEnable and ClickClose treat this opening as nested in another
    /// panel.
    /// </summary>
    public void ShowInOtherPanel(Mall.GroupDType type, SelectType selType)
    {
        isOpenThisInOtherPanel = true;
        Show(type, selType, false);
    
    }

    /// <summary>
    /// Collects each item's database icon name in list order, so index i matches row i.
    /// </summary>
    private List<string> GetItemIconName(List<Item> list)
    { 
        List<string> iconList = new List<string>();
        string iName = string.Empty;
        for(int i = 0 ,m = list.Count; i < m;i++)
        {
            iName = list[i].database.icon;
            iconList.Add(iName);
        }

        return iconList;
    }

    /// <summary>
    /// Builds or reuses the tab's row and icon lists and hands them back through the ref
    /// parameters. For None both stay null.
    /// </summary>
    private bool SetItemList(SelectType selectType,ref List<UIMallItem> mallList, ref List<string> texs,List<Item> itemList)
    {
        bool error = false;
        switch (selectType)
        {
            case SelectType.Boutique:
                error = SetPageList(ref boutiqueList, itemList, ref boutiqueString);
                texs = boutiqueString;
                mallList = boutiqueList;
                break;
            case SelectType.CheapGoods:
                error = SetPageList(ref cheapGoodsList, itemList, ref cheapGoodsString);
                texs = cheapGoodsString;
                mallList = cheapGoodsList;
                break;
            case SelectType.DiamondRecharge:
                error = SetPageList(ref diamondRechargeList, itemList, ref diamondRechargeString);
                texs = diamondRechargeString;
                mallList = diamondRechargeList;
                break;
            case SelectType.GiftPackage:
                error = SetPageList(ref giftPackagelist, itemList, ref giftPackageString);
                texs = giftPackageString;
                mallList = giftPackagelist;
                break;
            case SelectType.None:
                break;
            default:
                break;
        }
        return error;
    }

    /// <summary>
    /// Creates rows only while the cached row list is null or empty, and icon names only while the
    /// icon list is null or empty. New rows go under whichever table isGoldPan selects at that
    /// moment.
    /// </summary>
    private bool SetPageList(ref List<UIMallItem> mallItemList,List<Item> itemList,ref List<string> strList)
    {
        bool error = false;
        if (mallItemList == null || mallItemList.Count == 0)
        {
            mallItemList = SetSelectItems(itemList.Count);
            error = false;
        }
        else
        {
            error = true;
        }

        if (strList == null || strList.Count == 0)
        {
            strList = GetItemIconName(itemList);
            error = false;
        }
        else
        {
            error = true;
        }
        return error;
    }

    /// <summary>
    /// Hides every row, fetches the group's items, fills each row by index, then shows the rows and
    /// repositions the active table. Only rows the loop has filled are shown.
    /// </summary>
    private void ShowPanel(Mall.GroupDType type, SelectType selectType)
    {
        currentSelectType = selectType;

        ClearAllSelectItem();

        List<Item> items = MonoSingleton<MallManager>.Instance.GetItemsByGroup(type);
        List<string> icons = null;
        List<UIMallItem> mallItems = null;

        SetItemList(selectType, ref mallItems, ref icons, items);

        // Row i is paired with item i. The cached row list was sized from the first item list for
        // this tab, so the group must keep returning the same count.
        for (int i = 0; i < items.Count; i++)
        {
            // Store pricing is used only for the recharge tab and only once store details exist.
            // Every other case is priced from the MallManager record.
            if (selectType != SelectType.DiamondRecharge || listDetail == null)
            {
                if (selectType == SelectType.DiamondRecharge)
                {
                    // Without store details, recharge rows show price_Android_HK prefixed with
                    // HK$.
                    mallItems[i].SetPayAmount( "HK$" + MonoSingleton<MallManager>.Instance.GetMallItemByHashId(items[i].database.hashId).price_Android_HK);
                }
                else
                {
                    mallItems[i].SetPayAmount(MonoSingleton<MallManager>.Instance.GetMallItemByHashId(items[i].database.hashId).payAmount);
                }

                mallItems[i].SetItemDes(items[i].GetDesc());
                mallItems[i].SetItemName(items[i].GetName());


				int itemAmount = MonoSingleton<MallManager>.Instance.GetMallItemByHashId(items[i].database.hashId).amount;

                // A pack label appears only for amounts above one. Example: amount 5 shows the
                // label with 5, and amount 1 hides it.
                if (itemAmount > 1)
                {
					mallItems[i].SetDownLab(true, itemAmount);
                }
                else
                {
					mallItems[i].SetDownLab(false, itemAmount);
                }

                mallItems[i].SetPayTypeIcon(MonoSingleton<MallManager>.Instance.GetMallItemByHashId(items[i].database.hashId).buyType);

                mallItems[i].HashId = items[i].database.hashId;

                mallItems[i].SetLabBuy(Localization.Get("k8231"));

            }
            else
            {

                // Recharge row priced from the store SKU found by hash id.
                SkuDetails detail = GetDetail(items[i].database.hashId);
                if (detail != null)
                {
                    mallItems[i].SetItemDes(items[i].GetDesc());
                    mallItems[i].SetItemName(items[i].GetName());

                    // CNY uses ￥ plus PriceValue. HKD and TWD keep Price if it already has the HK
                    // or NT prefix, otherwise they add it; for example, $38 becomes HK$38. Other
                    // currencies show Price unchanged.
                    if (detail.CurrencyCode == "CNY")
                    {
                        mallItems[i].SetPayAmount("￥" + detail.PriceValue);
                    }
                    else if(detail.CurrencyCode == "HKD")
                    {
                        if(detail.Price.Contains("HK"))
                        {
                            mallItems[i].SetPayAmount(detail.Price);
                        }
                        else
                        {
                            mallItems[i].SetPayAmount("HK"+detail.Price);
                        }
                    }
                    else if(detail.CurrencyCode == "TWD")
                    {
                        if(detail.Price.Contains("NT"))
                        {
                            mallItems[i].SetPayAmount(detail.Price);
                        }
                        else
                        {
                            mallItems[i].SetPayAmount("NT" + detail.Price);
                        }
                    }
                    else
                    {
                        mallItems[i].SetPayAmount(detail.Price);
                    }

                    mallItems[i].SetPayTypeIcon(MonoSingleton<MallManager>.Instance.GetMallItemByHashId(items[i].database.hashId).buyType);

                    mallItems[i].HashId = items[i].database.hashId;

                    mallItems[i].SetLabBuy(Localization.Get("k8231"));
                }
                else
                {
                    // A single missing SKU hides the whole page and stops before any row is shown.
                    ClearAllSelectItem();
                    return;
                }
            }
            mallItems[i].SetIconToSp(icons[i]);
        }

        for (int j = 0; j < mallItems.Count; j++)
        {
            mallItems[j].gameObject.SetActive(true);
        }

        if (isGoldPan)
        {
            scrollView2.ResetPosition();
            item_table2.Reposition();
        }
        else
        {
            scrollView.ResetPosition();
            item_table.Reposition();
        }

    }

    /// <summary>
    /// Looks up the SKU string for the hash id and returns the first cached detail whose trimmed
    /// Sku matches. Returns null when no details are cached or none matches.
    /// </summary>
    private SkuDetails GetDetail(int hashid)
    {
        string sku = GetTypeString(hashid);
        if (listDetail == null || listDetail.Count == 0)
            return null;
        for (int i = listDetail.Count, j = 0; j < i; j++)
        {
            if (listDetail[j].Sku.Trim() == sku.Trim())
                return listDetail[j];
        }
        return null;
    }

    /// <summary>
    /// Clones count rows under the active table and wires each row's buy button to ClickBuy.
    /// </summary>
    private List<UIMallItem> SetSelectItems(int count)
    {
        List<UIMallItem> itemBuyList = new List<UIMallItem>();

        MyUITable mTable;
        
        if(isGoldPan)
        {
            mTable = item_table2;
        }
        else
        {
            mTable = item_table;
        }
        

        for(int i = 0;i < count;i++)
        {
            itemBuyList.Add(NGUITools.AddChild(mTable.gameObject, prefab).GetComponent<UIMallItem>());
            UIEventListener.Get(itemBuyList[i].btn_buy).onClick = ClickBuy;
        }

        return itemBuyList;
    }

    /// <summary>
    /// Finds the clicked row in the current tab's list, loads its Mall record, and opens the
    /// confirmation dialog if the player can pay. A short balance shows a message and records which
    /// currency ran out.
    /// </summary>
    private void ClickBuy(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        UIMallItem currentMallItem = null;
        switch (currentSelectType)
        {
            case SelectType.Boutique:
                 // GetClickItem must find the button in this tab's list; a null row would fail on
                 // GetItem.
                 currentBuyMallItem = MonoSingleton<MallManager>.Instance.GetMallItemByHashId(GetClickItem(go, boutiqueList).GetItem().database.hashId);
                 break;
            case SelectType.CheapGoods :
                currentBuyMallItem = MonoSingleton<MallManager>.Instance.GetMallItemByHashId(GetClickItem(go, cheapGoodsList).GetItem().database.hashId);
                break;
            case SelectType.DiamondRecharge:
                currentBuyMallItem = MonoSingleton<MallManager>.Instance.GetMallItemByHashId(GetClickItem(go, diamondRechargeList).GetItem().database.hashId);
                break;
            case SelectType.GiftPackage :
                currentBuyMallItem = MonoSingleton<MallManager>.Instance.GetMallItemByHashId(GetClickItem(go, giftPackagelist).GetItem().database.hashId);
                break;
            case SelectType.None:
                currentBuyMallItem = null;
                break;
            default:
                break;
        }
		if (currentBuyMallItem != null)
		{
			// Takes the row that owns the clicked button, so the dialog can copy its icon and
			// labels.
			currentMallItem = go.GetComponentInParent<UIMallItem>();
		
	        if (currentBuyMallItem.buyType == Mall.TypeForBuy.Diamond)
	        {
	            if (DataManager.I.currData.GetDiamond() >= currentBuyMallItem.payAmount)
	            {
	                ShowPanel_Buy(currentBuyMallItem, currentMallItem);
	            }
	            else
	            {
                    ShowUITipsPanel(Localization.Get("k8229"));
	                notEnough = NotEnoughType.Diamond;
	            }
	        }
	        else if (currentBuyMallItem.buyType == Mall.TypeForBuy.Gold)
	        {
	            if (DataManager.I.currData.GetGold() >= currentBuyMallItem.payAmount)
	            {
	                ShowPanel_Buy(currentBuyMallItem, currentMallItem);
	            }
	            else
	            {
                    ShowUITipsPanel(Localization.Get("k8230"));
	                notEnough = NotEnoughType.Gold;
	            }
	        }
	        else if(currentBuyMallItem.buyType == Mall.TypeForBuy.None)
	        {
	            ShowPanel_Buy(currentBuyMallItem, currentMallItem);
	        }
		}
    }

    /// <summary>
    /// 显示确认购买
    /// </summary>
    private void ShowPanel_Buy(Mall currentMall,UIMallItem mallItem)
    {
        // Resets the shared widgets, then picks one of three layouts. buyType None shows the row's
        // lab_forDiamond text instead of a price. Gift packages hide the owned count. Everything
        // else shows price, currency icon and owned count.
        lab_x.gameObject.SetActive(true);
        labTipBuy_payCount.gameObject.SetActive(true);
        sp_payIcon.gameObject.SetActive(true);
        lab_DiamondBuy.gameObject.SetActive(false);

        tipsPanel_Buy.SetActive(true);

        labTipsBuy_Name.text = currentMall.GetDataBase().GetName();

        labTipsBuy_Des.text = currentMall.GetDataBase().GetDesc();

        if (currentMall.buyType == Mall.TypeForBuy.None)
        {
            lab_num.gameObject.SetActive(false);               
            lab_DiamondBuy.gameObject.SetActive(true);
            labTipBuy_payCount.gameObject.SetActive(false);
            sp_payIcon.gameObject.SetActive(false);
            lab_x.gameObject.SetActive(false);
        }
        else if (currentMall.group == Mall.GroupDType.GiftPackage)
        {
            lab_num.gameObject.SetActive(false);
            lab_DiamondBuy.gameObject.SetActive(false);
            labTipBuy_payCount.gameObject.SetActive(true);
            sp_payIcon.gameObject.SetActive(true);
            lab_x.gameObject.SetActive(true);
        }
        else
        {
            lab_num.gameObject.SetActive(true);
            lab_DiamondBuy.gameObject.SetActive(false);
            labTipBuy_payCount.gameObject.SetActive(true);
            sp_payIcon.gameObject.SetActive(true);
            lab_x.gameObject.SetActive(true);
        }


        lab_DiamondBuy.text = mallItem.lab_forDiamond.text;
        labTipBuy_payCount.text = currentMall.payAmount.ToString();
        sp_BuyGoodsIcon.spriteName = mallItem.GetIconName();
        sp_payIcon.spriteName = mallItem.GetPayTypeIcon();
        lab_num.text = DataManager.I.currData.GetItemAmount(currentMall.hashId, false).ToString();

        // Pack size shows only above one. Example: amount 10 shows 10, and amount 1 hides the
        // label.
        lab_down.gameObject.SetActive(currentMall.amount > 1 ? true : false);

        lab_down.text = (currentMall.amount).ToString();
    }

    /// <summary>
    /// Returns the hash id with its row index in the given tab's list. Returns null when that tab's
    /// list was never built or holds no row with this hash id.
    /// </summary>
    public MallIndex GetMallItemHashIdAndIndex(SelectType type,int hashId)
    {
        List<UIMallItem> list;
        switch (type)
        {
            case SelectType.Boutique :
                list = boutiqueList;
                break;
            case SelectType.CheapGoods:
                list = cheapGoodsList;
                break;
            case SelectType.DiamondRecharge:
                list = diamondRechargeList;
                break;
            case SelectType.GiftPackage:
                list = giftPackagelist;
                break;
            default:
                list = null;
                break;
        }
        if(list == null)
        {
            return null;
        }

        for(int i = list.Count ,j = 0;j < i;j++)
        {
            if (list[j].HashId == hashId)
            {
                return new MallIndex { hashId = hashId, index = j };
            }
        }
        return null;
    }

    /// <summary>
    /// 显示本地化后的确认购买界面
    /// </summary>
    private void ShowPanel_Buy(OnePF.SkuDetails sd, UIMallItem mallItem)
    {
        lab_x.gameObject.SetActive(true);

        labTipBuy_payCount.gameObject.SetActive(true);
        sp_payIcon.gameObject.SetActive(true);
        lab_DiamondBuy.gameObject.SetActive(false);

        tipsPanel_Buy.SetActive(true);
        labTipsBuy_Name.text = sd.Title;
        labTipsBuy_Des.text = sd.Description;
        labTipBuy_payCount.text = sd.Price;
        sp_BuyGoodsIcon.spriteName = mallItem.GetIconName();
        sp_payIcon.spriteName = mallItem.GetPayTypeIcon();
    }

    /// <summary>
    /// Hides the purchase dialog and blanks its name, description, price and both sprites.
    /// </summary>
    private void ClosePanel_Buy()
    {
        tipsPanel_Buy.SetActive(false);
        labTipsBuy_Name.text = string.Empty;
        labTipsBuy_Des.text = string.Empty;
        labTipBuy_payCount.text = string.Empty;
        sp_BuyGoodsIcon.spriteName = string.Empty;
        sp_payIcon.spriteName = string.Empty;
    }

    /// <summary>
    /// Matches the button by reference against each row's btn_buy. Returns null when the button is
    /// not in the list.
    /// </summary>
    private UIMallItem GetClickItem(GameObject currentBtn,List<UIMallItem> mallList)
    {
        for(int i = 0;i < mallList.Count ;i++)
        {
            if(mallList[i].btn_buy == currentBtn)
            {
                return mallList[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Closes and deletes the panel, hides the money bar unless the panel was nested in another,
    /// and runs the one-time main-page fold.
    /// </summary>
    private void ClickClose(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        // Read before Close, because Close resets isOpenThisInOtherPanel.
        bool inOtherPanel = isOpenThisInOtherPanel;
        Close();
        GameUIControl.Instance.DeletePanel(gameObject);

        if (UISingleton<Panel_Money>.Instance != null && !inOtherPanel)
            UISingleton<Panel_Money>.Instance.Show(false);

        if(smFlag)
        {
            smFlag = false;
            if(Panel_Main.Instance != null)
            {
                Panel_Main.Instance.TryFolding(true);
            }
        }
    }

    /// <summary>
    /// Returns the row with this hash id from the given tab's list, or null when the list is
    /// unbuilt or has no such row.
    /// </summary>
    public UIMallItem GetMallItem(int hashId,SelectType type)
    {
        List<UIMallItem> list = null;

        switch (type)
        {
            case SelectType.Boutique:
                list = boutiqueList;
                break;
            case SelectType.CheapGoods:
                list = cheapGoodsList;
                break;
            case SelectType.DiamondRecharge:
                list = diamondRechargeList;
                break;
            case SelectType.GiftPackage:
                list = giftPackagelist;
                break;
            default:
                break;
        }

        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].HashId == hashId)
                {
                    return list[i];
                }
            }
        }

        return null;
    }

    /// <summary>
    /// 关闭
    /// </summary>
    private void Close()
    {
        // Clears the purchase, nesting and shortfall state, unloads the icon texture group, hides
        // the panel, unregisters Instance and drops the icon name lists. The row lists stay as
        // they are.
        currentBuyMallItem = null;

        isOpenThisInOtherPanel = false;

        notEnough = NotEnoughType.None;

        tmgr.UnLoad(IconGroupId);
        System.GC.Collect();

        rootPanel.SetActive(false);
        tipsPanel.SetActive(false);
        if (ResourceMgr<Texture, TextureMgr>.Instance != null)
        {
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(IconGroupId);
        }
        Instance = null;
        giftPackageString = null;
        cheapGoodsString = null;
        diamondRechargeString = null;
        boutiqueString = null;
    }

    private void SetNull(List<UIMallItem> list)
    {
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                list[i].DisposeTexture();
                list[i].texIcon.mainTexture = null;
            }
        }
    }

}
