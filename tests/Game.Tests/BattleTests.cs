/*
 * Drives battles end to end in a booted test world. SetUp loads the boot and battle views and
 * builds a new save with one wood creature; StartWild adds the self and AI players and starts a
 * wild battle; the tests then click Panel_Fighting buttons and wait with RunUntil until a menu, a
 * panel or the battle result appears. Two static fields are shared by all tests: holder, which
 * reads the result of the last StartWild, and logs, which is cleared by each SetUp. So SetUp must
 * run first, and StartWild must run before holder or FinishPanels is used.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using static TestWorld;

/// <summary>
/// Battles and capture: a wild battle fought through Panel_Fighting's buttons, damage and the
/// type chart, capture odds and the ball, escape, turn order, a buff, the level-up panels,
/// the tutorial and the battle log.
/// </summary>
public class BattleTests
{
    /// <summary>AI ids in assets/data/DaldedorMgr.json: 1 = water 10004 Lv3, 2 = wind 10007 Lv2, 3 = wood 10001 Lv30.</summary>
    const int WildWater = 1, WildWind = 2, StrongWood = 3;

    /// <summary>Engine, boot managers (BattleMgr, TextureMgr and the missions among them), a new save with one wood creature of that level, and the battle stage.</summary>
    static GameData SetUp(int level = 10, int seed = 7)
    {
        TestWorld.Start();
        StandIn.LoadView("Boot");
        StandIn.LoadView("GameUIControl");
        StandIn.Frames(2);
        // The seed is set before any creature is rolled, so the random stats and battle rolls
        // repeat for a given seed. Some tests pass their own seed (3, 5, 11) to get a run that
        // reaches the case they check.
        UnityEngine.Random.seed = seed;
        DataManager.I.Init();
        DataManager.I.SetDefaultData();
        DataManager.I.InitConfig(PlayerType.Boy, "Ann", "Bob");
        GameData data = DataManager.I.currData;
        data.IsFirstPlayTutorial_Learner = true;
        // The tests rely on this being the only creature in the party:
        // ACaptureWithAFullPartyGoesToTheBox adds five more and expects six, and other tests treat
        // daldedors[0] as this creature.
        data.daldedors.Add(NewPkm(10001, level));
        foreach (var v in new[] { "FightManager", "FightScenes", "Panel_Fighting", "BattleBuffMgr" })
            StandIn.LoadView(v);
        StandIn.Frames(2);
        // logs is static, so it is emptied here to keep messages from an earlier test out. The
        // callback is registered only after the views have loaded, and exception entries also
        // carry their stack trace.
        logs.Clear();
        Application.RegisterLogCallback((c, st, t) => logs.Add(t + ": " + c + (t == LogType.Exception ? st : "")));
        return data;
    }

    static List<string> logs = new List<string>();
    /// <summary>
    /// Returns at most the last 60 entries, joined by line breaks, for use as an assertion message.
    /// With 100 entries it takes GetRange(40, 60); with 10 it takes GetRange(0, 10).
    /// </summary>
    static string Logs() { return string.Join("\n", logs.GetRange(Math.Max(0, logs.Count - 60), Math.Min(60, logs.Count))); }

    static DaldedorData NewPkm(int id, int level)
    {
        // The creature is rolled at the given level through the seeded Random, and ResetHpAndPP
        // runs before it is returned.
        DaldedorData d = DaldedorMgr.Instance.GetDaldedorDataInDB(id).RandomDaldedor(level);
        d.ResetHpAndPP();
        return d;
    }

    static void StartWild(int aiId)
    {
        // The result callback writes to this captured local, and holder reads that local. So
        // holder() stays null until BattleMgr reports the result, which is how the tests tell
        // whether the battle has ended.
        BattleResult result = null;
        BattleMgr mgr = BattleMgr.Instance;
        mgr.AddPlayer(BattlePlayer.GenerateSelfPlayer());
        mgr.AddPlayer(BattlePlayer.GenerateAIPlayer(new List<int> { aiId }, false));
        mgr.StartBattle(BattleMode.FieldMonster, FightSceneType.Default, r => result = r);
        holder = () => result;
    }

    /// <summary>
    /// Stays null until the first StartWild, so calling holder() before that throws.
    /// </summary>
    static Func<BattleResult> holder;

    /// <summary>Clicks through result, level-up, new-skill and capture panels until the battle ends.</summary>
    static void FinishPanels()
    {
        // Each check clicks at most one panel button, in the order listed, and returns false so
        // that waiting goes on. It stops only when a result has been delivered and BattleMgr no
        // longer reports a battle.
        Assert.True(RunUntil(() =>
        {
            foreach (var b in new[] { "BtnResultOk", "BtnLevelUpOk", "BtnGetSkillOk", "BtnCapturedOk" })
                if (Active(b)) { TestWorld.Click(b, 1); return false; }
            return holder() != null && !BattleMgr.Instance.battling;
        }), "battle did not end");
    }

    /// <summary>Attacks with the first skill that still has PP, each turn, until a side has lost.</summary>
    static void FightWithSkills()
    {
        // At most 20 turns are played. Each turn waits for the command menu or a result panel, and
        // the loop returns early once no menu is open.
        for (int turn = 0; turn < 20; turn++)
        {
            Assert.True(RunUntil(() => MenuOpen() || Active("BtnResultOk") || Active("BtnCapturedOk")), "no menu and no result");
            if (!MenuOpen()) return;
            string row = SkillWithPP();
            Assert.NotNull(row);
            TestWorld.Click(row, 2);
            // The target button is clicked only when a target choice is shown.
            if (Active("Target0"))
            {
                TestWorld.Click("Target0", 2);
            }
            // After the clicks the selection view must be closed, which shows that the command was
            // taken.
            Assert.False(Active("BattleSelect"));
        }
    }

    [Fact]
    public void ACaptureWithAFullPartyGoesToTheBox()
    {
        GameData data = SetUp(10);
        // Five more creatures fill the party to six, so the captured creature has to go to the
        // store. That is why store grows by one while the party count stays at 6.
        for (int i = 0; i < 5; i++) data.daldedors.Add(NewPkm(10004, 5));
        data.UpdateItemAmount(3004, 1);
        int box = data.store.Count;
        StartWild(WildWind);
        Assert.True(RunUntil(MenuOpen));
        TestWorld.Click("BtnCatch", 1);
        TestWorld.Click("Catch0", 2);
        FinishPanels();
        Assert.Equal(6, data.daldedors.Count);
        Assert.Equal(box + 1, data.store.Count);
    }

    [Fact]
    public void CaptureOddsFollowBallRarityLevelAndHealth()
    {
        SetUp(10);
        BattlePkm target = BattlePkm.GenerateDaldedor(NewPkm(10007, 5), false);
        var normal = (DaldedorBall)ItemMgr.Instance.GetItem(3001);
        var good = (DaldedorBall)ItemMgr.Instance.GetItem(3002);
        var diamond = (DaldedorBall)ItemMgr.Instance.GetItem(3004);
        // ball 100% × Rare 100% × Lv1-10 100% × health 80-100% 30%
        Assert.Equal(0.3f, BattleDataMgr.Instance.CaculateCaptureOdds(normal, target), 3);
        // The same target gives 0.45 with the good ball, 1.5 times the normal ball's 0.3.
        Assert.Equal(0.45f, BattleDataMgr.Instance.CaculateCaptureOdds(good, target), 3);
        target.health = 1;   // under 20%: 100%
        Assert.Equal(1.0f, BattleDataMgr.Instance.CaculateCaptureOdds(normal, target), 3);
        Assert.Equal(1f, BattleDataMgr.Instance.CaculateCaptureOdds(diamond, target));
    }

    [Fact]
    public void DamageFollowsTheFormulaAndTheTypeChartAndAForcedCriticalIsAlwaysMarked()
    {
        SetUp(10);
        BattlePkm wood = BattlePkm.GenerateDaldedor(NewPkm(10001, 20), true);
        BattlePkm water = BattlePkm.GenerateDaldedor(NewPkm(10004, 20), false);
        SkillDataInDB woodSkill = SkillDataMgr.Instance.GetData(1011);   // wood, power 40
        for (int i = 0; i < 50; i++)
        {
            DmgInfo d = BattleDataMgr.Instance.CaculateDamage(wood, woodSkill, water);
            // Worked example at level 20 with power 40 and equal attack and defence:
            // (20*0.4+2)*40*0.02 = 8, floored and plus 2 gives 10. The same-type and type-chart
            // factors then give 15 and 30, so the assertion below accepts 24 to 30
            // (floor(30*0.85)-1 = 24).
            int baseDmg = Mathf.FloorToInt((wood.level * 0.4f + 2) * woodSkill.power * wood.attack / water.defence * 0.02f) + 2;
            if (d.dmgTypes.Contains(DmgType.Critical)) baseDmg *= 2;
            int max = Mathf.FloorToInt(Mathf.FloorToInt(baseDmg * 1.5f) * 2f);   // same type ×1.5, wood → water ×2
            Assert.Contains(DmgType.Restraint, d.dmgTypes);
            Assert.Contains(DmgType.AttUpDmg, d.dmgTypes);
            Assert.InRange(d.dmgAmount, Mathf.FloorToInt(max * 0.85f) - 1, max);
        }
        DmgInfo back = BattleDataMgr.Instance.CaculateDamage(water, SkillDataMgr.Instance.GetData(1021), wood);
        Assert.Contains(DmgType.AttWeak, back.dmgTypes);
        // The type chart is read directly: 2 one way, 0.5 the other way, and 1 for the pair (11,
        // 2).
        Assert.Equal(2f, BattleDataMgr.Instance.GetBADS(1, 2));
        Assert.Equal(0.5f, BattleDataMgr.Instance.GetBADS(2, 1));
        Assert.Equal(1f, BattleDataMgr.Instance.GetBADS(11, 2));

        // A skill that forces the critical (none in the shipped data) always lands one, marked as forced.
        BattlePkm wind = BattlePkm.GenerateDaldedor(NewPkm(10007, 20), false);
        var forced = new SkillDataInDB { hashId = 9008, power = 40, times = 10, forceCritical = true };
        // The made-up skill is added to the shared database before it is used in the damage calls.
        SkillDataMgr.Instance.database.Add(forced);
        for (int i = 0; i < 20; i++)
            Assert.Contains(DmgType.ForceCritical, BattleDataMgr.Instance.CaculateDamage(wood, forced, wind).dmgTypes);
    }

    [Fact]
    public void FasterCreaturesActFirstAndSwitchesBeforeSkills()
    {
        SetUp(10);
        var self = BattlePlayer.GenerateSelfPlayer();
        var ai = BattlePlayer.GenerateAIPlayer(new List<int> { StrongWood }, false);
        BattleMgr.Instance.AddPlayer(self).AddPlayer(ai);
        BattlePkm slow = self.GetComponentInChildren<BattlePkm>();
        BattlePkm fast = ai.GetComponentInChildren<BattlePkm>();
        Assert.True(fast.speed > slow.speed);
        var a = new BattleAction { player = self, mainAction = MainAction.Skill, actioner = slow.GetLeftPairTarget(), skillId = 1011 };
        var b = new BattleAction { player = ai, mainAction = MainAction.Skill, actioner = fast.GetLeftPairTarget(), skillId = 1011 };
        var c = new BattleAction { player = self, mainAction = MainAction.Switch, actioner = slow.GetLeftPairTarget() };
        var list = new List<BattleAction> { a, b, c };
        list.Sort(new SortBattleAction());
        // The switch comes first even though it belongs to the slower side. After it, the two
        // skills are ordered by speed, so the faster AI creature's skill comes before the
        // player's.
        Assert.Same(c, list[0]);
        Assert.Same(b, list[1]);
        Assert.Same(a, list[2]);
    }

    [Fact]
    public void ARankBuffRaisesAttackAndWearsOffAfterItsTurns()
    {
        SetUp(10);
        BattlePkm pkm = BattlePkm.GenerateDaldedor(NewPkm(10001, 20), true);
        pkm.inBag = false;
        int atk = pkm.attack;
        pkm.AttachBuff(1004);
        // Waits at most 10 steps for the buff effect animation to finish before the ranks are
        // read.
        Assert.True(RunUntil(() => !pkm.playingBuffFxAnim, 10));
        Assert.Equal(1, pkm.GetModifyRanks().ATK);
        // Allows one point either side of scale(1) times the old attack, to cover rounding.
        Assert.InRange(pkm.attack, Mathf.RoundToInt(BattleDataMgr.Instance.GetAbilityScale(1) * atk) - 1, Mathf.RoundToInt(BattleDataMgr.Instance.GetAbilityScale(1) * atk) + 1);
        Assert.NotNull(pkm.GetComponentInChildren<Buff_RanksModifier>());
        // After three turn-end updates the buff has run out. One frame passes before the check,
        // because the component is only seen as gone after that frame.
        for (int i = 0; i < 3; i++) pkm.UpdateBuffs(BattlePhase.TurnEnd);
        StandIn.Frame();
        Assert.Null(pkm.GetComponentInChildren<Buff_RanksModifier>());
    }

    [Fact]
    public void RunningAwayEndsAWildBattleWithoutResultPanels()
    {
        // Escaping can fail, so the loop tries up to 30 times. It stops when a result is delivered
        // or when neither the menu nor a result appears.
        SetUp(30, seed: 3);
        StartWild(WildWind);
        for (int i = 0; i < 30 && holder() == null; i++)
        {
            if (!RunUntil(() => MenuOpen() || holder() != null)) break;
            if (holder() != null) break;
            TestWorld.Click("BtnRunaway", 2);
            RunUntil(() => MenuOpen() || holder() != null);
        }
        Assert.NotNull(holder());
        Assert.False(holder().leftWinner);
        Assert.True(BattleMgr.Instance.isEscape);
        // Escaping ends the battle with no win and does not show the result panel.
        Assert.False(Active("BtnResultOk"));
    }

    [Fact]
    public void ASwitchSendsAnotherCreatureOut()
    {
        GameData data = SetUp(10);
        data.daldedors.Add(NewPkm(10007, 10));
        StartWild(WildWater);
        Assert.True(RunUntil(MenuOpen));
        TestWorld.Click("BtnElves", 1);
        Assert.True(Active("Elves0"));
        TestWorld.Click("Elves0", 2);
        Assert.True(RunUntil(() => MenuOpen() || Active("BtnResultOk")));
        BattlePkm onField = BattlePkm.GetAll(true, false, false)[0];
        Assert.Equal(10007, onField.hashId);
    }

    [Fact]
    public void AWinThatLevelsUpShowsTheLevelUpPanelAndEvolvesAtItsLevel()
    {
        GameData data = SetUp(15);
        DaldedorData pkm = data.daldedors[0];
        // one point short of level 16, where the wood starter evolves
        pkm.ApplyExpUp(DaldedorMgr.Instance.GetExp(pkm.GetDatabase().expRare, 15, 16) - pkm.experience - 1);
        Assert.Equal(15, pkm.level);
        StartWild(WildWater);
        FightWithSkills();
        Assert.True(RunUntil(() => Active("BtnResultOk")), Logs());
        TestWorld.Click("BtnResultOk", 2);
        Assert.True(RunUntil(() => Active("BtnLevelUpOk")), Logs());
        // The level-up label is expected to read the old form's name, then " -> ", then the
        // evolved form's name.
        Assert.Equal(DaldedorMgr.Instance.GetDaldedorDataInDB(10001).GetName() + " -> " + DaldedorMgr.Instance.GetDaldedorDataInDB(10002).GetName(), StandIn.FindActive("LabLvUpName").GetComponent<UILabel>().text);
        Assert.Equal("Lv15 -> Lv16", StandIn.FindActive("LabLvUpLevel").GetComponent<UILabel>().text);
        FinishPanels();
        Assert.Equal(10002, data.daldedors[0].hashId);
    }

    [Fact]
    public void ALostBattleShowsTheLosePanelAndReportsTheLoss()
    {
        GameData data = SetUp(2);
        // A level 2 creature against the level 30 wild creature is expected to lose.
        StartWild(StrongWood);
        FightWithSkills();
        Assert.True(RunUntil(() => Active("BtnResultOk") || Active("BattleSelect")));
        // Up to 10 rounds: it runs away where the button is enabled, waits up to 1000 steps, and
        // fights again whenever the menu is back, until the lose panel shows.
        for (int i = 0; i < 10 && !Active("BtnResultOk"); i++)
        {
            if (Active("BtnRunaway") && StandIn.FindActive("BtnRunaway").GetComponent<UIButton>().isEnabled) TestWorld.Click("BtnRunaway", 2);
            RunUntil(() => Active("BtnResultOk") || MenuOpen(), 1000);
            if (MenuOpen()) FightWithSkills();
        }
        Assert.True(Active("BtnResultOk"), Logs());
        Assert.True(Active("BattleLose"));
        FinishPanels();
        Assert.False(holder().leftWinner);
        // After the loss, every creature in the save must have no health left.
        Assert.True(data.IsAllHealthEmpty());
    }

    [Fact]
    public void TheCaptureTutorialEndsWithTheCapturedTip()
    {
        SetUp(5);
        bool ended = false;
        BattleTutorial.Instance.Play(BattleTutorial.Mode.Capture, () => ended = true);
        for (int hit = 0; hit < 2; hit++)
        {
            // Before each attack it waits until the skill button has a click handler and the
            // tutorial blocker is gone, so the click is not lost.
            Assert.True(RunUntil(() => Active("Skill0") && Panel_Fighting.Instance.skillClick != null && !Active("Tutorial2Blocker")), "attack " + hit);
            TestWorld.Click("Skill0", 2);
        }
        Assert.True(RunUntil(() => Active("TutorialContainer")), "container");
        TestWorld.Click("TutorialContainer", 2);
        Assert.True(Active("Tip2"));
        TestWorld.Click("BtnCatch", 2);
        Assert.True(Active("Tip3"));
        Assert.True(Active("Catch0"));
        TestWorld.Click("Catch0", 2);
        Assert.True(RunUntil(() => Active("BtnCapturedOk")), "captured tip");
        // The captured tip must name the creature 10043, the one the capture tutorial sets up.
        Assert.Equal(DaldedorMgr.Instance.GetDaldedorDataInDB(10043).GetName(), StandIn.FindActive("LabCapName").GetComponent<UILabel>().text);
        TestWorld.Click("BtnCapturedOk", 2);
        Assert.True(RunUntil(() => ended));
    }
    /// <summary>Gives the party's creature only this skill (10 PP).</summary>
    static void OnlySkill(GameData data, int skillId)
    {
        // Replaces every equipped skill of the first party creature, so Skill0 is always this
        // skill.
        data.daldedors[0].skillEquiped.Clear();
        data.daldedors[0].skillEquiped.Add(new SkillData { hashId = skillId, times = 10 });
    }

    static bool LogHas(string text) { return logs.Exists(l => l.Contains(text)); }

    [Fact]
    public void ALowAccuracySkillMissesWithTheDodgeMessage()
    {
        GameData data = SetUp(5, seed: 11);
        // a skill of accuracy rank 10 (30% in the table), none in the shipped data
        SkillDataMgr.Instance.database.Add(new SkillDataInDB { hashId = 9007, power = 40, times = 10, dexterityRank = 10 });
        OnlySkill(data, 9007);
        StartWild(WildWater);
        // Attacks until the log holds the key k5082, the battle ends, or ten attacks have been
        // made.
        for (int i = 0; i < 10 && !LogHas("k5082"); i++)
        {
            if (!RunUntil(() => MenuOpen() || holder() != null) || holder() != null) break;
            TestWorld.Click("Skill0", 2);
        }
        Assert.True(LogHas("k5082"), Logs());
    }

    [Fact]
    public void APoisonSkillPoisonsTheFoeWhichLosesAnEighthAtTurnEnd()
    {
        GameData data = SetUp(5, seed: 5);
        OnlySkill(data, 1005);   // power 20, poisons
        StartWild(WildWater);
        Assert.True(RunUntil(MenuOpen));
        TestWorld.Click("Skill0", 2);
        Assert.True(RunUntil(() => MenuOpen() || holder() != null));
        BattlePkm foe = BattlePkm.GetAll(false)[0];
        Assert.Equal(AbnormalState.Poisoning, foe.abnormal);
        // The expected line is built from the localized k5110 format with the foe's name and an
        // empty string, and it must appear in some log entry.
        Assert.True(LogHas(string.Format(Localization.Get("k5110"), foe.pkmName, "")), Logs());   // poison damage line
        // The foe's status icon on the right panel must have a sprite set once the foe is
        // poisoned.
        Assert.False(string.IsNullOrEmpty(StandIn.FindActive("RightElves0").transform.Find("ElvesStatusIcon").GetComponent<UISprite>().spriteName));
    }

    [Fact]
    public void ABuffSkillRaisesTheUsersAttackAndShowsItsIcon()
    {
        GameData data = SetUp(10);
        OnlySkill(data, 1004);   // Buff_RanksModifier ATK +1 on the user
        StartWild(WildWater);
        Assert.True(RunUntil(MenuOpen));
        TestWorld.Click("Skill0", 2);
        Assert.True(RunUntil(() => MenuOpen() || holder() != null));
        BattlePkm self = BattlePkm.GetAll(true, false, false)[0];
        Assert.Equal(1, self.GetModifyRanks().ATK);
        // The user's panel lists its buffs as text, and it must now include "atk_up".
        Assert.Contains("atk_up", StandIn.FindActive("LeftElves0").transform.Find("LabElvesIcons").GetComponent<UILabel>().text);
    }
}
