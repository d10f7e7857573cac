/*
 * These xUnit tests drive the game's own managers through TestWorld and StandIn and assert on the
 * results. Each test starts the world, builds creatures with BattlePkm.GenerateDaldedor, and then
 * calls a comparer, a damage calculation, a manager method or clicks on a panel. Reflection is
 * used to set private fields and properties, such as LBattleMgr's pkmList list and BattleMgr's
 * turns, before the call. Tests that touch singletons install a fresh component into
 * MonoSingleton<LBattleMgr>._instance first, so the manager that is read is the one just filled.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Plain slips in the game's code: each test shows the wrong result the slip gave, through the game's own code. The healing
/// machine, S_28's hand-over, the speed temper card and the tower's revive offer are shown in their jobs' tests.
/// </summary>
public class SlipTests
{
    /// <summary>
    /// Instance members of any visibility, so GetField can reach LBattleMgr's non-public pkmList.
    /// </summary>
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    [Fact]
    public void Slip_PrioritySkillSortsFirstInBothComparers()
    {
        TestWorld.Start("Start");
        SkillDataInDB first = SkillDataMgr.Instance.GetData(1011);   // 1021 stays a normal skill
        // This changes the loaded skill record itself, so the finally block clears it again and
        // later tests see skill 1011 unmarked.
        first.actionAtFirst = true;
        try
        {
            BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5), true);
            BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(5), false);
            var x = new BattleAction { mainAction = MainAction.Skill, skillId = 1011, actioner = new LeftPairTarget { left = true, target = 0 } };
            var y = new BattleAction { mainAction = MainAction.Skill, skillId = 1021, actioner = new LeftPairTarget { left = false, target = 0 } };
            // Both argument orders are checked: 1011 must come before 1021 in each comparison, not
            // only when passed first.
            Assert.True(new SortBattleAction().Compare(x, y) < 0);
            Assert.True(new SortBattleAction().Compare(y, x) > 0);

            // A fresh LBattleMgr goes into the singleton slot, and one creature is added at index
            // 0, which is what target = 0 in both actions below points to.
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
        // With DEX at -1, the reset for index 5 must leave it at 0.
        var mr = new ModifyRanks { DEX = -1 };
        ModifyRanks.ResetModifyRanks(mr, 5);   // 5 is DEX in GetAbnAnims
        Assert.Equal(0, mr.DEX);

        BattlePkm bp = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5), true);
        // A controller is attached before the ranks change, and canSubValue is turned off to block
        // drops.
        typeof(BattlePkm).GetProperty("controller").SetValue(bp, new GameObject("Elves").AddComponent<FightElvesControl>());
        bp.GetModifyRanks().canSubValue = false;
        bp.ModifyRanksAddValue(new ModifyRanks { ATK = -1, DEF = -1, SPE = 1, CRI = -1 });
        ModifyRanks now = bp.GetModifyRanks();
        // Each drop (ATK, DEF and CRI at -1) must end at 0 while the SPE rise of 1 is kept, giving
        // 0, 0, 1, 0.
        Assert.Equal(new[] { 0, 0, 1, 0 }, new[] { now.ATK, now.DEF, now.SPE, now.CRI });
    }

    [Fact]
    public void Slip_RemainOneHpSkillNeverKnocksOut()
    {
        TestWorld.Start("Start");
        BattlePkm atk = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(30), true);
        BattlePkm def = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(5), false);
        SkillDataInDB skill = SkillDataMgr.Instance.GetData(1014);
        // At 1 health, skill 1014 must deal 0 damage.
        def.health = 1;
        Assert.Equal(0, BattleDataMgr.Instance.CaculateDamage(atk, skill, def).dmgAmount);
        def.health = 10;
        atk.appendNum[atk.GetBattleSkillAttr(1014)] = 50;
        // At 10 health with the skill's append value at 50, the damage is 9, which leaves the
        // target at 1 health (10 - 9).
        Assert.Equal(9, BattleDataMgr.Instance.CaculateDamage(atk, skill, def).dmgAmount);
    }

    [Fact]
    public void Slip_AFaintCreditsAndMarksOnlyTheOpposingField()
    {
        TestWorld.Start("Start");
        BattleMgr mgr = new GameObject("BattleMgr").AddComponent<BattleMgr>();
        // turns is set through reflection, because the fight is never started in this test.
        typeof(BattleMgr).GetProperty("turns").SetValue(mgr, 2);
        BattlePkm loser = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5), true);
        BattlePkm ally = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).RandomDaldedor(5), true);
        BattlePkm foe = BattlePkm.GenerateDaldedor(DaldedorMgr.Instance.GetDaldedorDataInDB(10004).RandomDaldedor(5), false);
        // loser and ally are on the same side (true) and foe is on the other (false), so after
        // loser faints only foe may be marked battled.
        loser.health = 0;
        mgr.AddDefeatInfo(loser);
        Assert.True(foe.battled);
        Assert.False(ally.battled);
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
        // The total of items 3005, 3001 and 3009 is the reference the diamond draws must not
        // change.
        int goldPool = gd.GetItemAmount(3005) + gd.GetItemAmount(3001) + gd.GetItemAmount(3009);
        // A fixed seed makes the eight rolls repeat from run to run.
        UnityEngine.Random.seed = 3;
        for (int i = 0; i < 8; i++)
        {
            StandIn.Click(go.transform.Find("root/btn_diamond_one").gameObject);
            StandIn.Frames(10);
            StandIn.Click(go.transform.Find("root2/btn_back").gameObject);
            StandIn.Frames(5);
        }
        // Eight single draws at 30 diamonds each cost 240 in all.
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
        // pkmList holds only this creature, built with null.
        lm.WaitForAllPkmDead(null);
        Assert.True(dead.inBag);   // the death animation ran: the creature went back to the bag
    }

    [Fact]
    public void Slip_MallRefusesAGoldOverflowAndKeepsItsOpenersMoneyBar()
    {
        TestWorld.NewGame();
        TestWorld.EnterPlay(45);
        GameData gd = DataManager.I.currData;
        // Gold rises by GameData.MAXNUMBER before the mall opens.
        gd.ChangeGold(GameData.MAXNUMBER);
        Panel_Money bar = UISingleton<Panel_Money>.Instance;
        bar.Show(true);
        // The money bar's diamond button opens the mall on its recharge page.
        TestWorld.Click("BtnToBuyDiamond", 5);
        Panel_Mall pm = Panel_Mall.Instance;
        Assert.NotNull(pm);
        UIMallItem pack = System.Array.Find(pm.item_table.GetComponentsInChildren<UIMallItem>(),
            it => it.gameObject.activeSelf && it.GetItem() != null && it.GetItem().database.hashId == 3075);
        Assert.NotNull(pack);
        // The pack's 100000 gold would pass the cap: refused before the store is asked.
        StandIn.Click(pack.btn_buy);
        StandIn.Frames(5);
        // Buying first opens the confirm panel, and only Confirm goes on to the gold check.
        Assert.True(pm.tipsPanel_Buy.activeSelf);
        StandIn.Click(pm.tipsPanel_Buy_Confirm);
        StandIn.Frames(5);
        // The refusal shows message k4002, the mask stays hidden, and BtnAccept then closes the
        // message.
        Assert.Equal(Localization.Get("k4002"), StandIn.FindActive("LabMsg").GetComponent<UILabel>().text);
        Assert.False(pm.panel_Mask.activeSelf);
        TestWorld.Click("BtnAccept", 3);

        TestWorld.Click("btn_back", 5);
        // Back must close the mall, leaving no instance, while the money bar shown before it stays
        // active.
        Assert.Null(Panel_Mall.Instance);
        Assert.True(bar.root.activeSelf);
    }
}
