using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// G13's plain slips: each test shows the wrong result the slip gave, through the game's own code.
/// </summary>
public class SlipTests
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    [Fact]
    public void Slip_PrioritySkillSortsFirstInBothComparers()
    {
        TestWorld.Start("Start");
        SkillDataInDB first = SkillDataMgr.Instance.GetData(1011);   // 1021 stays a normal skill
        first.actionAtFirst = true;
        try
        {
            BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5), true);
            BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(5), false);
            var x = new BattleAction { mainAction = MainAction.Skill, skillId = 1011, actioner = new LeftPairTarget { left = true, target = 0 } };
            var y = new BattleAction { mainAction = MainAction.Skill, skillId = 1021, actioner = new LeftPairTarget { left = false, target = 0 } };
            Assert.True(new SortBattleAction().Compare(x, y) < 0);
            Assert.True(new SortBattleAction().Compare(y, x) > 0);

            LBattleMgr lm = MonoSingleton<LBattleMgr>._instance = new GameObject("LBattleMgr").AddComponent<LBattleMgr>();
            ((List<LBattlePkm>)typeof(LBattleMgr).GetField("pkmList", Any).GetValue(lm)).Add(new LBattlePkm(null));
            var lx = new LBattleAction { mainAction = MainAction.Skill, skillId = 1011, actioner = new LeftPairTarget { target = 0 } };
            var ly = new LBattleAction { mainAction = MainAction.Skill, skillId = 1021, actioner = new LeftPairTarget { target = 0 } };
            Assert.True(new SortBattleAc().Compare(lx, ly) < 0);
            Assert.True(new SortBattleAc().Compare(ly, lx) > 0);
        }
        finally { first.actionAtFirst = false; }
    }

    [Fact]
    public void Slip_BlockedRankDropsAreAllClearedAtTheirOwnIndex()
    {
        TestWorld.Start("Start");
        var mr = new ModifyRanks { DEX = -1 };
        ModifyRanks.ResetModifyRanks(mr, 5);   // 5 is DEX in GetAbnAnims
        Assert.Equal(0, mr.DEX);

        BattlePkm bp = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5), true);
        typeof(BattlePkm).GetProperty("controller").SetValue(bp, new GameObject("Elves").AddComponent<FightElvesControl>());
        bp.GetModifyRanks().canSubValue = false;
        bp.ModifyRanksAddValue(new ModifyRanks { ATK = -1, DEF = -1, SPE = 1, CRI = -1 });
        ModifyRanks now = bp.GetModifyRanks();
        Assert.Equal(new[] { 0, 0, 1, 0 }, new[] { now.ATK, now.DEF, now.SPE, now.CRI });
    }

    [Fact]
    public void Slip_RemainOneHpSkillNeverKnocksOut()
    {
        TestWorld.Start("Start");
        BattlePkm atk = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(30), true);
        BattlePkm def = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(5), false);
        SkillDataInDB skill = SkillDataMgr.Instance.GetData(1014);
        def.health = 1;
        Assert.Equal(0, BattleDataMgr.Instance.CaculateDamage(atk, skill, def).dmgAmount);
        def.health = 10;
        atk.appendNum[atk.GetBattleSkillAttr(1014)] = 50;
        Assert.Equal(9, BattleDataMgr.Instance.CaculateDamage(atk, skill, def).dmgAmount);
    }

    [Fact]
    public void Slip_AFaintCreditsAndMarksOnlyTheOpposingField()
    {
        TestWorld.Start("Start");
        BattleMgr mgr = new GameObject("BattleMgr").AddComponent<BattleMgr>();
        typeof(BattleMgr).GetProperty("turns").SetValue(mgr, 2);
        BattlePkm loser = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5), true);
        BattlePkm ally = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5), true);
        BattlePkm foe = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(5), false);
        loser.health = 0;
        mgr.AddDefeatInfo(loser);
        Assert.True(foe.battled);
        Assert.False(ally.battled);
    }

    [Fact]
    public void Slip_SpeedTemperCardListsOnlySpeedRaisers()
    {
        TestWorld.Start("Start");
        var card = (TemperCard)ItemMgr.Instance.GetItem(3024);
        Assert.Equal(new[] { DaldedorTemper.Enums.HASTY, DaldedorTemper.Enums.TIMID, DaldedorTemper.Enums.JOLLY, DaldedorTemper.Enums.NAIVE }, card.toTemper);
    }

    [Fact]
    public void Slip_ANewSaveCanBeOfferedTheTimeSpaceRevive()
    {
        TestWorld.Start("Start");
        DataManager.I.SetDefaultData();
        GameData gd = DataManager.I.currData;
        Assert.True(gd.tsLayerData.reviveTimes < TimeSpaceMgr.MaxReviveTimes);
    }

    [Fact]
    public void Slip_HealingStationWaitsForTheAnswer()
    {
        TestWorld.Start("Start");
        DataManager.I.SetDefaultData();
        GameData gd = DataManager.I.currData;
        StandIn.LoadView("pnl_confirmation");
        DaldedorData pkm = DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5);
        pkm.ResetHpAndPP();
        gd.daldedors.Add(pkm);
        pkm.health = 1;
        typeof(MapManager).GetMethod("Zhiliaoyiqi", Any).Invoke(MapManager.Instance, null);
        StandIn.Frames(2);
        Assert.Equal(1, pkm.health);
        TestWorld.Click("BtnCancel");
        Assert.Equal(1, pkm.health);
    }

    [Fact]
    public void Slip_HandingOverTakesThePickedCreature()
    {
        TestWorld.Start("Start");
        DataManager.I.SetDefaultData();
        GameData gd = DataManager.I.currData;
        DaldedorData found = DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(50);
        DaldedorData picked = DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(52);
        gd.daldedors.Add(found);
        gd.daldedors.Add(picked);
        Mission_S_28_2 m = new GameObject("S_28_2").AddComponent<Mission_S_28_2>();
        typeof(Mission_S_28_2).GetField("daldedor", Any).SetValue(m, found);
        typeof(Mission_S_28_2).GetMethod("Process", Any).Invoke(m, new object[] { new List<DaldedorData> { picked }, null });
        Assert.Contains(found, gd.daldedors);
        Assert.DoesNotContain(picked, gd.daldedors);
    }

    [Fact]
    public void Slip_DiamondSingleDrawRollsItsOwnPool()
    {
        TestWorld.Start("Start");
        DataManager.I.SetDefaultData();
        GameData gd = DataManager.I.currData;
        gd.ChangeDiamond(1000);
        GameObject go = null;
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Panel_lottery, g => go = g);
        StandIn.Frames(5);
        StandIn.LoadView("Panel_Money");
        go.GetComponent<Panel_lottery>().Show();
        int diamonds = gd.GetDiamond();
        int goldPool = gd.GetItemAmount(3005) + gd.GetItemAmount(3001) + gd.GetItemAmount(3009);
        UnityEngine.Random.seed = 3;
        for (int i = 0; i < 8; i++)
        {
            StandIn.Click(go.transform.Find("root/btn_diamond_one").gameObject);
            StandIn.Frames(10);
            StandIn.Click(go.transform.Find("root2/btn_back").gameObject);
            StandIn.Frames(5);
        }
        Assert.Equal(diamonds - 8 * 30, gd.GetDiamond());
        Assert.Equal(goldPool, gd.GetItemAmount(3005) + gd.GetItemAmount(3001) + gd.GetItemAmount(3009));
    }

    [Fact]
    public void Slip_OnlineFaintedCreaturesPlayTheirDeath()
    {
        TestWorld.Start("Start");
        LBattleMgr lm = MonoSingleton<LBattleMgr>._instance = new GameObject("LBattleMgr").AddComponent<LBattleMgr>();
        LBattlePkm dead = new LBattlePkm(null);
        ((List<LBattlePkm>)typeof(LBattleMgr).GetField("pkmList", Any).GetValue(lm)).Add(dead);
        lm.WaitForAllPkmDead(null);
        Assert.True(dead.inBag);   // the death animation ran: the creature went back to the bag
    }

    [Fact]
    public void Slip_MallRefusesAGoldOverflowAndKeepsItsOpenersMoneyBar()
    {
        TestWorld.Start("Start");
        DataManager.I.SetDefaultData();
        GameData gd = DataManager.I.currData;
        Panel_Money bar = StandIn.LoadView("Panel_Money").GetComponent<Panel_Money>();
        StandIn.LoadView("MallManager");
        GameObject go = null;
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.panel_Mall, g => go = g);
        StandIn.Frames(5);
        Panel_Mall pm = go.GetComponent<Panel_Mall>();
        gd.ChangeGold(GameData.MAXNUMBER);
        Assert.False((bool)typeof(Panel_Mall).GetMethod("JudgeBuy", Any).Invoke(pm, new object[] { "pm_giftbag_3" }));

        pm.ShowInOtherPanel(Mall.GroupDType.GiftPackage, Panel_Mall.SelectType.GiftPackage);
        StandIn.Frames(5);
        bar.root.SetActive(true);
        StandIn.Click(pm.btn_back);
        StandIn.Frames(5);
        Assert.True(bar.root.activeSelf);
    }
}
