using OnePF;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>
/// Items, shop and mini-games: the backpack's item use through Panel_Backpack_SelectPanel, the ability caps,
/// the mall with gold and its unpaid recharge and the lottery.
/// </summary>
public class ItemsShopTests
{
    /// <summary>
    /// The title scene's managers, a new game with one level 5 creature, then the Play scene (which holds the
    /// money bar, the mall data, the reward banners and the confirmation box).
    /// </summary>
    static DaldedorData NewGame()
    {
        DaldedorData pkm = TestWorld.NewGame();
        TestWorld.EnterPlay(45);
        return pkm;
    }

    /// <summary>The main menu's button (the menu opened first unless it is open), as the player opens a panel.</summary>
    static void Menu(string button)
    {
        if (StandIn.FindActive(button) == null)
            TestWorld.Click("BtnShow");
        TestWorld.Click(button);
    }

    /// <summary>The first creature's ability screen: party menu, its slot, then the details' ability button.</summary>
    static GameObject OpenAbility()
    {
        Menu("BtnElves");
        Click(Find(UISingleton<UIDaldedorMenu>.Instance.gameObject, "root/slot0"));
        TestWorld.Click("abilityBtn");
        return UISingleton<UIAbilityMenu>.Instance.gameObject;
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
        Menu("BtnBag");
        GameObject bag = Panel_Backpack.Instance.gameObject;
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

    /// <summary>The speed card from the bag: each use rolls one of the four tempers that raise speed.</summary>
    [Fact]
    public void ItemsShop_SpeedTemperCardFromTheBagRollsOnlySpeedRaisers()
    {
        DaldedorData pkm = NewGame();
        GameData gd = DataManager.I.currData;
        gd.UpdateItemAmount(3024, 8);
        var raisers = new[] { DaldedorTemper.Enums.HASTY, DaldedorTemper.Enums.TIMID, DaldedorTemper.Enums.JOLLY, DaldedorTemper.Enums.NAIVE };
        var rolled = new System.Collections.Generic.HashSet<int>();
        UnityEngine.Random.seed = 1;
        GameObject select = UseFromBag(3024, 1);
        for (int i = 0; i < 8; i++)
        {
            Click(PartyRow(select, 0));
            Assert.Contains((DaldedorTemper.Enums)pkm.temper, raisers);
            rolled.Add(pkm.temper);
        }
        Assert.Equal(4, rolled.Count);
        Assert.Equal(0, gd.GetItemAmount(3024));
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
        Click(Find(Panel_Backpack.Instance.gameObject, "btnReturn"));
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

        // Two packages opened at once give the gold of both.
        gd.UpdateItemAmount(3039, 1);
        select = UseFromBag(3039, 1);
        Click(Find(select, "btnUseAdd"));
        Click(Find(select, "btnSelectConfirm"));
        Assert.Equal(gold + 30000, gd.GetGold());
        Assert.Equal(0, gd.GetItemAmount(3039));
    }

    [Fact]
    public void ItemsShop_ShopButtonBuysForGoldThroughTheConfirmBoxTheRechargeStaysUnpaidAndBackCloses()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.ChangeGold(1000 - gd.GetGold());
        gd.ChangeDiamond(-gd.GetDiamond());
        TestWorld.Click("BtnShow");
        TestWorld.Click("BtnShop");
        Panel_Mall pm = Panel_Mall.Instance;
        Assert.NotNull(pm);
        // The money bar comes with the shop, with its amounts.
        Assert.True(UISingleton<Panel_Money>.Instance.root.activeSelf);
        Assert.Equal("[b]1000[/b]", StandIn.FindActive("LabGold").GetComponent<UILabel>().text);
        Assert.Equal("[b]0[/b]", StandIn.FindActive("LabCrystal").GetComponent<UILabel>().text);
        TestWorld.Click("btn_CheapGoods", 5);
        UIMallItem medicine = System.Array.Find(pm.item_table.GetComponentsInChildren<UIMallItem>(),
            it => it.gameObject.activeSelf && it.GetItem() != null && it.GetItem().database.hashId == 3005);
        Assert.NotNull(medicine);
        Click(medicine.btn_buy);
        Assert.True(pm.tipsPanel_Buy.activeSelf);
        Click(pm.tipsPanel_Buy_Confirm);
        Assert.Equal(900, gd.GetGold());
        Assert.Equal(1, gd.GetItemAmount(3005));

        // Diamond goods with no diamonds: the tip offers the recharge page.
        TestWorld.Click("btn_DiamondRecharge", 5);
        UIMallItem recharge = System.Array.Find(pm.item_table.GetComponentsInChildren<UIMallItem>(),
            it => it.gameObject.activeSelf && it.GetItem() != null && it.GetItem().database.hashId == 3078);
        Assert.NotNull(recharge);
        Click(recharge.btn_buy);
        if (pm.tipsPanel_Buy.activeSelf)
        {
            Click(pm.tipsPanel_Buy_Confirm);
        }
        // The stand-in billing answers unpaid: the failure shows on the mask, which clears, and nothing is granted.
        Assert.True(pm.panel_Mask.activeSelf);
        Assert.Contains("unpaid", pm.lab_mask.text);
        StandIn.Frames(45);
        Assert.False(pm.panel_Mask.activeSelf);
        Assert.Equal(0, gd.GetDiamond());

        // The grant path, once a purchase is marked paid by the test itself: 68 diamonds.
        OpenIABEventManager.RaisePurchaseSucceeded(new Purchase("pm_diamond_item1"));
        StandIn.Frames(5);
        Assert.Equal(68, gd.GetDiamond());

        // Closing the shop opened from the menu hides the money bar.
        TestWorld.Click("btn_back", 3);
        Assert.Null(Panel_Mall.Instance);
        Assert.False(UISingleton<Panel_Money>.Instance.root.activeSelf);
    }

    [Fact]
    public void ItemsShop_LotteryDrawChargesAndGrantsAPrizeAndTheDiamondTenDrawFillsTenSlotsAndSaves()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.ChangeGold(5000);
        gd.ChangeDiamond(300 - gd.GetDiamond());
        TestWorld.Click("BtnShow");
        TestWorld.Click("BtnLottery");
        GameObject go = StandIn.FindActive("Panel_lottery");
        Assert.NotNull(go);
        // The money bar shows with the lottery, with its amounts.
        Assert.Equal("[b]" + gd.GetGold() + "[/b]", StandIn.FindActive("LabGold").GetComponent<UILabel>().text);
        Assert.Equal("[b]300[/b]", StandIn.FindActive("LabCrystal").GetComponent<UILabel>().text);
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

        // The diamond ten-draw fills ten slots, and is saved once its last prize is shown.
        Assert.True(DataManager.I.SaveData("lot"));
        Click(Find(go, "root/btn_diamond_ten"), 60);
        Assert.Equal(30, gd.GetDiamond());
        Assert.True(Find(go, "root2/pan2").activeInHierarchy);
        for (int i = 0; i < 10; i++)
        {
            Assert.True(Find(go, "root2/pan2/litem_list_pan2" + i + "/lab_name").GetComponent<UILabel>().text != string.Empty, "slot " + i);
        }
        Assert.True(DataManager.I.LoadData(0));
        Assert.Equal(30, DataManager.I.currData.GetDiamond());
    }

    [Fact]
    public void ItemsShop_LotteryAgainPressedTwiceGivesEachPaidTenDrawItsOwnTenPrizes()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.ChangeGold(28000 - gd.GetGold());
        TestWorld.Click("BtnShow");
        TestWorld.Click("BtnLottery");
        GameObject go = StandIn.FindActive("Panel_lottery");
        // The gold ten-draw's prizes from the creature pool alone, one creature a prize.
        Lottery_box box = LotteryManager.Instance.GetBox(2);
        System.Collections.Generic.List<int> pools = box.boxAwardIds;
        box.boxAwardIds = new System.Collections.Generic.List<int> { 4 };
        try
        {
            Click(Find(go, "root/btn_gold_ten"), 60);
            int creatures = gd.daldedors.Count + gd.store.Count;
            Click(Find(go, "root2/pan2/btn_pan2_again"), 2);
            Click(Find(go, "root2/pan2/btn_pan2_again"), 60);
            Assert.Equal(1000, gd.GetGold());
            Assert.Equal(creatures + 20, gd.daldedors.Count + gd.store.Count);
        }
        finally { box.boxAwardIds = pools; }
    }

    static void AcceptBox(int frames = 5)
    {
        UIConfirmationBox box = UISingleton<UIConfirmationBox>.Instance;
        Assert.True(box.root.activeSelf, "no confirmation box");
        Click(box.BtnAccept, frames);
    }

    static string Text(GameObject root, string path)
    {
        return Find(root, path).GetComponent<UILabel>().text;
    }

    [Fact]
    public void ItemsShop_PartyMenuDetailsStorageUnlockPutAwaySwapAndHandbook()
    {
        DaldedorData first = NewGame();
        GameData gd = DataManager.I.currData;
        DaldedorData second = DaldedorMgr.Instance.GetDaldedorDataInDB(10043).RandomDaldedor(5);
        Assert.True(gd.CaptureDaldedor(second));
        gd.ChangeDiamond(150 - gd.GetDiamond());

        Menu("BtnElves");
        GameObject elves = UISingleton<UIDaldedorMenu>.Instance.gameObject;
        UISingleton<UIDaldedorMenu>.Instance.OpenMenu();
        Assert.Equal(second.GetDatabase().GetName(), Text(elves, "root/slot1/labName"));

        // Details of the second creature: name, skills, equipment slot.
        Click(Find(elves, "root/slot1"));
        GameObject details = Panel_Details.Instance.gameObject;
        Assert.Equal(second.GetDatabase().GetName(), Text(details, "elvesName"));
        Assert.True(Find(details, "skill/0").activeSelf);
        Assert.Equal(Localization.Get(second.skillEquiped[0].GetDatabase().nameKey), Text(details, "skill/0/skillName"));
        Assert.False(Find(details, "skill/1").activeSelf);
        Assert.True(Find(details, "equipItem/unload").activeSelf);

        // Storage is locked: the confirm unlocks it for 100 diamonds.
        Click(Find(details, "putToStoreBtn"));
        Assert.Equal(Localization.Get("k8006"), StandIn.FindActive("LabMsg").GetComponent<UILabel>().text);
        AcceptBox();
        Assert.Equal(50, gd.GetDiamond());
        Assert.True(gd.IsAllowToOpenStoreInBagInDaldedorMenu());

        // Put away, then the last creature is refused.
        Click(Find(details, "putToStoreBtn"));
        AcceptBox(10);
        Assert.Single(gd.daldedors);
        Assert.Single(gd.store);
        Assert.Same(second, gd.store[0]);
        UISingleton<UIDaldedorMenu>.Instance.OpenMenu();
        Click(Find(UISingleton<UIDaldedorMenu>.Instance.gameObject, "root/slot0"));
        Click(Find(Panel_Details.Instance.gameObject, "putToStoreBtn"));
        Assert.Equal(Localization.Get("k5021"), StandIn.FindActive("LabMsg").GetComponent<UILabel>().text);
        AcceptBox();
        Click(Find(Panel_Details.Instance.gameObject, "closeBtn"));

        // The storage box: pick the stored creature and swap it with team slot 0.
        elves = UISingleton<UIDaldedorMenu>.Instance.gameObject;
        Click(Find(elves, "root/btnStore"));
        GameObject store = UISingleton<UIStoreMenu>.Instance.gameObject;
        Assert.Equal("1", Text(store, "root/labCount"));
        Click(Find(store, "root/rowParent").transform.GetChild(0).gameObject);
        Assert.Same(second, UIStoreMenu.selected);
        Assert.True(Find(store, "selectMenu/root").activeSelf);
        Click(Find(store, "selectMenu/root/pkm0"));
        Click(Find(store, "selectMenu/root/btnAccept"));
        Assert.Same(second, gd.daldedors[0]);
        Assert.Same(first, gd.store[0]);
        Assert.Null(UIStoreMenu.selected);
        Assert.Equal(string.Empty, Text(store, "root/labTips"));

        // Back to the party menu, then the handbook lists both as owned.
        Click(Find(store, "root/btnBack"));
        elves = UISingleton<UIDaldedorMenu>.Instance.gameObject;
        Click(Find(elves, "root/btnHandBook"));
        GameObject hb = Object.FindObjectOfType<Panel_Handbook>().gameObject;
        Assert.Equal("2", Text(hb, "labOwned"));
        HandbookNode node = hb.GetComponentInChildren<HandbookNode>();
        Click(node.gameObject);
        Assert.True(Find(hb, "msgRoot").activeSelf);
        Click(Find(hb, "btnBack"));
        Assert.NotNull(UISingleton<UIDaldedorMenu>.Instance);
    }

    [Fact]
    public void ItemsShop_ExpAllotLevelsUpAndSkillSettingsSwapSkills()
    {
        DaldedorData pkm = NewGame();
        GameData gd = DataManager.I.currData;
        gd.exp = 100000;
        Menu("BtnElves");
        GameObject elves = UISingleton<UIDaldedorMenu>.Instance.gameObject;
        UISingleton<UIDaldedorMenu>.Instance.OpenMenu();
        Click(Find(elves, "root/slot0"));
        GameObject details = Panel_Details.Instance.gameObject;
        Click(Find(details, "levelAdd"));
        Assert.True(Find(details, "expAllotPanel").activeSelf);
        Click(Find(details, "expAllotPanel/maxBtn"));
        int allot = int.Parse(Find(details, "expAllotPanel/allotExp").GetComponent<UIInput>().value);
        Assert.Equal(pkm.GetMaxExpCanUse(), allot);
        Assert.True(allot > 0);
        Click(Find(details, "expAllotPanel/applyBtn"), 10);
        // The allot widgets go with their panel, so the old pool figure is no longer shown.
        Assert.False(Find(details, "expAllotPanel/haveExp").activeInHierarchy);
        Assert.True(pkm.level > 5);
        Assert.Equal(100000 - allot, gd.exp);
        Assert.Equal(pkm.level.ToString(), Text(details, "levelVal"));

        // Skill settings: a new game's starter learns five skills, so the fifth (the poison 1005) waits
        // in the learned list and swaps with the picked equipped one.
        Assert.Contains(pkm.skillEquiped, s => s.hashId == 1004);
        SkillData learned = pkm.skillLearned[0];
        Assert.Equal(1005, learned.hashId);
        SkillData equiped = pkm.skillEquiped[0];
        Click(Find(details, "skillBtn"));
        GameObject skill = UISingleton<UISkillSettings>.Instance.gameObject;
        Click(Find(skill, "root/equiped0"));
        Click(Find(skill, "root/learnedParent").transform.GetChild(0).gameObject);
        Assert.Contains(learned, pkm.skillEquiped);
        Assert.Contains(equiped, pkm.skillLearned);
        Click(Find(skill, "root/btnBack"));
        Assert.NotNull(Panel_Details.Instance);
    }

    [Fact]
    public void ItemsShop_RewardBannersPlayInTurnAndAKeyItemGetsItsOwnPanel()
    {
        NewGame();
        GetAwardsManager gam = MonoSingleton<GetAwardsManager>.Instance;
        gam.SetAwardsItem(3, "item_3005", "Potion", 3005);
        gam.SetAwardsItem(50, "icon_Resource_jinbi", "Gold");
        GameObject root = Panel_GetAwards.Instance.root;
        AwardsItem potion = null;
        Assert.True(RunUntil(() =>
        {
            foreach (AwardsItem b in root.GetComponentsInChildren<AwardsItem>())
            {
                if (b.isSet && Find(b.gameObject, "lab_Name").GetComponent<UILabel>().text == "Potion") potion = b;
            }
            return potion != null;
        }, 60));
        Assert.Equal("3", Find(potion.gameObject, "lab_Num").GetComponent<UILabel>().text);
        StandIn.Frames(60);
        Assert.Empty(root.GetComponentsInChildren<AwardsItem>());

        // An emblem is a key item: it opens the award panel once the banners are gone.
        bool closed = false;
        GetAwardsManager.callback11 = () => closed = true;
        gam.SetAwardsItem(1, "item_3029", "Emblem", 3029);
        StandIn.Frames(40);
        AwardPanel ap = Object.FindObjectOfType<AwardPanel>();
        Assert.NotNull(ap);
        Assert.True(ap.root.activeSelf);
        Assert.Equal(MonoSingleton<ItemMgr>.Instance.GetItem(3029).GetName(), ap.lab_name.text);
        Click(ap.btn);
        Assert.True(closed);
        Assert.Null(Object.FindObjectOfType<AwardPanel>());
    }

    [Fact]
    public void ItemsShop_AutoHpShopSellsRefillsForGold()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.ChangeGold(6000 - gd.GetGold());
        Menu("BtnElves");
        TestWorld.Click("btnReset");
        GameObject go = UISingleton<UiDaldedorAutoHPPP>.Instance.gameObject;
        int hp = gd.autoHPCount;
        Assert.Equal(hp.ToString(), Text(go, "root/autoHPCount"));
        Assert.Equal("X 5000", Text(go, "root/price"));
        DaldedorData pkm = gd.daldedors[0];
        pkm.health = 1;
        int missing = pkm.GetMaxHealth() - 1;
        Click(Find(go, "root/yesBtn"));
        Assert.Equal(1000, gd.GetGold());
        // The pool heals the party at once: what is missing is taken from the new 10000.
        Assert.True(pkm.IsFullHealth());
        Assert.Equal(hp + 10000 - missing, gd.autoHPCount);
        Assert.Equal(gd.autoHPCount.ToString(), Text(go, "root/autoHPCount"));
        // The buff refill costs 1500: the buy button is off with 1000 gold.
        Click(Find(go, "root/addbuff"));
        Assert.Equal("X 1500", Text(go, "root/price"));
        Assert.False(Find(go, "root/yesBtn").GetComponent<UIButton>().isEnabled);
        Click(Find(go, "root/yesBtn"));
        Assert.Equal(1000, gd.GetGold());
    }

    [Fact]
    public void ItemsShop_ActivityMallSellsForEachCurrency()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.ChangeGold(1000 - gd.GetGold());
        gd.ChangeGCTicket(60 - gd.GetGameCenterTicket());
        Menu("BtnActMall");
        GameObject go = Panel_ActMall.Instance.gameObject;
        Assert.NotNull(Panel_ActMall.Instance);
        UIActMallItem[] rows = go.GetComponentsInChildren<UIActMallItem>();
        Assert.Equal(4, rows.Length);
        int balls = gd.GetItemAmount(3001);

        // Gold: 5 balls for 300.
        Click(Find(rows[0].gameObject, "btn_Buy"));
        Assert.Equal(700, gd.GetGold());
        Assert.Equal(balls + 5, gd.GetItemAmount(3001));

        // Time-space fragments (item 3101): too few, refused.
        Click(Find(rows[3].gameObject, "btn_Buy"));
        Assert.Equal(balls + 5, gd.GetItemAmount(3001));
        gd.UpdateItemAmount(3101, 5);
        Click(Find(rows[3].gameObject, "btn_Buy"));
        Assert.Equal(balls + 8, gd.GetItemAmount(3001));
        Assert.Equal(0, gd.GetItemAmount(3101));

        // Tickets: a creature (award 4101, titled with its name), shown under the panel's item root.
        Assert.Equal("[b]" + Localization.Get("pm10001"), Text(rows[2].gameObject, "lab_Name"));
        int owned = gd.daldedors.Count + gd.store.Count;
        Click(Find(rows[2].gameObject, "btn_Buy"), 10);
        Assert.Equal(owned + 1, gd.daldedors.Count + gd.store.Count);
        Assert.Equal(10, gd.GetGameCenterTicket());

        // The fight search is held off while the activity mall is open.
        Click(Find(go, "btnClose"));
        Assert.Null(Panel_ActMall.Instance);
    }

    [Fact]
    public void ItemsShop_AbilityFruitRefusedAtTheIndividualCapElseUsedOrBoughtAndTemperCardOnTheAbilityScreen()
    {
        DaldedorData pkm = NewGame();
        GameData gd = DataManager.I.currData;
        pkm.individual.attack = 31;
        pkm.individual.speed = 29;
        gd.UpdateItemAmount(3018, 3);
        gd.UpdateItemAmount(3025, 1);
        gd.ChangeDiamond(100 - gd.GetDiamond());
        GameObject ability = OpenAbility();

        // At the individual cap of 31 the fruit is refused with the award tip, and kept.
        Assert.Equal("31", Text(ability, "root/ind1"));
        Click(Find(ability, "root/btnAdd1"), 10);
        Assert.False(Find(ability, "abilityUp/root").activeSelf);
        Assert.NotNull(Panel_GetAwards.Instance);
        Assert.Equal(Localization.Get("k4063"), Find(Panel_GetAwards.Instance.gameObject, "lab_tips").GetComponent<UILabel>().text);
        Assert.Equal(3, gd.GetItemAmount(3018));

        // Below the cap the fruit screen opens: Max takes all three, the stat goes 10 -> 13 and the result shows.
        pkm.individual.attack = 10;
        Click(Find(ability, "root/btnAdd1"));
        Assert.True(Find(ability, "abilityUp/root").activeSelf);
        Click(Find(ability, "abilityUp/root/btnMax"));
        Assert.Equal("3", Text(ability, "abilityUp/root/labUseItemAmount"));
        Click(Find(ability, "abilityUp/root/btnAccept"));
        Assert.Equal(13, pkm.individual.attack);
        Assert.Equal(0, gd.GetItemAmount(3018));
        Assert.True(Find(ability, "abilityResult/root").activeSelf);
        Assert.Equal("13", Text(ability, "root/ind1"));
        Click(Find(ability, "abilityResult/root/btnAccept"));

        // No fruit left: the buy panel sells points for diamonds, up to the cap of 31.
        Click(Find(ability, "root/btnAdd5"));
        Assert.True(Find(ability, "buyPanel/root").activeSelf);
        Click(Find(ability, "buyPanel/root/btn_Max"));
        Assert.Equal("2", Text(ability, "buyPanel/root/lab_buyCount"));
        Click(Find(ability, "buyPanel/root/btn_confirm"));
        Assert.Equal(31, pkm.individual.speed);
        Assert.Equal(90, gd.GetDiamond());

        // Temper card: the block lists it, the card is used after the confirm, the animation plays.
        Click(Find(ability, "root/btnTemper"));
        Assert.True(Find(ability, "temperBlock/root").activeSelf);
        UITemperItem row = Find(ability, "temperBlock/root/table").GetComponentInChildren<UITemperItem>();
        Assert.NotNull(row);
        Click(row.accept);
        AcceptBox(3);
        Assert.Equal((int)DaldedorTemper.Enums.ADAMANT, pkm.temper);
        Assert.Equal(0, gd.GetItemAmount(3025));
        Assert.True(Find(ability, "temperAnim/effect").activeSelf);
        StandIn.Frames(40);
        Assert.False(Find(ability, "temperAnim/effect").activeSelf);
        Assert.True(UISingleton<UIConfirmationBox>.Instance.root.activeSelf);
    }

    [Fact]
    public void ItemsShop_BackpackSellsWithPlusMinusAndMax()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.UpdateItemAmount(3055, 5);
        int gold = gd.GetGold();
        Menu("BtnBag");
        GameObject bag = Panel_Backpack.Instance.gameObject;
        Panel_Backpack pb = bag.GetComponent<Panel_Backpack>();
        ItemNode node = pb.itemNodeList.Find(n => n.data != null && n.data.hashId == 3055);
        Click(node.gameObject);
        Assert.Equal("5", pb.itemNumber.text);
        Click(pb.btnSell);
        Assert.True(pb.sellPanel.activeSelf);
        Assert.Equal("1", pb.sellCountL.text);
        Click(pb.btnMax);
        Assert.Equal("5", pb.sellCountL.text);
        Assert.Equal("50", pb.gainL.text);
        // A press of minus steps down once; held, it keeps stepping until released.
        UIEventListener.Get(pb.btnCut).onPress(pb.btnCut, true);
        UIEventListener.Get(pb.btnCut).onPress(pb.btnCut, false);
        StandIn.Frames(5);
        Assert.Equal("4", pb.sellCountL.text);
        UIEventListener.Get(pb.btnCut).onPress(pb.btnCut, true);
        StandIn.Frames(20);
        UIEventListener.Get(pb.btnCut).onPress(pb.btnCut, false);
        Assert.Equal("2", pb.sellCountL.text);
        UIEventListener.Get(pb.btnAdd).onPress(pb.btnAdd, true);
        UIEventListener.Get(pb.btnAdd).onPress(pb.btnAdd, false);
        UIEventListener.Get(pb.btnAdd).onPress(pb.btnAdd, true);
        UIEventListener.Get(pb.btnAdd).onPress(pb.btnAdd, false);
        Assert.Equal("4", pb.sellCountL.text);
        Click(pb.btn_SellConfirm);
        Assert.Equal(gold + 40, gd.GetGold());
        Assert.Equal(1, gd.GetItemAmount(3055));
        Assert.False(pb.sellPanel.activeSelf);
        // The closed panel takes its controls with it: nothing more can be sold from it.
        Assert.False(pb.btn_SellConfirm.activeInHierarchy);
        Assert.False(pb.btnMax.activeInHierarchy);

        // The tip panel, closed too, holds its button and text.
        Assert.False(pb.Tips_panel.activeSelf);
        Assert.False(pb.btn_tips_Confirm.activeInHierarchy);
    }

    /// <summary>The key items (the rod, the surf item) are not for sale: the bag offers no sell button for them.</summary>
    [Fact]
    public void ItemsShop_BagOffersNoSaleOfTheKeyItems()
    {
        NewGame();
        GameData gd = DataManager.I.currData;
        gd.UpdateItemAmount(3051, 1);
        gd.UpdateItemAmount(3048, 1);
        Menu("BtnBag");
        Panel_Backpack pb = Panel_Backpack.Instance;
        Click(pb.selFordList[2].gameObject);
        foreach (int id in new[] { 3051, 3048 })
        {
            Click(pb.itemNodeList.Find(n => n.data != null && n.data.hashId == id).gameObject);
            Assert.Equal(Localization.Get("item" + id), pb.itemName.text);
            Assert.False(pb.btnSell.activeSelf);
        }
    }

    [Fact]
    public void ItemsShop_AbilityChangeMovesEffortPointsForConversionFruitOrDiamonds()
    {
        DaldedorData pkm = NewGame();
        GameData gd = DataManager.I.currData;
        pkm.struggling.attack = 10;
        pkm.struggling.speed = 0;
        gd.UpdateItemAmount(3104, 1);
        gd.ChangeDiamond(30 - gd.GetDiamond());
        GameObject ability = OpenAbility();

        Click(Find(ability, "root/btn_show"));
        Assert.True(Find(ability, "abilityChange/root").activeSelf);
        Click(Find(ability, "abilityChange/root/btnCurNum1"));
        Click(Find(ability, "abilityChange/root/btnCurNum1"));
        Assert.Equal("[b]2", Text(ability, "abilityChange/root/lab_CanUseNumerial"));
        Click(Find(ability, "abilityChange/root/btnAfterNum5"));
        Click(Find(ability, "abilityChange/root/btnAfterNum5"));
        Assert.Equal("[b]0", Text(ability, "abilityChange/root/lab_CanUseNumerial"));

        // Two points cost two fruits; one is owned, the other is bought for diamonds.
        Click(Find(ability, "abilityChange/root/btn_change"));
        Assert.True(Find(ability, "abilityChange/root/buytipsPan").activeSelf);
        Assert.Equal("x10", Text(ability, "abilityChange/root/buytipsPan/lab_pay"));
        Click(Find(ability, "abilityChange/root/buytipsPan/btn_Confirm_tips"));
        Assert.Equal(20, gd.GetDiamond());
        Assert.Equal(0, gd.GetItemAmount(3104));
        Assert.Equal(8, pkm.struggling.attack);
        Assert.Equal(2, pkm.struggling.speed);
        Assert.True(Find(ability, "root").activeSelf);
    }
}
