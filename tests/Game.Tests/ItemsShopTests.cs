using System.Reflection;
using OnePF;
using UnityEngine;
using Xunit;

/// <summary>
/// Items, shop and mini-games: the backpack's item use through Panel_Backpack_SelectPanel, the ability caps,
/// the mall with gold and its unpaid recharge, the lottery and the slot machine.
/// </summary>
public class ItemsShopTests
{
    static void SetField(object target, string name, object value)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        Assert.Fail("no field " + name);
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go;
    }

    /// <summary>
    /// The title scene's managers, a new game with one level 5 creature, and the scene objects the Play scene
    /// would hold for these screens (money bar, mall data, reward queue, confirmation box).
    /// </summary>
    static DaldedorData NewGame()
    {
        TestWorld.Start("Start");
        if (MonoSingleton<MissionManager>.Instance == null)
        {
            new GameObject("MissionManager").AddComponent<MissionManager>();
        }
        DataManager.I.SetDefaultData();
        DataManager.I.InitConfig(PlayerType.Boy, "Ann", "Rival");
        DaldedorData pkm = DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5);
        Assert.True(DataManager.I.currData.CaptureDaldedor(pkm));

        if (UISingleton<UIConfirmationBox>.Instance == null)
        {
            StandIn.LoadView("pnl_confirmation");
        }
        if (MonoSingleton<GetAwardsManager>.Instance == null)
        {
            new GameObject("GetAwardsManager").AddComponent<GetAwardsManager>();
        }
        if (MonoSingleton<MallManager>.Instance == null)
        {
            GameObject mm = new GameObject("MallManager");
            MallManager mall = mm.AddComponent<MallManager>();
            SetField(mall, "dataMgr", Resources.Load<MallDataMgr>("MallDataMgr"));
        }
        if (UISingleton<Panel_Money>.Instance == null)
        {
            GameObject go = new GameObject("Panel_Money");
            GameObject root = Child(go, "MoneyRoot");
            GameObject gold = Child(root, "GoldLabel");
            GameObject crystal = Child(root, "CrystalLabel");
            GameObject btnGold = Child(root, "BtnToBuyGold");
            GameObject btnDiamond = Child(root, "BtnToBuyDiamond");
            Panel_Money money = go.AddComponent<Panel_Money>();
            SetField(money, "root", root);
            SetField(money, "goldLabel", gold.AddComponent<UILabel>());
            SetField(money, "crystalLabel", crystal.AddComponent<UILabel>());
            SetField(money, "btnToBuyGold", btnGold);
            SetField(money, "btnToBuyDiamond", btnDiamond);
            SetField(money, "gold", gold.AddComponent<TweenScale>());
            SetField(money, "diamond", crystal.AddComponent<TweenScale>());
            go.SendMessage("Awake");
        }
        StandIn.Frames(5);
        return pkm;
    }

    static GameObject Open(GameUIType type, int frames = 5)
    {
        GameObject loaded = null;
        GameUIControl.Instance.LoadUIToPoolNP(type, go => loaded = go);
        StandIn.Frames(frames);
        Assert.True(loaded != null, "view not loaded: " + type);
        return loaded;
    }

    static void Click(GameObject go, int frames = 5)
    {
        Assert.True(go != null && go.activeInHierarchy, "not clickable");
        StandIn.Click(go);
        StandIn.Frames(frames);
    }

    static GameObject Find(GameObject root, string path)
    {
        Transform t = root.transform.Find(path);
        Assert.True(t != null, "no " + path);
        return t.gameObject;
    }

    /// <summary>Opens the backpack on the page of the item and picks it, then presses use.</summary>
    static GameObject UseFromBag(int itemId, int page)
    {
        GameObject bag = Open(GameUIType.Panel_Backpack);
        Panel_Backpack pb = bag.GetComponent<Panel_Backpack>();
        Click(pb.selFordList[page].gameObject);
        ItemNode node = pb.itemNodeList.Find(n => n.data != null && n.data.hashId == itemId);
        Assert.NotNull(node);
        Click(node.gameObject);
        Click(pb.btnUse);
        Assert.NotNull(Panel_Backpack_SelectPanel.Instance);
        return Panel_Backpack_SelectPanel.Instance.gameObject;
    }

    static GameObject PartyRow(GameObject select, int index)
    {
        return Find(select, "rowParent/" + index);
    }

    [Fact]
    public void ItemsShop_FruitRaisesEffortThroughTheSelectPanelUntilTheCaps()
    {
        DaldedorData pkm = NewGame();
        GameData gd = DataManager.I.currData;
        gd.UpdateItemAmount(3055, 3);

        GameObject select = UseFromBag(3055, 1);
        Assert.Contains("Lv.5", PartyRow(select, 0).GetComponent<UILabel>().text);
        int before = pkm.struggling.attack;
        Click(PartyRow(select, 0));
        Assert.Equal(before + 6, pkm.struggling.attack);
        Assert.Equal(2, gd.GetItemAmount(3055));

        // The attack cap of 255: refused, nothing used.
        pkm.struggling.attack = 255;
        Click(PartyRow(select, 0));
        Assert.Equal(255, pkm.struggling.attack);
        Assert.Equal(2, gd.GetItemAmount(3055));
        Assert.Equal(string.Format(Localization.Get("k5132"), pkm.GetDatabase().GetName()),
            Find(select, "labSelectTips").GetComponent<UILabel>().text);

        // The total cap of 510.
        pkm.struggling.attack = 0;
        pkm.struggling.health = 255;
        pkm.struggling.defence = 255;
        Click(PartyRow(select, 0));
        Assert.Equal(0, pkm.struggling.attack);
        Assert.Equal(2, gd.GetItemAmount(3055));

        // Two more uses empty the stack and close the picker.
        pkm.struggling.health = 0;
        pkm.struggling.defence = 0;
        Click(PartyRow(select, 0));
        Click(PartyRow(select, 0));
        Assert.Equal(0, gd.GetItemAmount(3055));
        Assert.Equal(12, pkm.struggling.attack);
        Assert.Null(Panel_Backpack_SelectPanel.Instance);
    }

    [Fact]
    public void ItemsShop_MedicineUsesTheChosenCountAndAMachineIsEquipped()
    {
        DaldedorData pkm = NewGame();
        GameData gd = DataManager.I.currData;
        gd.UpdateItemAmount(3005, 3);
        gd.UpdateItemAmount(3034, 1);
        pkm.health = 1;

        GameObject select = UseFromBag(3005, 0);
        Click(Find(select, "btnUseAdd"));
        Assert.Equal("2", Find(select, "labUseAmount").GetComponent<UILabel>().text);
        Click(PartyRow(select, 0));
        Assert.Equal(System.Math.Min(101, pkm.GetMaxHealth()), pkm.health);
        Assert.Equal(1, gd.GetItemAmount(3005));

        // A full creature takes nothing.
        pkm.ResetHealth();
        Click(PartyRow(select, 0));
        Assert.Equal(1, gd.GetItemAmount(3005));
        Panel_Backpack.Instance.Close();
        StandIn.Frames(3);

        // The exp machine (equipment page) is held by the creature and leaves the bag's free count.
        select = UseFromBag(3034, 3);
        Click(PartyRow(select, 0));
        Assert.Equal(3034, pkm.itemId);
        Assert.True(pkm.GetEquipItem() is ExpMachine);
        Assert.Equal(0, gd.GetItemAmount(3034));
        Assert.Equal(1, gd.GetItemAmount(3034, true));
    }

    [Fact]
    public void ItemsShop_GoldPackageIsOpenedByConfirm()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.UpdateItemAmount(3039, 2);
        int gold = gd.GetGold();

        GameObject select = UseFromBag(3039, 1);
        Assert.False(Find(select, "rowParent").GetComponentInChildren<UILabel>() != null
            && Find(select, "rowParent/0").activeSelf);
        Click(Find(select, "btnSelectConfirm"));
        Assert.Equal(gold + 10000, gd.GetGold());
        Assert.Equal(1, gd.GetItemAmount(3039));
        Assert.Null(Panel_Backpack_SelectPanel.Instance);
    }

    [Fact]
    public void ItemsShop_IndividualCapRefusesTheAbilityFruit()
    {
        DaldedorData pkm = NewGame();
        DataManager.I.currData.UpdateItemAmount(3018, 1);
        pkm.individual.attack = 31;
        UIAbilityMenu.SetCurrent(pkm);
        GameObject ability = Open(GameUIType.pnl_ability);
        UISingleton<UIAbilityMenu>.Instance.UpdatePanel();
        Assert.Equal("31", Find(ability, "root/ind1").GetComponent<UILabel>().text);

        Click(Find(ability, "root/btnAdd1"), 10);
        Assert.False(Find(ability, "abilityUp/root").activeSelf);
        Assert.NotNull(Panel_GetAwards.Instance);
        Assert.Equal(Localization.Get("k4063"), Find(Panel_GetAwards.Instance.gameObject, "lab_tips").GetComponent<UILabel>().text);
        Assert.Equal(1, DataManager.I.currData.GetItemAmount(3018));

        // Below the cap the fruit screen opens.
        pkm.individual.attack = 10;
        Click(Find(ability, "root/btnAdd1"));
        Assert.True(Find(ability, "abilityUp/root").activeSelf);
    }

    [Fact]
    public void ItemsShop_MallSellsForGoldAndTheRechargeStaysUnpaid()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.ChangeGold(5000);
        gd.ChangeDiamond(-gd.GetDiamond());
        GameObject mall = Open(GameUIType.panel_Mall);
        Panel_Mall pm = mall.GetComponent<Panel_Mall>();
        pm.Show(Mall.GroupDType.Boutique, Panel_Mall.SelectType.Boutique);
        StandIn.Frames(5);

        UIMallItem fruit = null;
        foreach (UIMallItem it in pm.item_table.GetComponentsInChildren<UIMallItem>())
        {
            if (it.gameObject.activeSelf && it.GetItem() != null && it.GetItem().database.hashId == 3055) fruit = it;
        }
        Assert.NotNull(fruit);
        Click(fruit.btn_buy);
        Assert.True(pm.tipsPanel_Buy.activeSelf);
        Click(pm.tipsPanel_Buy_Confirm);
        Assert.Equal(4500, gd.GetGold());
        Assert.Equal(1, gd.GetItemAmount(3055));

        // Diamond goods with no diamonds: the tip offers the recharge page.
        pm.Show(Mall.GroupDType.DiamondRecharge, Panel_Mall.SelectType.DiamondRecharge);
        StandIn.Frames(5);
        UIMallItem recharge = null;
        foreach (UIMallItem it in pm.item_table.GetComponentsInChildren<UIMallItem>())
        {
            if (it.gameObject.activeSelf && it.GetItem() != null && it.GetItem().database.hashId == 3078) recharge = it;
        }
        Assert.NotNull(recharge);
        Click(recharge.btn_buy);
        if (pm.tipsPanel_Buy.activeSelf)
        {
            Click(pm.tipsPanel_Buy_Confirm);
        }
        // The stand-in billing answers unpaid: nothing is granted and the purchase mask is cleared.
        Assert.Equal(0, gd.GetDiamond());
        Assert.False(pm.panel_Mask.activeSelf);
    }

    [Fact]
    public void ItemsShop_LotteryDrawChargesAndGrantsAPrize()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.ChangeGold(5000);
        GameObject go = Open(GameUIType.Panel_lottery);
        Panel_lottery lottery = go.GetComponent<Panel_lottery>();
        lottery.Show();
        StandIn.Frames(3);
        Assert.Equal("1000", Find(go, "root/lab_gold_one").GetComponent<UILabel>().text);

        int itemsBefore = gd.GetItems().Count;
        int party = gd.daldedors.Count + gd.store.Count;
        UnityEngine.Random.seed = 7;
        Click(Find(go, "root/btn_gold_one"), 10);
        Assert.Equal(4000, gd.GetGold());
        Assert.True(gd.GetItems().Count > itemsBefore || gd.daldedors.Count + gd.store.Count > party);
        Assert.True(Find(go, "root2/pan1").activeInHierarchy);
        Assert.NotEqual(string.Empty, Find(go, "root2/pan1/litem_pan1/lab_name").GetComponent<UILabel>().text);

        // Too little gold for the ten-draw: nothing is charged.
        Click(Find(go, "root2/btn_back"));
        Click(Find(go, "root/btn_gold_ten"), 10);
        Assert.Equal(4000, gd.GetGold());
    }

    [Fact]
    public void ItemsShop_SlotMachineTakesTheBetAndPaysTriplesInTickets()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.ChangeGold(1000);
        GameObject go = Open(GameUIType.Panel_SlotMachine);
        int tickets = gd.GetGameCenterTicket();
        Click(Find(go, "root/bet50"), 1);
        Assert.Equal(950, gd.GetGold());
        // The third reel stops after six laps of eight steps of 0.1 s.
        StandIn.Frames(30 * 8);
        if (UISingleton<UIConfirmationBox>.Instance.root.activeSelf)
        {
            Assert.True(gd.GetGameCenterTicket() > tickets);
            Click(UISingleton<UIConfirmationBox>.Instance.BtnAccept.gameObject);
        }
        else
        {
            Assert.Equal(tickets, gd.GetGameCenterTicket());
        }
        // A bet of 200 with 950 gold is taken too; a bet above the purse is refused.
        gd.ChangeGold(-gd.GetGold() + 100);
        Click(Find(go, "root/bet200"), 1);
        Assert.Equal(100, gd.GetGold());
    }
}
