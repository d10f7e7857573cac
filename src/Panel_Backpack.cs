/*
 * Drives the backpack panel. itemDatas holds one item list per category, with index = ItemType −
 * 1. RefreshItemListForDaldeDor rebuilds these lists from GameData and removes from the fourth
 * list any item found equipped on a creature or in storage. ChangeShow keeps only the showInBag
 * items of the current tab, sizes the node grid, fills the nodes and calls DefaultSel. DefaultSel
 * fills the detail and sell labels and lays out the use and sell buttons. The sell panel reads its
 * unit price and total back from label text. The static Instance is set in Awake and cleared in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 背包面板
/// </summary>
public class Panel_Backpack : MonoBehaviour {
	//面板一开始存在的东西
	public GameObject btnReturn;

    /// <summary>
    /// SelFordClick parses each tab object's name as its page index. The selected tab uses "bp-
    /// (10)" at depth 2 and the others use "bp- (9)" at depth 0.
    /// </summary>
    public List<UISprite> selFordList;

    UISprite currSFord;

    public Transform nodesParent;

    /// <summary>
    /// Each node's GameObject name is its index, which CreateNode and ResetNodes set and
    /// ItemNodeClick parses.
    /// </summary>
    public List<ItemNode> itemNodeList;

    public Transform itemDesPanel;

    public UILabel itemName;

    public UILabel itemNumber;

    public UILabel itemDes;

    public UILabel priceL;

    public UISprite iconDes;

    public UISprite sp_iconDes;
	
	public GameObject text_forHave;

	public GameObject btnSell;

	public GameObject btnUse;

	public GameObject btnMall;

	public UILabel itemType;

	public GameObject sellPanel;

	public GameObject sellClose;

	public GameObject btnAdd;

	public GameObject btnCut;

	public GameObject btnMax;

	public UISprite iconSell;

	public UILabel itemTypeS;

	public UILabel itemNameS;

	public UILabel itemNumberS;

	public UILabel sellCountL;

	public UILabel priceSL;

	public UILabel gainL;

    public UIScrollView ui_ScrollView;

    public GameObject btn_SellConfirm;

    /// <summary>
    /// Holds the quantity chosen in the sell panel, changed by the add, cut and max buttons.
    /// </summary>
    int sellCount;

    public GameObject Tips_panel;

    public GameObject btn_tips_Confirm;

    public UILabel lab_tips_content;

    ItemNode currSel;

    List<List<ItemData>> itemDatas;

    string[] itNameKeys;

    Item item;

	/// <summary>
	/// These four positions are captured in Start. The variants with x set to 0 are used when only
	/// one of the sell and use buttons is visible.
	/// </summary>
	Vector3 isSellVec;

	Vector3 isNotSellVec;

	Vector3 isNotUseVec;

	Vector3 isUseVec;

	/// <summary>
	/// Holds the index of the selected node, which ChangeShow restores after each redraw.
	/// </summary>
	int currentIndex;

    /// <summary>
    /// These hold the scroll view position and clip offset from Start, and AdjustNodes restores
    /// them unless isUseOldPos is set.
    /// </summary>
    Vector3 scroll_vec3;
    Vector2 scroll_ve2;

    Vector3 scroll_showVec3;
    Vector2 scroll_showVec2;
    /// <summary>
    /// 用于维持原来滚动列表的位置
    /// </summary>
    bool isUseOldPos;

    AudioManager am;

    GameData gd;

    /// <summary>
    /// Holds the category index 0 to 3. It starts at 1 to match the tab that Start highlights.
    /// </summary>
    int currPage = 1;

    int groupId = 205;

    /// <summary>
    /// Set just before a close caused by the mall button, and passed to Panel_Money.Show.
    /// </summary>
    bool openingMall = false;

    /// <summary>
    /// Set by ChangeShow and read by SetDefault, which shows the category title instead of clearing
    /// the name label on an empty page.
    /// </summary>
    bool pageEmpty = false;

    /// <summary>
    /// These are the placeholder icons for an empty page, chosen by page index in GetTypeIcon.
    /// </summary>
    string type1 = "B_C- (3)";

    string type2 = "B_C- (5)";

    string type3 = "B_C- (4)";

    string type4 = "B_C- (6)";

    public static Panel_Backpack Instance { get; private set; }

    void Awake()
    {
        Instance = this;
		am = ResourceMgr<AudioClip, AudioManager>.Instance;
    }

    void OnDestroy()
    {
        Instance = null;
        am = null;
        gd = null;
        item = null;
        // A select panel opened from the use button is deleted together with this panel.
        if (Panel_Backpack_SelectPanel.Instance != null)
        {
            GameUIControl.Instance.DeletePanel(Panel_Backpack_SelectPanel.Instance.gameObject);
        }
    }

    void Start()
    {
        // gd must be set first, because RefreshItemListForDaldeDor and ChangeShow read it.
        gd = DataManager.I.currData;

		isSellVec = btnSell.transform.localPosition;
		isUseVec = btnUse.transform.localPosition;
		isNotSellVec = isSellVec; isNotSellVec.x = 0;
		isNotUseVec = isUseVec; isNotUseVec.x = 0;

		scroll_vec3 = ui_ScrollView.transform.position;
		scroll_ve2 = ui_ScrollView.GetComponent<UIPanel>().clipOffset;

        itemDatas = new List<List<ItemData>>();
        for (int i = 0; i < 4; i++)
        {
            itemDatas.Add(gd.GetItems((ItemType)(i + 1)));
        }

		RefreshItemListForDaldeDor ();

		// Highlights tab 1 so the tab matches the initial currPage of 1.
		selFordList [1].spriteName = "bp- (10)";
		selFordList [1].depth = 2;
		currSFord = selFordList [1];

        foreach (var item in selFordList)
        {
            UIEventListener.Get(item.gameObject).onClick = SelFordClick;
        }

        UIEventListener.Get(btnReturn).onClick = CloseIn;
        UIEventListener.Get(btnMall).onClick = delegate(GameObject go) {
            GameUIControl.Instance.LoadUIToPoolNP(GameUIType.panel_Mall,delegate(GameObject go1) {
                Panel_Mall mall = go1.GetComponent<Panel_Mall>();
                mall.Show(Mall.GroupDType.Boutique,Panel_Mall.SelectType.Boutique);
                // The flag is set before CloseIn so that Panel_Money.Show receives true.
                openingMall = true;
                CloseIn(go);
                UISingleton<Panel_Money>.Instance.gameObject.SetActive(true);
            });
        };
        UIEventListener.Get(btn_tips_Confirm).onClick = delegate(GameObject go) {
            am.ClickPlay(SoundType.Click);
            Tips_panel.SetActive(false);
        };
		UIEventListener.Get(btnUse).onClick = delegate(GameObject go) {
            am.ClickPlay(SoundType.Click);
            if (currSel == null)
            {
                return;
            }
            GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Backpack_SelectPanel, delegate(GameObject bp_select) {
                bp_select.GetComponent<Panel_Backpack_SelectPanel>().Show(currSel.data);
            });
		};
		UIEventListener.Get(btnSell).onClick = SellBtnClick;
        UIEventListener.Get(btn_SellConfirm).onClick = delegate(GameObject go) {
            am.ClickPlay(SoundType.Click);
            am.ClickPlay(SoundType.Sell);
            // The gold gained is parsed from the total that ShowSellVal last wrote to gainL.
            int addGold = int.Parse(gainL.text);
            DataManager.I.currData.ChangeGold(addGold);
            for (int i = 0; i < 4; i++)
            {
                itemDatas.Add(gd.GetItems((ItemType)(i + 1)));
            }
			RefreshItemListForDaldeDor ();
            // Keeps the scroll position for the next AdjustNodes call, and Refresh then deducts
            // the sold quantity from the selected item.
            isUseOldPos = true;
			Refresh (sellCount);
			sellPanel.SetActive (false);
		};

		UIEventListener.Get(sellClose).onClick = delegate(GameObject go) {
            am.ClickPlay(SoundType.Click);
			sellPanel.SetActive (false);
		};

		UIEventListener.Get(btnAdd).onPress = delegate(GameObject go, bool state) {
            am.ClickPlay(SoundType.Click);
			if (state) {
				// Holding the button starts a repeating step. Releasing it calls
				// StopAllCoroutines, which stops every coroutine on this component, including the
				// cut step.
				StartCoroutine (HandleAddExp());
			} else {
				StopAllCoroutines ();
			}
		};

		UIEventListener.Get(btnCut).onPress = delegate(GameObject go, bool state) {
            am.ClickPlay(SoundType.Click);
			if (state) {
				StartCoroutine (HandleCutExp());
			} else {
				StopAllCoroutines ();
			}
		};

		UIEventListener.Get(btnMax).onClick = delegate(GameObject go) {
            am.ClickPlay(SoundType.Click);
            // Max sets the count to the full amount the player owns of the selected item.
            sellCount = gd.GetItemAmount(currSel.data.hashId, false);
            ShowSellVal();
		};

        // These are the localization keys for the category titles, indexed by page.
        itNameKeys = new string[] {"k8190", "k8191", "k8192", "k8193" };

		ChangeShow ();

        foreach (var item in itemNodeList)
        {
            UIEventListener.Get(item.gameObject).onClick = ItemNodeClick;
        }
		sellPanel.SetActive (false);
    }
    /// <summary>
    /// 关闭面板
    /// </summary>
    public void Close()
    {
        CloseIn(null);
    }

    /// <summary>
    /// Unloads the panel's texture group, blanks all nodes, resets the tab highlight and selection,
    /// removes the panel and updates the money panel.
    /// </summary>
    void CloseIn(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        if (ResourceMgr<Texture, TextureMgr>.Instance != null)
        {
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupId);
        }
        for (int i = 0; i < itemNodeList.Count; i++)
        {
            itemNodeList[i].Show(string.Empty, 0);
        }
        item = null;
        currSFord.spriteName = "bp- (9)";
        currSFord.depth = 0;
        // currPage is left at 0 here, while Start sets it back to 1 on the next open.
        currPage = 0;
        SetDefault();
        currSel = null;
        ui_ScrollView.ResetPosition();
        // The cleared lists are rebuilt by RefreshItemListForDaldeDor, which every redraw calls.
        itemDatas.Clear();
        GameUIControl.Instance.DeletePanel(this.gameObject);
        UISingleton<Panel_Money>.Instance.Show(openingMall,0);
        openingMall = false;
    }

	/// <summary>
	/// The repeat delay runs 0.5, 0.4, 0.3, 0.2, 0.1 s and then stays at 0.05 s, because
	/// floating-point error makes the fifth step land just below 0.05 before the clamp. maxNum is
	/// read once, when the button is pressed.
	/// </summary>
	IEnumerator HandleAddExp(){
        int maxNum = gd.GetItemAmount(currSel.data.hashId, false);
		float wtime = 0.5f;
		while (sellCount < maxNum) {
			sellCount += 1;
			if(sellCount > maxNum){
				sellCount = maxNum;
			}
			ShowSellVal();
			yield return new WaitForSeconds (wtime);
			if (wtime > 0.05f) {
				wtime -= 0.1f;
				if(wtime < 0.05f){
					wtime = 0.05f;
				}
			}
		}

	}

	/// <summary>
	/// Uses the same speed-up schedule as HandleAddExp and stops once the count reaches 0.
	/// </summary>
	IEnumerator HandleCutExp(){
		float wtime = 0.5f;
        while (sellCount > 0)
        {
            sellCount -= 1;
            if (sellCount < 0)
            {
				sellCount = 0;
			}
            ShowSellVal();
			yield return new WaitForSeconds (wtime);
			if (wtime > 0.05f) {
				wtime -= 0.1f;
				if(wtime < 0.05f){
					wtime = 0.05f;
				}
			}
		}
	}

	/// <summary>
	/// Matches with == on ItemData. Matches are collected first and removed afterwards, so the list
	/// is not changed while it is being iterated. The removal acts on the list object held at
	/// itemDatas[3].
	/// </summary>
	void RefreshItemListForDaldeDor(){
		itemDatas = new List<List<ItemData>> ();
		for (int i = 0; i < 4; i++) {
			itemDatas.Add(gd.GetItems((ItemType)(i+1)));
		}
		var mauls = itemDatas [3];
		List<DaldedorData> list = new List<DaldedorData> ();
		list.AddRange (gd.GetDaldedors ());
		list.AddRange (gd.GetStore ());
		List<ItemData> idlist = new List<ItemData> ();
		int allSum = list.Count;
		for (int i = 0, imax = mauls.Count; i < imax; i++) {
			for (int j = 0; j < allSum; j++) {
				if (list [j].GetEquipItemData () == mauls [i]) {
					idlist.Add(mauls[i]);
					break;
				}
			}
		}
		for (int i = 0; i < idlist.Count; i++) {
			mauls.Remove(idlist[i]);
		}
	}

	/// <summary>
	/// Keeps only items whose database entry has showInBag set, in their original order.
	/// </summary>
	List<ItemData> SelectItem(List<ItemData> list){
        int sum = list.Count;
        List<ItemData> its = new List<ItemData>();
        for (int i = 0; i < sum; i++)
        {
            if (list[i].Get().database.showInBag)
            {
                its.Add(list[i]);
            }
        }
        return its;
	}

    /// <summary>
    /// 重载
    /// </summary>
    /// <param name="use">已使用数量</param>
    public void Refresh(int use)
    {
        // Subtracts the used amount. If none is left, the entry is dropped and the selection steps
        // back one slot, so the previous item becomes selected.
        gd.UpdateItemAmount(currSel.data.hashId, -use);
        if (currSel.data.amount == 0)
        {
            itemDatas[currPage].Remove(currSel.data);
			if(currentIndex != 0)
				currentIndex--;
        }
        ChangeShow();
    }

    /// <summary>
    /// Redraws the current tab without changing any amounts.
    /// </summary>
    public void Refresh()
    {
        ChangeShow();
    }
    void ChangeShow()
    {

		// Rebuilds every category list from GameData, so each redraw reflects the current amounts
		// and equipment.
		RefreshItemListForDaldeDor ();

		List<ItemData> items = SelectItem(itemDatas[currPage]);

        List<string> spriteNames = MonoSingleton<ItemMgr>.Instance.GetItemIconAssetNames(items);
		// An empty page shows the category placeholder icon and the "k8354" text, and offers the
		// mall button.
		if(items.Count == 0){
			iconDes.spriteName = string.Empty;
			iconDes.gameObject.SetActive(false);
			sp_iconDes.gameObject.SetActive(true);
			sp_iconDes.spriteName = GetTypeIcon(currPage);
			itemDes.text = Localization.Get("k8354");
			pageEmpty = true;
		}
		else{
			itemDes.text = string.Empty;
			iconDes.gameObject.SetActive(true);
			sp_iconDes.gameObject.SetActive(false);
			pageEmpty = false;
		}
		btnMall.SetActive (pageEmpty);

        int itemCount = items.Count;
        int showCount = itemCount;
        
        // Above 16 items the count is rounded up to a full row of 4. For example, 18 becomes 18 /
        // 4 * 4 + 4 = 20. At 16 or fewer, AdjustNodes keeps 16 nodes.
        if (showCount > 16 && showCount % 4 != 0) {
            showCount = showCount / 4 * 4 + 4;
        }
        AdjustNodes(showCount);
        // Every existing node is visited, so slots past the item count are emptied.
        showCount = itemNodeList.Count;

        ItemNode tempNode;
        ItemData tempData;

        for (int i = 0; i < showCount; i++) 
        {
            tempNode = itemNodeList[i];
            if (i < itemCount)
            {
                tempData = items[i];
                // Items with a maxSize of 1 pass -1, which hides the count label.
                if (tempData.Get().database.maxSize == 1) {
					tempNode.Show(spriteNames[i],-1);
				}
				else{
                	tempNode.Show(spriteNames[i], tempData.amount);
				}
				tempNode.data = tempData;
            }
            else 
            {
                // Clearing data and bUsing lets DefaultSel treat this slot as empty.
                tempNode.Hide();
                tempNode.data = null;
            }
        }


		itemType.text = Localization.Get (itNameKeys [currPage]);


        DefaultSel(currentIndex);
		return;
    }

	string GetTypeIcon(int type){
		string str;
		switch(type){
		case 0:
			str = type1;
			break;
		case 1:
			str = type2;
			break;
		case 2:
			str = type3;
			break;
		case 3:
			str = type4;
			break;
		default:
			str=string.Empty;
			break;
		}
		return str;
	}

    /// <summary>
    /// Above 16, the list is grown by cloning node 0 or shrunk by destroying nodes until it holds
    /// exactly num nodes. Otherwise it is trimmed back to 16. Nodes to destroy are collected before
    /// any are removed.
    /// </summary>
    void AdjustNodes(int num) {
        int nodesCount = itemNodeList.Count;
        
        List<ItemNode> destroyNode = new List<ItemNode>();
        if (num > 16)
        {
            int offset = num - nodesCount;
            if (offset > 0)
            {
                for (var i = nodesCount; i < num; i++) {
                    itemNodeList.Add(CreateNode(i));
                }
            }
            else if (offset < 0)
            {
                for (var i = num; i < nodesCount; i++)
                {
                    destroyNode.Add(itemNodeList[i]);
                }
				for (var i = 0; i < destroyNode.Count; i++) {
					itemNodeList.Remove(destroyNode[i]);
                    GameObject.Destroy(destroyNode[i].gameObject);
				}
            }
        } 
        else 
        {
            for (var i = 16; i < nodesCount; i++)
            {
                destroyNode.Add(itemNodeList[i]);
            }

            for (var i = 0; i < destroyNode.Count; i++)
            {
                itemNodeList.Remove(destroyNode[i]);
                GameObject.Destroy(destroyNode[i].gameObject);
            }
            destroyNode.Clear();
        }
		// Disabling SpringPanel stops a running spring from moving the view after it has been
		// repositioned.
		if (ui_ScrollView.GetComponent<SpringPanel>() != null) {
			ui_ScrollView.GetComponent<SpringPanel>().enabled = false;
		}
        // isUseOldPos is a one-shot flag that this call consumes.
        if (isUseOldPos)
        {
            isUseOldPos = false;
        }
        else
        {
            ui_ScrollView.transform.position = scroll_vec3;
            ui_ScrollView.GetComponent<UIPanel>().clipOffset = scroll_ve2;
        }
        nodesParent.GetComponent<UITable>().Reposition();
    }

    void ItemNodeClick(GameObject go) {
        am.ClickPlay(SoundType.Click);


        // The node's object name is its index, for example "7" for the eighth node.
        int index = Convert.ToInt32(go.name);
        DefaultSel(index);
    }

    void DefaultSel(int val)
    {
        // An out-of-range index falls back to node 0.
        if (itemNodeList.Count <= val)
        {
            val = 0;
        }
        ItemNode node = itemNodeList[val];

        item = null;
        // On an empty node, currentIndex is stepped down by one and the call retries until it
        // finds a filled node. If currentIndex is already 0, the detail area is cleared instead.
        if (!node.bUsing)
        {
            if (currentIndex == 0)
            {
                SetDefault();
            }
            else if (currentIndex > 0)
            {
                currentIndex--;
                DefaultSel(currentIndex);
            }
            return;
        }
        currentIndex = val;
        currSel = node;
        text_forHave.SetActive(true);
        
        // Runs only when the node is filled, since currSel.data is non-null only for filled nodes.
        item = currSel.data.Get();
        
        itemName.text = item.GetName();
        
        itemNumber.text = gd.GetItemAmount(currSel.data.hashId, false).ToString();
        iconDes.spriteName = node.itemIcon.spriteName;
        
        itemDes.text = item.GetDesc();
        
        // The sell price is written as text, and ShowSellVal later parses this label as the unit
        // price.
        priceL.text = item.database.sell.ToString();
        
        itemNameS.text = itemName.text;
        
        itemNumberS.text = itemNumber.text;
        
        iconSell.spriteName = node.itemIcon.spriteName;

        btnSell.SetActive(item.database.saleAble);
        btnUse.SetActive(item.database.useAbleInPanel);
        // When only one button is visible, it takes the position with x set to 0.
        if (item.database.saleAble &&
			item.database.useAbleInPanel)
        {
            btnUse.transform.localPosition = isUseVec;
            btnSell.transform.localPosition = isSellVec;
        }
        else
        {
            btnUse.transform.localPosition = isNotUseVec;
            btnSell.transform.localPosition = isNotSellVec;
        }
    }

    void SetDefault() {
        text_forHave.SetActive(false);
        itemNumber.text = string.Empty;
        iconDes.spriteName = string.Empty;
        // On an empty page the "k8354" description is kept and the name shows the category title,
        // which ChangeShow sets before calling DefaultSel.
        if (!pageEmpty)
        {
            itemDes.text = string.Empty;
            itemName.text = string.Empty;
        }
        else {
            itemName.text = itemType.text;
        }
        
        itemNameS.text = string.Empty;
        priceL.text = string.Empty;
        itemNumberS.text = string.Empty;
        iconSell.spriteName = string.Empty;
        btnUse.SetActive(false);
        btnSell.SetActive(false);
    }


    void SelFordClick(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        currSFord.spriteName = "bp- (9)";
		currSFord.depth = 0;
        currSFord = go.GetComponent<UISprite>();

        currSFord.spriteName = "bp- (10)";
		currSFord.depth = 2;
		// Switching tabs resets the selection to the first slot.
		currentIndex = 0;
        currPage = Convert.ToInt32(go.name);

        ChangeShow();
    }

    void SellBtnClick(GameObject go)
    {
        am.ClickPlay(SoundType.Click);
        if (item == null)
        {
            return;
        }
        // An item can be sold only if it is saleable and not equipped. Otherwise the "k8295" tip
        // panel is shown.
        if (item.database.saleAble && currSel.data.GetEquipTarget() == null)
        {
            if (currSel == null)
            {
                return;
            }
            // The sell panel always opens with a count of 1.
            sellCount = 1;
            ShowSellVal();
			itemTypeS.text = itemType.text;
			sellPanel.SetActive (true);
        }
        else
        {
            Tips_panel.SetActive(true);
            lab_tips_content.text = Localization.Get("k8295");
        }
    }

    void ShowSellVal()
    {
        // For example, a unit price of 30 and a count of 4 give a total of 120, which the sell
        // confirm button parses back.
        int unitPrice = Convert.ToInt32(priceL.text);
        int gainSellGold = unitPrice * sellCount;

        sellCountL.text = sellCount.ToString();
        priceSL.text = priceL.text;
        gainL.text = gainSellGold.ToString();
    }
    /// <summary>
    /// This is an editor context-menu action. It keeps the first child as a template named "0",
    /// destroys the other children immediately and rebuilds 16 nodes named 0 to 15.
    /// </summary>
    [ContextMenu("ResetNodes")]
    public void ResetNodes()
    {
        Transform nodeTemplate = nodesParent.GetChild(0);
        if (nodeTemplate == null)
        {
            return;
        }
        nodeTemplate.gameObject.name = "0";
        List<Transform> destroyNodes = new List<Transform>();
        int nodesCount = nodesParent.childCount;
        for (int i = 1; i < nodesCount; i++)
        {
            destroyNodes.Add(nodesParent.GetChild(i));
        }
        foreach (Transform kid in destroyNodes)
        {
            DestroyImmediate(kid.gameObject);
        }

        nodesCount = 16;

        itemNodeList = new List<ItemNode>();
        itemNodeList.Add(nodeTemplate.GetComponent<ItemNode>());

        for (int i = 1; i < nodesCount; i++)
        {
            itemNodeList.Add(CreateNode(i));
        }
        nodesParent.GetComponent<UITable>().Reposition();
        return;
    }

    ItemNode CreateNode(int num)
    {
        // Clones node 0 and resets its scale after reparenting, because changing the parent can
        // alter the local scale.
        Transform newNode = Instantiate(itemNodeList[0].transform) as Transform;
        newNode.parent = nodesParent;
        newNode.localScale = Vector3.one;
        newNode.gameObject.name = num.ToString();

        // Clones need their own click listener so that ItemNodeClick receives them.
        UIEventListener.Get(newNode.gameObject).onClick = ItemNodeClick;

        return newNode.GetComponent<ItemNode>();
    }
}
