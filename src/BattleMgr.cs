/*
 * Runs a turn-based battle between left and right players as a chain of callbacks and coroutines,
 * not a loop. StartBattle resets per-battle state and plays the scene fade and VS animation; one
 * entry action per player is then queued. ProccessNextAction takes actions from the front of
 * actionList, wrapping each in BeforeAction and AfterAction phases. When the queue is empty,
 * whenAcListEmpty picks the next stage: a new turn that collects actions from every player,
 * turn-end poison, burn and entry handling, or the next turn. Once one side has lost,
 * MakeBattleResult writes experience, struggling points, awards and mission progress into saved
 * data, result panels are shown, and EndBattle clears the state and calls the caller's callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The fields below persist on the singleton between battles; StartBattle clears part of them and
/// EndBattle's cleanup clears the rest, so any new field needs a reset in one of those two places.
/// </summary>
public class BattleMgr : MonoSingleton<BattleMgr>
{
    #region 基本操作
    /// <summary>
    /// Players in the order they were added; a player's index in this list is its player id, and
    /// FirstPlayer and FindSelfPlayer rely on that order.
    /// </summary>
    List<BattlePlayer> playerList = new List<BattlePlayer>();

    /// <summary>
    /// Used as a FIFO queue: DequeueAction removes index 0, and the list is sorted once per turn in
    /// ReceiveAction after every player has answered.
    /// </summary>
    List<BattleAction> actionList = new List<BattleAction>();

    /// <summary>
    /// Winner/loser pairs filled by AddDefeatInfo during the battle and read by MakeBattleResult
    /// for mission progress and struggling-point gains.
    /// </summary>
    List<DefeatInfo> defeatInfos = new List<DefeatInfo>();

    /// <summary>
    /// Records the last phase given to SetBattlePhase, which also switches on it to decide whose
    /// buffs update.
    /// </summary>
    BattlePhase battlePhase = BattlePhase.None;

    /// <summary>
    /// Chooses what ProccessNextAction does on an empty queue: ReceiveAction sets ToTurnEnd,
    /// ReceiveEnterAction sets ToNextTurn, and PlayVSAnimEnd and NextTurn set
    /// ToPlayTurnCounterAnim.
    /// </summary>
    WhenAcListEmpty whenAcListEmpty = WhenAcListEmpty.ToPlayTurnCounterAnim;

    /// <summary>
    /// Written by HasWinnerOrLoser and by the escape and run-away branches, then copied into the
    /// result by MakeBattleResult; HasWinnerOrLoser2 never touches it.
    /// </summary>
    bool leftWinner = false;

    /// <summary>
    /// Number of player callbacks still owed for the current round of action requests; each
    /// ReceiveAction or ReceiveEnterAction decrements it, and reaching zero resumes processing.
    /// </summary>
    int playerCounter = 0;

    int battleCounter = 0;

    /// <summary>
    /// The action being executed; the closures in ProccessNextAction and ApplySkillAction read it
    /// after delays, so it must not change until ApplyActionEnd.
    /// </summary>
    BattleAction lastAction;

    /// <summary>
    /// Set only for Skill actions; SetBattlePhase uses it to update that creature's buffs before
    /// and after the action.
    /// </summary>
    BattlePkm lastSkillActioner;

    /// <summary>
    /// Caller's callback from StartBattle; EndBattle invokes it once and then clears it.
    /// </summary>
    Action<BattleResult> onBattleEnd;

    /// <summary>
    /// Zeroed at the start of each action and set only after a skill succeeds, so it reads 0 for
    /// non-skill actions and for failed skills.
    /// </summary>
    int lastSkillTotalDmgs = 0;

    /// <summary>
    /// True unless IsAllHealthEmpty reports that the current save has no creature with health left;
    /// StartBattle checks it and EndBattle checks it again.
    /// </summary>
    public static bool CanStartBattle()
    {
        return !DataManager.I.currData.IsAllHealthEmpty();
    }

    /// <summary>
    /// Valid only for the action now running; ProccessNextAction resets it before taking the next
    /// one.
    /// </summary>
    public int GetLastSkillTotalDmgs()
    { return lastSkillTotalDmgs; }

    /// <summary>
    /// Null for any action that is not a skill.
    /// </summary>
    public BattlePkm GetLastSkillActioner()
    { return lastSkillActioner; }

    /// <summary>
    /// Adding the same player twice is ignored. The id is the list index, and the team slot comes
    /// from a per-side counter: adding left, left, right gives left slots 0 and 1 and right slot 0.
    /// Returns this so calls can be chained.
    /// </summary>
    public BattleMgr AddPlayer(BattlePlayer player)
    {
        if (!playerList.Contains(player))
        {
            playerList.Add(player);

            int id = playerList.Count - 1;

            player.SetUpPlayerId(id);

            // Parenting under the manager lets EndBattle find and destroy every player with
            // GetComponentsInChildren.
            player.transform.parent = transform;

            if (player.left)
            {
                // dic1 is keyed by player id, so if an entry for this id already exists the stored
                // slot is reused and the counter is not advanced.
                if (!dic1.ContainsKey(id))
                {
                    dic1.Add(id, max1);
                    player.SetUpTeamPos(max1);
                    ++max1;
                }
                else
                {
                    player.SetUpTeamPos(dic1[id]);
                }
            }
            else
            {
                if (!dic2.ContainsKey(id))
                {
                    dic2.Add(id, max2);
                    player.SetUpTeamPos(max2);
                    ++max2;
                }
                else
                {
                    player.SetUpTeamPos(dic2[id]);
                }
            }
        }

        return this;
    }

    /// <summary>
    /// max1 and max2 are the next free team slot on the left and right side; dic1 and dic2 map
    /// player id to the slot already given. StartBattle resets all four.
    /// </summary>
    int max1 = 0;
    int max2 = 0;
    Dictionary<int, int> dic1 = new Dictionary<int, int>();
    Dictionary<int, int> dic2 = new Dictionary<int, int>();

    /// <summary>
    /// Passed to ShowLosePanel; EndBattle sets it back to true, so NotAllResetHPAndPPWhenBattleEnd
    /// affects only the next battle to end.
    /// </summary>
    bool allowUseResetAll = true;

    /// <summary>
    /// Chainable; turns allowUseResetAll off for the current battle.
    /// </summary>
    public BattleMgr NotAllResetHPAndPPWhenBattleEnd()
    {
        allowUseResetAll = false;
        return this;
    }

    /// <summary>
    /// Derived from mode, which StartBattle sets and EndBattle returns to NotBattling, in the
    /// no-callback path possibly only after ForceToBornPoint finishes.
    /// </summary>
    public bool battling
    {
        get { return mode != BattleMode.NotBattling; }
    }

    public BattleMode mode
    {
        get; private set;
    }

    /// <summary>
    /// Zero at battle start and incremented in PlayTurnCounterAnim, so the first turn is 1;
    /// AddDefeatInfo stamps it on creatures through UpdateLastTurn.
    /// </summary>
    public int turns
    {
        get; private set;
    }

    /// <summary>
    /// Set when an escape succeeds; MakeBattleResult then skips NPC awards, mission parameters,
    /// experience and struggling points.
    /// </summary>
    public bool isEscape
    { get; private set; }

    /// <summary>
    /// Per-side player counts computed in SetUpSceneObjSize and handed to
    /// FightManager.EnterFighting.
    /// </summary>
    int leftSize = 0, rightSize = 0;
    FightSceneType fsType;

    /// <summary>
    /// Refuses to start while a battle is running. SetUpSceneObjSize counts the players already in
    /// playerList, so AddPlayer calls must come before this for the side sizes to be right.
    /// </summary>
    public void StartBattle(BattleMode m, FightSceneType fsType, Action<BattleResult> callback = null)
    {
        if (battling)
        {
            Debug.LogWarning("當前戰鬥沒結束");
            return;
        }

        // mode is set before the health check, which makes battling true; the failure branch below
        // puts it back to NotBattling.
        mode = m;

        if (!CanStartBattle())
        {
            Debug.LogWarning("背包精靈血量不足");
            mode = BattleMode.NotBattling;
            return;
        }

        DmgScale.Reset();

        // Clears the per-battle records and team-slot counters left from the previous battle.
        defeatInfos.Clear();
        dic1.Clear();
        max1 = 0;
        dic2.Clear();
        max2 = 0;

        this.turns = 0;
        leftWinner = false;
        isEscape = false;
        leftSize = 0; rightSize = 0;

        // A null callback is allowed; EndBattle then takes the path that may move the player to
        // the born point.
        onBattleEnd = callback;

        this.fsType = fsType;

        SetUpSceneObjSize();

        // The fade step is scheduled through LogicHelper.WaitFor instead of being run inline.
        LogicHelper.WaitFor(PlayFadeInOutAnim, 1);
    }

    /// <summary>
    /// Adds to leftSize and rightSize, which StartBattle zeroed just before, so calling this twice
    /// would double the counts.
    /// </summary>
    void SetUpSceneObjSize()
    {
        for (int i = 0, size = playerList.Count; i < size; i++)
        {
            if (playerList[i].left) leftSize++;
            else rightSize++;
        }
    }

    /// <summary>
    /// Sets team positions and battle music, then enters the fight scene; FightManager calls
    /// PlayFadeInOutAnimEnd once its transition is done.
    /// </summary>
    void PlayFadeInOutAnim()
    {
        GameData.MeetDaldedorInBattle();

        BattlePlayer.SetUpTeamPos3();

        ResourceMgr<AudioClip, AudioManager>.Instance.BattleBGMPlay(BattleSound.CombatMusic);

        FightManager.Instance.EnterFighting(fsType, leftSize, rightSize, PlayFadeInOutAnimEnd);
    }

    /// <summary>
    /// Needs a first player on each side for the VS info and a player in Self mode for UI buttons;
    /// if either is missing it logs a warning and the callback chain stops here.
    /// </summary>
    void PlayFadeInOutAnimEnd()
    {
        BattlePlayer self;

        //make vs animation info
        VSAnimInfo info;
        if (!MakeVsAnimInfo(out info))
        {
            Debug.LogWarning("初始化VS動畫信息失敗");
            return;
        }

        //inform DaldedorSelectPanel UIBtnEvent & use self infos to initialize
        if (!FindSelfPlayer(out self))
        {
            Debug.LogWarning("查找我方玩家失敗");
            return;
        }

        //find Panel_Fighting UI
        Panel_Fighting ui = null;
        // The first lambda caches Panel_Fighting, trying the singleton before a scene search, and
        // returns whether it was found; the second wires the self player's buttons to the panel
        // and plays the VS animation, which calls PlayVSAnimEnd.
        LogicHelper.WaitFor(() =>
        {
            if (ui == null) ui = Panel_Fighting.Instance;
            if (ui == null) ui = UnityEngine.Object.FindObjectOfType<Panel_Fighting>();
            return ui != null;
        }
        , 1, () =>
        {
            self.SetupUIBtnsEvent(ui);

            ui.PlayVSAnim(info, PlayVSAnimEnd);
        }
        );
    }

    /// <summary>
    /// Fills the VS info from the first player added on each side; returns false when one side has
    /// no player.
    /// </summary>
    bool MakeVsAnimInfo(out VSAnimInfo info)
    {
        info = new VSAnimInfo();
        var left = FirstPlayer(true);
        var right = FirstPlayer(false);
        if (left == null || right == null) return false;

        info.leftPlayer = left.icon;
        info.rightPlayer = right.icon;

        info.leftDaldedorBall = left.GetDaldedorBallStates();
        info.rightDaldedorBall = right.GetDaldedorBallStates();

        info.leftName = left.playerName;
        info.rightName = right.playerName;

        return true;
    }

    /// <summary>
    /// First player in add order whose side matches; null when the side is empty.
    /// </summary>
    BattlePlayer FirstPlayer(bool left)
    {
        for (int i = 0, size = playerList.Count; i < size; i++)
        {
            var player = playerList[i];
            if (player.left == left) return player;
        }

        return null;
    }

    /// <summary>
    /// First player in Self mode; player is set to null when none exists.
    /// </summary>
    bool FindSelfPlayer(out BattlePlayer player)
    {
        for (int i = 0, size = playerList.Count; i < size; i++)
        {
            player = playerList[i];
            if (player.mode == BattlePlayer.Mode.Self)
            { return true; }
        }

        player = null;
        return false;
    }

    /// <summary>
    /// Asks each player for its entry action through InitCurrent; stops at the first failure,
    /// leaving the actions already added in actionList.
    /// </summary>
    bool SetUpEnterAcList()
    {
        for (int i = 0, size = playerList.Count; i < size; i++)
        {
            BattleAction ba;
            if (!playerList[i].InitCurrent(out ba)) return false;
            actionList.Add(ba);
        }

        return true;
    }

    /// <summary>
    /// With whenAcListEmpty at ToPlayTurnCounterAnim, the empty queue after the entry actions
    /// starts turn 1.
    /// </summary>
    void PlayVSAnimEnd()
    {
        if (!SetUpEnterAcList())
        {
            Debug.LogWarning("初始化上場行動失敗");
            return;
        }

        LogicHelper.WaitFor(() =>
        {
            whenAcListEmpty = WhenAcListEmpty.ToPlayTurnCounterAnim;
            ProccessNextAction();
        }, 1);
    }

    /// <summary>
    /// Takes one action and runs it through BeforeAction, the type-specific effect, then
    /// ApplyActionEnd; with an empty queue it dispatches on whenAcListEmpty instead.
    /// </summary>
    void ProccessNextAction()
    {
        // Reset so that getters called during this action never return the previous action's
        // values.
        lastSkillTotalDmgs = 0;
        lastSkillActioner = null;

        //取出BattleAction執行
        if (DequeueAction(out lastAction))
        {
            if (lastAction.mainAction == MainAction.Skill)
            { lastSkillActioner = lastAction.actioner.GetBattleDaldedor(); }

            // Runs only after the BeforeAction phase has finished its buff and death animations;
            // each case either calls ApplyActionEnd or goes straight to the battle result.
            Action applyActionAct = () =>
            {
                // Computes the outcome fields read by the cases below, such as swiResult,
                // capResult, escResult, iteResult and skiResult.
                lastAction.CaculateResult();   //計算結果

                switch (lastAction.mainAction)
                {
                    case MainAction.Pass:
                        ApplyActionEnd();
                        break;

                    case MainAction.Enter:
                        lastAction.actioner.GetBattleDaldedor().ApplyEnterRoom(ApplyActionEnd);
                        break;

                    // A successful switch plays the outgoing creature's exit, then the incoming
                    // creature's entry, which gets the outgoing one as its second argument.
                    case MainAction.Switch:
                        if (!string.IsNullOrEmpty(lastAction.battleMsg))
                        { BattleMsg.Log(true, lastAction.battleMsg); }

                        if (lastAction.swiResult)
                        {
                            lastAction.actioner.GetBattleDaldedor().ApplyExitRoom(() =>
                            {
                                lastAction.target.GetBattleDaldedor().ApplyEnterRoom(ApplyActionEnd, lastAction.actioner.GetBattleDaldedor());
                            });
                        }
                        else
                        {
                            ApplyActionEnd();
                        }
                        break;

                    // The captured animation and the message play first; the creature is stored
                    // only if both TryCapture and CaptureDaldedor succeed.
                    case MainAction.Capture:
                        lastAction.target.GetBattleDaldedor().ApplyCaptured(lastAction.capResult, () =>
                        {
                            BattleMsg.Log(true, lastAction.battleMsg,
                                () =>
                                {
                                    GameData d = DataManager.I.currData;
                                    DaldedorData newdata;
                                    if (lastAction.TryCapture(out newdata) && d.CaptureDaldedor(newdata))
                                    {
                                        // The learner tutorial opens on the first capture only;
                                        // its coroutine marks the flag when it finishes.
                                        if (!DataManager.I.currData.IsFirstPlayTutorial_Learner)
                                        {
                                            GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_tutorial_Learner,
                                                (go) =>
                                                {
                                                    StartCoroutine(go.GetComponent<Panel_tutorial_Learner>().
                                                            PlayTutorial_Coroutine(() =>
                                                            {
                                                                DataManager.I.currData.IsFirstPlayTutorial_Learner = true;
                                                            }));
                                                }
                                            );
                                        }

                                        // Collected here and copied into the BattleResult by
                                        // MakeBattleResult, where the first entry is the one the
                                        // capture panel shows.
                                        newDaldedors.Add(newdata);
                                    }

                                    ApplyActionEnd();
                                }
                            );
                        });

                        break;

                    // A successful escape ends the battle as a loss for the left side. Story mode
                    // first sets the health of every creature from GetAll(true) to 0; NPC and
                    // GodMonster show result UI; every other mode ends without result UI through
                    // ForceEndBattle.
                    case MainAction.Escape:
                        BattleMsg.Log(lastAction.battleMsg,
                            () =>
                            {
                                if (lastAction.escResult)
                                {
                                    isEscape = true;
                                    var _mode = Instance.mode;
                                    if (_mode == BattleMode.Story)
                                    {
                                        var deads = BattlePkm.GetAll(true);
                                        for (int i = 0; i < deads.Count; i++)
                                            deads[i].health = 0;

                                        //last daldedor dead
                                        leftWinner = false;
                                        HandleWhinnerOrLoser();
                                    }
                                    else if (_mode == BattleMode.NPC || _mode == BattleMode.GodMonster)
                                    {
                                        leftWinner = false;
                                        HandleWhinnerOrLoser();
                                    }
                                    else
                                    {
                                        leftWinner = false;
                                        ForceEndBattle();
                                    }
                                }
                                else
                                {
                                    ApplyActionEnd();
                                }
                            }
                            );

                        break;

                    // The item is used only if iteResult is true, but the HP icons refresh and the
                    // action ends either way.
                    case MainAction.Item:
                        BattleMsg.Log(true, lastAction.battleMsg,
                            () =>
                            {
                                if (lastAction.iteResult)
                                { lastAction.TryUseItem(); }

                                BattlePkm.UpdateAllPkmIconsUnerHPBar();

                                ApplyActionEnd();
                            }
                        );
                        break;

                    // A field monster on the right may run away instead of acting; otherwise any
                    // abnormal-state animation plays, then the skill is applied.
                    case MainAction.Skill:

                        // If skiResult is false the skill is cancelled after its message;
                        // otherwise usage is ticked, the damage total recorded and
                        // ApplySkillAction continues.
                        Action abnAnimEnd = () =>
                        {
                            if (!string.IsNullOrEmpty(lastAction.battleMsg))
                            { BattleMsg.Log(lastAction.actioner.GetBattleDaldedor().left, lastAction.battleMsg); }

                            if (!lastAction.skiResult)
                            {
                                ApplyActionEnd();
                                return;
                            }

                            lastAction.actioner.GetBattleDaldedor().SkillTimesTick(lastAction.skillId);
                            lastSkillTotalDmgs = lastAction.GetTotalDmgs();
                            ApplySkillAction();
                        };

                        //decide to play anim
                        Action playAnim = () =>
                        {
                            // When abnAnim is not Normal, the actioner's abnormal animation plays
                            // before abnAnimEnd.
                            if (lastAction.abnAnim != AbnormalState.Normal)
                            {
                                PlayAbnormalAnim(lastAction.abnAnim, new List<BattlePkm>() { lastSkillActioner }, abnAnimEnd);
                            }
                            else
                            {
                                abnAnimEnd();
                            }
                        };

                        // Only in FieldMonster mode and only for a right-side actioner with
                        // needEscape set; TryEscape decides between running away and staying.
                        if (mode == BattleMode.FieldMonster && !lastAction.actioner.left)
                        {
                            var pkm = lastAction.actioner.GetBattleDaldedor();
                            if (pkm.needEscape)
                            {
                                if (pkm.TryEscape())
                                {
                                    pkm.controller.PlayRunAway(true, () =>
                                    {
                                        MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k5237"));
                                        LogicHelper.WaitFor(() =>
                                        {
                                            BattleMsg.Log(Localization.Get("k5237"),
                                                () =>
                                                {
                                                    // A successful run-away counts as a left-side win
                                                    // even though nothing was defeated, so
                                                    // MakeBattleResult treats it as a victory.
                                                    leftWinner = true;
                                                    HandleWhinnerOrLoser();
                                                }
                                            );
                                        }, 1.5f);
                                    });
                                }
                                else
                                {
                                    pkm.controller.PlayRunAway(false, () =>
                                    {
                                        MonoSingleton<GetAwardsManager>.Instance.SetMallTips(Localization.Get("k5238"));
                                        LogicHelper.WaitFor(() =>
                                        {
                                            // A failed run-away uses up the creature's action; the
                                            // skill is not used.
                                            BattleMsg.Log(Localization.Get("k5238"), ApplyActionEnd);
                                        }, 1.5f);
                                    });
                                }
                            }
                            else
                            {
                                playAnim();
                            }
                        }
                        else
                        {
                            playAnim();
                        }

                        break;
                    default:
                        break;
                }
            };

            //exec skill type (start before action)
            SetBattlePhase(BattlePhase.BeforeAction, applyActionAct);
        }
        else   //if action list empty
        {
            switch (whenAcListEmpty)
            {
                case WhenAcListEmpty.ToPlayTurnCounterAnim:
                    PlayTurnCounterAnim();
                    break;
                case WhenAcListEmpty.ToTurnEnd:
                    {
                        //[Buff Control]  戰場buff效果回合結算
                        Buff_BattleGroundMgr.Instance.RoundEnd();

                        //exec turn end
                        SetBattlePhase(BattlePhase.TurnEnd, TurnEnd);
                        break;
                    }
                case WhenAcListEmpty.ToNextTurn:
                    NextTurn();
                    break;
            }
        }
    }

    /// <summary>
    /// Chooses among three flows by skill data and result: no effect asset, a loaded effect
    /// animation, or the dodge flow when the buff or hit fails. Each ends in AfterSkillFxAnimEnd.
    /// </summary>
    void ApplySkillAction()
    {
        //find the skilldata use by actioner
        var sk = SkillDataMgr.Instance.GetData(lastAction.skillId);

        // After damage, each target still alive gets its AfterDamage buff update, and HP bars
        // refresh once all creature animations end.
        Action applyDmgEnd = () =>
        {
            for (int i = 0, size = lastAction.dmgTargets.Count; i < size; i++)
            {
                var p = lastAction.dmgTargets[i].GetBattleDaldedor();
                if (!p.deaded) p.UpdateBuffs(BattlePhase.AfterDamage);
            }

            BattlePkm.WaitForAllPkmAnims(() =>
            {
                BattlePkm.UpdateAllPkmIconsUnerHPBar();
                StartCoroutine(AfterSkillFxAnimEnd());
            });
        };

        // Used when a buff skill fails to apply or an attack misses. Buff skills skip the attack
        // animation and the per-target miss text.
        Action whileDodge = () =>
        {
            bool bufDodge = sk.damageType == DamageType.Buff;

            Action logEnd = () =>
            {
                if (!bufDodge)
                {
                    // invalidDmg selects rise-text id 3 instead of 4 for every target that is
                    // still alive.
                    int unHitID = 4;
                    if (lastAction.invalidDmg)
                    { unHitID = 3; }
                    for (int i = 0, size = lastAction.dmgTargets.Count; i < size; i++)
                    {
                        var p = lastAction.dmgTargets[i].GetBattleDaldedor();
                        if (!p.deaded)
                        {
                            var ec = p.controller;
                            if (ec != null)
                            { Panel_Fighting.Instance.PlayRiseText(ec.GetElvesPos(), unHitID); }
                            p.UpdateBuffs(BattlePhase.AfterDodge);
                        }
                    }
                }

                BattlePkm.WaitForAllPkmAnims(() =>
                {
                    BattlePkm.UpdateAllPkmIconsUnerHPBar();
                    StartCoroutine(AfterSkillFxAnimEnd());
                });
            };

            Action log = () =>
            {
                BattleMsg.Log(
                    lastAction.actioner.GetBattleDaldedor().left,
                    lastAction.invalidDmg ? Localization.Get("k5081") : Localization.Get("k5082"),
                    null
                );

                logEnd();
            };

            var lvc = lastAction.actioner.GetBattleDaldedor().controller;
            // The attack animation plays only for a non-buff skill whose actioner has a
            // controller; otherwise the miss message logs at once.
            if (lvc == null || bufDodge) log();
            else
                lvc.PlayAtkAnim(null, () => { log(); });
        };

        // Same branching as the effect path but with no effect animation: a hit goes through
        // TryApplyDamage, and a successful buff goes straight to AfterSkillFxAnimEnd.
        Action noFxAction = () =>
        {
            if (sk.damageType == DamageType.Buff)
            {
                if (!lastAction.bufResult)
                { whileDodge(); }
                else
                    StartCoroutine(AfterSkillFxAnimEnd());
            }
            else
            {
                if (!lastAction.hitResult)
                { whileDodge(); }
                else
                    StartCoroutine(TryApplyDamage(applyDmgEnd));
            }
        };

        if (!sk.HasFx())
        {
            noFxAction();
        }
        else
        {
            //active fx
            Action loadFxEnd = () =>
            {
                // If the effect animation cannot be found after loading, the skill still resolves
                // through noFxAction and a warning names the effect.
                var anim = MonoSingleton<BattleBuffMgr>.Instance.GetSkillFxAnim(sk.fxName);
                if (anim == null)
                {
                    noFxAction();
                    Debug.LogWarning(string.Format("[Error] 没有这个技能特效的预制[{0}]或加载出错或取不到SkillFxAnim组件", sk.fxName));
                    return;
                }

                if (sk.damageType == DamageType.Buff)
                {
                    if (!lastAction.bufResult)
                    { whileDodge(); }
                    else
                        anim.SetOnFinished(() => { StartCoroutine(AfterSkillFxAnimEnd()); }).SetInfo(lastAction.GetSkillFxInfo()).Play();
                }
                else
                {
                    if (!lastAction.hitResult)
                    { whileDodge(); }
                    else
                    {
                        //afn hit du set ,onDamage action
                        Action hitTarget = () =>
                        {
                            //for hit target
                            for (int i = 0, size = lastAction.dmgTargets.Count; i < size; i++)
                            {
                                var lpTarget = lastAction.dmgTargets[i];

                                lpTarget.GetBattleDaldedor().ApplyDamage(lpTarget.skDmgs[anim.curHitTimes], null);
                            }
                        };

                        //active fx
                        if (lastAction.dmgTargets.Count == 1 && lastAction.dmgTargets[0].GetBattleDaldedor() == lastAction.actioner.GetBattleDaldedor())
                        {
                            //攻擊自己，效果異常時不會有攻擊判定
                            StartCoroutine(AttackSelf(applyDmgEnd));
                        }
                        else
                        {
                            anim.SetMaxHitTimes(lastAction.hitTimes).
                                SetOnHitTarget(hitTarget).
                                SetOnFinished(applyDmgEnd).
                                SetInfo(lastAction.GetSkillFxInfo()).
                                Play();
                        }
                    }
                }
            };

            // BattleBuffMgr.Load takes a list of effect names; here it holds just this skill's
            // effect.
            var list = new List<string>() { sk.fxName };

            //load fx then active
            Action loadFx = () =>
            {
                MonoSingleton<BattleBuffMgr>.Instance.Load(list, loadFxEnd);
            };

            string logMsg = String.Format(Localization.Get("k5083"), lastAction.actioner.GetBattleDaldedor().pkmName, sk.GetName());

            //first skill Use Logging -> then loadFx
            BattleMsg.Log(lastAction.actioner.GetBattleDaldedor().left, logMsg, loadFx);
        }
    }

    /// <summary>
    /// Applies each damage entry to the actioner in order, and waits frame by frame until
    /// ApplyDamage reports the hit done before applying the next.
    /// </summary>
    IEnumerator AttackSelf(Action callback)
    {
        var dmgs = lastAction.dmgTargets[0].skDmgs;

        BattleMsg.Log(lastAction.actioner.GetBattleDaldedor().left, string.Format(Localization.Get("k5084"), lastAction.actioner.GetBattleDaldedor().pkmName));

        int i = 0, len = dmgs.Count;
        while (i < len)
        {
            bool playing = true;

            lastAction.actioner.GetBattleDaldedor().ApplyDamage(dmgs[i], (p) =>
            {
                playing = false;
            });

            while (playing)
            {
                yield return 1;
            }

            ++i;
        }

        if (callback != null) callback();
    }

    /// <summary>
    /// Plays the actioner's attack animation toward the first target, then applies one hit at a
    /// time to every target and waits until no target is playing an HP bar animation. With hitTimes
    /// 2 and targets A and B: A and B take skDmgs[0], wait, then A and B take skDmgs[1].
    /// </summary>
    IEnumerator TryApplyDamage(Action callback)
    {
        int targetsNum = lastAction.dmgTargets.Count;
        if (targetsNum > 0)
        {
            {
                bool playing = true;

                lastAction.actioner.GetBattleDaldedor().controller.PlayAtkAnim(lastAction.dmgTargets[0].GetBattleDaldedor().controller,
                    () =>
                    {
                        playing = false;
                    }
                );

                while (playing)
                {
                    yield return 1;
                }
            }

            int dmgTimes = lastAction.hitTimes;

            int i = 0;
            while (i < dmgTimes)
            {
                {
                    for (int j = 0; j < targetsNum; j++)
                    {
                        lastAction.dmgTargets[j].GetBattleDaldedor().ApplyDamage(lastAction.dmgTargets[j].skDmgs[i], null);
                    }
                }

                //等待這次傷害結束
                while (true)
                {
                    var playingHpBar = false;

                    for (int j = 0; j < targetsNum; j++)
                    {
                        if (lastAction.dmgTargets[j].GetBattleDaldedor().playingHPBarAnim)
                        { playingHpBar = true; break; }
                    }

                    if (playingHpBar)
                        yield return 1;
                    else
                        break;
                }

                i++;
            }
        }

        if (callback != null) callback();
    }

    /// <summary>
    /// Records who defeated loser. If the last action was not a skill by a present creature, the
    /// winner is drawn at random from the opposing side's GetAll(!loser.left, false, false) list;
    /// otherwise the skill user is the winner.
    /// </summary>
    public void AddDefeatInfo(BattlePkm loser)
    {
        // UpdateLastTurn is called only on creatures not yet marked battled, for the loser, the
        // opposing side and the skill user alike.
        if (!loser.battled)
        { loser.UpdateLastTurn(turns); }

        var list = BattlePkm.GetAll(!loser.left, false, false);
        for (int i = 0, size = list.Count; i < size; i++)
        {
            var pkm = list[i];
            if (!pkm.battled) pkm.UpdateLastTurn(turns);
        }

        if (lastAction == null || lastAction.actioner.GetBattleDaldedor() == null || lastAction.mainAction != MainAction.Skill)
        {

            int matchPkm = list.Count;   //只考虑有上场的情况（没有上场的单位也考虑，概率太低，暂不做随机处理）
            if (matchPkm == 0)
                return;

            // Random.Range with ints excludes the upper bound, so the index lies in 0 to matchPkm
            // - 1; with 3 opposing creatures it is 0, 1 or 2.
            var w = list[UnityEngine.Random.Range(0, matchPkm)];

            if (w == null)
                return;

            defeatInfos.Add(new DefeatInfo()
            {
                winner = w,
                loser = loser
            }
            );
        }
        else
        {
            if (!lastAction.actioner.GetBattleDaldedor().battled)
            { lastAction.actioner.GetBattleDaldedor().UpdateLastTurn(turns); }

            defeatInfos.Add(new DefeatInfo()
            {
                winner = lastAction.actioner.GetBattleDaldedor(),
                loser = loser
            }
            );
        }
    }

    /// <summary>
    /// Marks hit targets that are dead and not in the bag, and waits for animations. If the battle
    /// is decided it ends the action; otherwise it attaches buffs and abnormal states, waiting for
    /// their animations before ApplyActionEnd.
    /// </summary>
    IEnumerator AfterSkillFxAnimEnd()
    {
        bool cloopWait = true;

        if (lastAction != null && lastAction.dmgTargets != null && lastAction.hitResult)
        {
            var dmgTargets = lastAction.dmgTargets;
            for (int i = 0, size = dmgTargets.Count; i < size; i++)
            {
                var p = dmgTargets[i].GetBattleDaldedor();
                if (p != null && !p.inBag && p.deaded)
                { p.ApplyDead(); }
            }
        }

        //等待這次傷害結束
        BattlePkm.WaitForAllPkmAnims(() =>
        {
            BattlePkm.UpdateAllPkmIconsUnerHPBar();

            cloopWait = false;
        });

        while (cloopWait)
        {
            yield return 1;
        }

        // HasWinnerOrLoser2 is used here, so this check does not write leftWinner;
        // ApplyActionEnd's later check does.
        if (HasWinnerOrLoser2())
        { ApplyActionEnd(); }
        else
        {
            if (lastAction != null && lastAction.TryAttachBuff())
            {
                //等待
                yield return 1;

                cloopWait = true;

                BattlePkm.WaitForAllPkmAnims(() =>
                {
                    BattlePkm.UpdateAllPkmIconsUnerHPBar();

                    cloopWait = false;
                });

                while (cloopWait)
                {
                    yield return 1;
                }
            }

            if (lastAction != null && lastAction.TrySetAbnState())
            {
                //等待
                yield return 1;

                // Indexed by the integer value of the creature's abnormal state, with an empty
                // first entry; it has eight entries, so a state value above 7 would be out of
                // range.
                var abStr = new string[] { "", Localization.Get("k5052"), Localization.Get("k5053"), Localization.Get("k5054"), Localization.Get("k5055"), Localization.Get("k5056"), Localization.Get("k5057"), Localization.Get("k5058") };
                for (int i = 0, size = lastAction.abnTargets.Count; i < size; i++)
                {
                    var apkm = lastAction.abnTargets[i].GetBattleDaldedor();
                    if (apkm.abnormal != AbnormalState.Normal)
                    { BattleMsg.Log(apkm.left, String.Format(Localization.Get("k5085"), apkm.pkmName, abStr[(int)apkm.abnormal])); }
                }

                BattlePkm.WaitForAllPkmAnims(() =>
                {
                    BattlePkm.UpdateAllPkmIconsUnerHPBar();

                    ApplyActionEnd();
                });
            }
            else
            {
                ApplyActionEnd();
            }
        }
    }

    /// <summary>
    /// Removes and returns the front action; returns false with ba null when the queue is empty.
    /// </summary>
    bool DequeueAction(out BattleAction ba)
    {
        ba = null;
        if (actionList.Count > 0)
        {
            ba = actionList[0];
            actionList.RemoveAt(0);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Stores the phase and updates buffs for the creatures that phase concerns. It then waits for
    /// creature animations, refreshes HP icons and waits for deaths before calling callback. Phases
    /// not listed call callback at once, and a null callback is skipped.
    /// </summary>
    void SetBattlePhase(BattlePhase newPhase, Action callback)
    {
        battlePhase = newPhase;

        Action safeCb = () =>
        {
            if (callback != null)
                callback();
        };

        Action findAndUpdateHp = () =>
        {
            //wait pkm buff anim, find hit target, apply buff
            BattlePkm.WaitForAllPkmAnims(() =>
            {
                BattlePkm.UpdateAllPkmIconsUnerHPBar();

                BattlePkm.WaitForAllPkmDead(safeCb);
            });
        };

        switch (battlePhase)
        {
            case BattlePhase.AfterAction:
            case BattlePhase.BeforeAction:

                // Before and after an action, only the skill user's buffs update, and only while
                // neither side has lost; other actions still wait for animations.
                if (lastSkillActioner != null && !HasWinnerOrLoser2())
                {
                    lastSkillActioner.UpdateBuffs(battlePhase);
                }

                findAndUpdateHp();
                break;

            case BattlePhase.TurnBegin:
            case BattlePhase.TurnEnd:
                //所有單位
                var allPkms = UnityEngine.GameObject.FindObjectsOfType<BattlePkm>();
                if (!HasWinnerOrLoser2())
                {
                    for (int i = 0, size = allPkms.Length; i < size; i++)
                    {
                        var pkm = allPkms[i];
                        if (!pkm.deaded && !pkm.inBag)
                            pkm.UpdateBuffs(battlePhase);
                    }
                }

                findAndUpdateHp();
                break;
            default:
                safeCb();
                break;
        }
    }

    /// <summary>
    /// For the six listed hashIds, a challenge flag already set means callback runs without
    /// capture. Otherwise CatchCeleMonster runs; for 10070 that also needs
    /// successChallangeWaterCelestialMonsterCount to equal exactly 3.
    /// </summary>
    void GetCelestial(BattlePkm target, Action callback)
    {
        if (target.hashId == 10070)
        {
            if (DataManager.I.currData.isChallangeWaterCelestialMonster)
            { callback(); return; }

            if (DataManager.I.currData.successChallangeWaterCelestialMonsterCount == 3)
            {
                CatchCeleMonster(target, callback);
            }
            else
            { callback(); }
        }
        else if (target.hashId == 10071)
        {
            if (DataManager.I.currData.isChallangeWindCelestialMonster)
            { callback(); return; }
            CatchCeleMonster(target, callback);
        }
        else if (target.hashId == 10072)
        {
            if (DataManager.I.currData.isChallangeFireCelestialMonster)
            { callback(); return; }
            CatchCeleMonster(target, callback);
        }
        else if (target.hashId == 10073)
        {
            if (DataManager.I.currData.isChallangeWoodCelestialMonster)
            { callback(); return; }
            CatchCeleMonster(target, callback);
        }
        else if (target.hashId == 10089)
        {
            if (DataManager.I.currData.isChallangeMachineCelestialMonster)
            { callback(); return; }
            CatchCeleMonster(target, callback);
        }
        else if (target.hashId == 10108)
        {
            if (DataManager.I.currData.isChallangeThunderCelestialMonster)
            { callback(); return; }
            CatchCeleMonster(target, callback);
        }
    }

    /// <summary>
    /// Builds a creature from the database record through RandomDaldedor(1), adds it to the save,
    /// then opens the captured-tip panel, which is handed callback to continue.
    /// </summary>
    void CatchCeleMonster(BattlePkm target, Action callback)
    {
        var pkInDB = DaldedorMgr.Instance.GetDaldedorDataInDB(target.hashId);
        var pkdata = pkInDB.RandomDaldedor(1);
        DataManager.I.currData.CaptureDaldedor(pkdata);
        GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetCeleMonsterData, (go) =>
        {
            go.GetComponent<UICapturedTip>().Open(CapturedTitle.GetCeleMonster, pkdata, callback, true);
        });
    }

    /// <summary>
    /// The result is built first, so experience, awards and saved health are already written before
    /// any panel shows. Then the message box hides, a win or loss sound plays, and one UI chain
    /// runs that ends in allUIEnd and EndBattle.
    /// </summary>
    void HandleWhinnerOrLoser()
    {
        BattleResult result = MakeBattleResult();

        Panel_Fighting panel_Fighting = Panel_Fighting.Instance;
        if (panel_Fighting == null)
        {
            Debug.LogWarning("[Error] 戰鬥UI被意外刪除");
            return;
        }

        panel_Fighting.ShowMsgBoxPanel(false);

        // On a left win in GodMonster mode, the first creature from GetAll(false) goes through
        // GetCelestial before EndBattle; every other case ends straight away.
        Action allUIEnd = () =>
        {
            var losers = BattlePkm.GetAll(false);
            
            if (leftWinner)
            {
                //有胜利者时考虑捕捉成功的判定
                var c = losers[0];
                if (c != null)
                {
                    if (mode == BattleMode.GodMonster)
                    {
                        GetCelestial(c, () => { EndBattle(result); });
                    }
                    else
                    {
                        EndBattle(result);
                    }
                }
                else
                {
                    EndBattle(result);
                }
            }
            else
            {
                EndBattle(result);
            }
        };

        if (result.leftWinner)
        {
            ResourceMgr<AudioClip, AudioManager>.Instance.BattleOtherSoundPlay(BattleSound.BattleSucess);
            // A captured creature replaces the win and level-up panels; only the first one in
            // newDaldedors is shown.
            if(result.IsCaptureDaldedor())
            {
                // With IsCaptureTooMore true, the capture panel is skipped and the battle ends at
                // once.
                if(result.IsCaptureTooMore())
                {
                    Debug.LogWarning("[Error] 哈哈哈哈哈");
                    allUIEnd();
                    return;
                }
            
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetCeleMonsterData, (go1) =>
                {
                    go1.GetComponent<UICapturedTip>().Open(CapturedTitle.CapANewPkm, result.newDaldedors[0], allUIEnd, true);
                }); 
            }
            else
            {     
                // Runs once the win panel finishes: level-up panels one by one through LevelUp,
                // then new-skill panels, then allUIEnd.
                panel_Fighting.finishShowResult = () =>
                {
                   if(result.uiInfos3.Count > 0)
                   {
                       int index = 0;
                       if(index < result.uiInfos3.Count)
                       { 
                           LevelUp(index, result, allUIEnd);
                       }
                   }
                   else
                   {
                        if(result.IsGetNewSkill())
                        {
                            GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetSkill, (ui) =>
                            {
                                var getNewSkillUI = ui.GetComponent<Panel_GetNewSkill>();
                                getNewSkillUI.Show(result.uiInfos2, () =>
                                {
                                    GameUIControl.Instance.DeletePanel(getNewSkillUI.gameObject);
                                    allUIEnd();
                                });
                            });
                        }
                        else
                        {          
                            allUIEnd();
                        }
                   }
                };
            
                 // BigChaosFight shows its own result panel and hands it allUIEnd directly instead
                 // of showing the normal win panel.
                 if(mode == BattleMode.BigChaosFight)
                 {
                    GameUIControl.Instance.LoadUINP(GameUIType.Panel_DaldedorChoasBattleResult, (go) =>
                    {
                       go.GetComponent<Panel_DaldedorChoasBattleResult>().ShowWinOrLostResult(true, allUIEnd);
                    });
                 }
                 else
                 {
                      panel_Fighting.ShowWinPanel(result.uiInfos); 
                 }
                
            }
        }
        else
        {
            ResourceMgr<AudioClip, AudioManager>.Instance.BattleOtherSoundPlay(BattleSound.BattleFailure);

            // The lose panel ends through finishShowResult, so allUIEnd runs after it closes;
            // BigChaosFight again uses its own panel.
            panel_Fighting.finishShowResult = allUIEnd;

            if (mode == BattleMode.BigChaosFight)
            {
                GameUIControl.Instance.LoadUINP(GameUIType.Panel_DaldedorChoasBattleResult, (go) =>
                {
                    go.GetComponent<Panel_DaldedorChoasBattleResult>().ShowWinOrLostResult(false, allUIEnd);
                });
            }
            else
            {
                panel_Fighting.ShowLosePanel(allowUseResetAll);
            }
        }
    }

    /// <summary>
    /// Shows uiInfos3[index] and, on close, recurses with the next index. With two entries it shows
    /// 0, then 1, then the new-skill panel if any skill was learned, then allUIEnd.
    /// </summary>
    void LevelUp(int index, BattleResult result, Action allUIEnd)
    {
        GameUIControl.Instance.LoadUINP(GameUIType.Panel_LevelUp, (go1) =>
        {
            var levelUp = go1.GetComponent<Panel_LevelUp>();
            var oldPkm = result.uiInfos3[index].oldPkm;
            int o2 = result.uiInfos3[index].oldPkm.level;
            var newPkm = result.uiInfos3[index].newPkm;
            int exp = result.uiInfos3[index].expUped;
            levelUp.ShowPanel(oldPkm, newPkm, o2, exp, () =>
            {
                index++;
                if(index >= result.uiInfos3.Count)
                {
                    if(result.IsGetNewSkill())
                    {
                        GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetSkill, (ui) =>
                        {
                            var getNewSkillUI = ui.GetComponent<Panel_GetNewSkill>();
                            getNewSkillUI.Show(result.uiInfos2, () =>
                            {
                                GameUIControl.Instance.DeletePanel(getNewSkillUI.gameObject);
                                allUIEnd();
                            });
                        });
                    }
                    else
                    {
                        allUIEnd();
                    }
                }
                else
                {
                    LevelUp(index, result, allUIEnd);
                }
            });
        }
        );
    }

    //battle Game Logic Method
    void ApplyActionEnd()
    {
        // The AfterAction phase runs first; HasWinnerOrLoser then decides between the next action
        // and the battle result, writing leftWinner on the way.
        Action applyBuffAndPhaseEnd = () =>
        {
            if (!HasWinnerOrLoser())
            {
                ProccessNextAction();
            }
            else
            {
                HandleWhinnerOrLoser();
            }
        };

        SetBattlePhase(BattlePhase.AfterAction, applyBuffAndPhaseEnd);
    }

    /// <summary>
    /// True when every player on one side reports IsLoser; a side with no players counts as lost
    /// because allLose returns true on an empty list. Writes no state.
    /// </summary>
    bool HasWinnerOrLoser2()
    {
        //left all dead || right all dead
        List<BattlePlayer> left = new List<BattlePlayer>();
        List<BattlePlayer> right = new List<BattlePlayer>();
        for (int i = 0, size = playerList.Count; i < size; i++)
        {
            var player = playerList[i];
            if (player.left) left.Add(player);
            else right.Add(player);
        }

        Func<List<BattlePlayer>, bool> allLose = (list) =>
        {
            for (int i = 0, size = list.Count; i < size; i++)
            {
                if (!list[i].IsLoser())
                { return false; }
            }

            return true;
        };

        return (allLose(left) || allLose(right));
    }

    //battle Game Logic Method
    bool HasWinnerOrLoser()
    {
        //left all dead || right all dead
        List<BattlePlayer> left = new List<BattlePlayer>();
        List<BattlePlayer> right = new List<BattlePlayer>();
        for (int i = 0, size = playerList.Count; i < size; i++)
        {
            var player = playerList[i];
            if (player.left) left.Add(player);
            else right.Add(player);
        }

        Func<List<BattlePlayer>, bool> allLose = (list) =>
        {
            for (int i = 0, size = list.Count; i < size; i++)
            {
                if (!list[i].IsLoser())
                { return false; }
            }

            return true;
        };

        bool leftLose = allLose(left);
        bool rightLose = allLose(right);

        if (leftLose)
        {
            leftWinner = false;
            return true;
        }
        else
        {
            leftWinner = true;

            if (rightLose)
            { return true; }

            return false;
        }
    }

    /// <summary>
    /// Builds the BattleResult and applies its rewards to the saved data. In BigChaosFight mode it
    /// returns only leftWinner, without new captures or CaculateExpInfos.
    /// </summary>
    BattleResult MakeBattleResult()
    {
        BattleResult result = new BattleResult();

        //Is Left Winner
        result.leftWinner = leftWinner;

        if (mode == BattleMode.BigChaosFight)
        {
            return result;
        }
        else
        {
            // Team index i is matched to save slot i through GetDaldedor(i), so the battle team
            // order must match the party order.
            var team = BattlePkm.GetSelfs();

            var gameData = DataManager.I.currData;

            // In GodMonster mode the creatures' battle health is not copied back into the save.
            bool upHpNow = mode != BattleMode.GodMonster;

            for (int i = 0, size = team.Count; i < size; i++)
            {
                var battlePkm = team[i];

                UIInfo uiInfo = new UIInfo();
                uiInfo.pkmId = battlePkm.hashId;
                uiInfo.daldedorName = battlePkm.pkmName;
                uiInfo.iconName = battlePkm.icon;
                var originPk = gameData.GetDaldedor(i);

                LvUpInfo lvUpInfo = new LvUpInfo();
                // oldPkm is a snapshot taken before any reward; expUped briefly holds the old
                // experience and is replaced with the real gain further down.
                lvUpInfo.oldPkm = originPk.Clone();
                lvUpInfo.expUped = originPk.experience;
                result.uiInfos3.Add(lvUpInfo);

                // On a win, abilitiesUp holds a copy of the old struggling values, turned into the
                // gain by the subtraction below.
                uiInfo.abilitiesUp = result.leftWinner ? originPk.struggling.Clone() : new DaldedorAbility();

                uiInfo.oldLevel = originPk.level;
                uiInfo.oldHealth = originPk.health;
                uiInfo.oldExp = originPk.experience;

                uiInfo.expMaxOld = originPk.GetExpNeed();

                var itemEquiped = battlePkm.GetItemEquiped();
                if (itemEquiped != null)
                {
                    if (itemEquiped is StruggleMachine) uiInfo.doubleAbilitiesUp = true;
                    else if (itemEquiped is ExpMachine) uiInfo.doubleExpUp = true;

                }

                result.uiInfos.Add(uiInfo);

                {
                    if (upHpNow) originPk.health = battlePkm.health;
                }
            }

            //Is GoldMachine Use In ?
            bool isUseGoldMachine = false;
            for (int i = 0, size = team.Count; i < size; i++)
            {
                var item_i = team[i].GetItemEquiped();
                if (item_i != null && item_i is GoldMachine)
                {
                    isUseGoldMachine = true;
                    break;
                }
            }

            if (result.leftWinner)
            {
                #region NPC AwardIDs
                //獎勵會記錄到MissionManager
                if (!isEscape)
                {
                    for (int i = 0; i < playerList.Count; i++)
                    {
                        var player = playerList[i];
                        if (player.left == false)
                        {
                            if (player.mode == BattlePlayer.Mode.NPC)
                            {
                                result.npcKeys.Add(player.npcKey);
                                MonoSingleton<AchievementTool>.Instance.GetNPC();
                                for (int c = 0, d = player.awardIds.Count; c < d; c++)
                                {
                                    if (c < player.awardAmounts.Count)
                                    {
                                        var id = player.awardIds[c];
                                        var amount = player.awardAmounts[c];

                                        result.awardIds.Add(id);
                                        result.awardAmounts.Add(amount);

                                        // With a GoldMachine equipped on any team member, award id
                                        // 4001 is added a second time with the same amount.
                                        if (isUseGoldMachine && id == 4001)
                                        {
                                            result.awardIds.Add(id);
                                            result.awardAmounts.Add(amount);
                                        }
                                    }
                                }

                            }
                        }
                    }

                    // Called once after all NPCs, with the accumulated lists.
                    if (result.npcKeys.Count > 0)
                    {
                        MonoSingleton<MissionManager>.Instance.ApplyAwards(
                            result.awardIds, result.awardAmounts
                        );
                    }
                }
                #endregion

                // learnerList and raiserList are filled in step from defeatInfos, so entry i of
                // each is one winner/loser pair.
                List<BattlePkm> learnerList = new List<BattlePkm>();
                List<BattlePkm> raiserList = new List<BattlePkm>();

                List<BattlePkm> colectList3 = new List<BattlePkm>();
                List<BattlePkm> colectList4 = new List<BattlePkm>();

                var allPkm = BattlePkm.GetSelfs();
                for (int i = 0, size = allPkm.Count; i < size; i++)
                {
                    var pkm_i = allPkm[i];
                    // Creatures at MaxLevel get no experience; the rest are split into battled
                    // ones, which share experience, and unbattled ones, which gain only through a
                    // LearnMachine.
                    if (pkm_i.level >= DaldedorData.MaxLevel) continue;

                    if (pkm_i.battled)
                        colectList3.Add(pkm_i);
                    else
                        colectList4.Add(pkm_i);
                }

                int allExp = 0;

                // Experience to share is the sum of exp over every creature from GetAll(false).
                var all = BattlePkm.GetAll(false);
                for (int i = 0, size = all.Count; i < size; i++)
                {
                    allExp += all[i].exp;
                }

                //收集戰鬥勝利任務
                var tempMissions = new List<BattleMission>();
                tempMissions.AddRange(UnityEngine.Object.FindObjectsOfType<BattleMission>());

                for (int i = 0, size = defeatInfos.Count; i < size; i++)
                {
                    var tempInfo = defeatInfos[i];

                    if (!tempInfo.winner.left) continue;

                    // Missions whose state is not 2 are removed from the working list; the rest
                    // get a MonsterID parameter when the defeated creature's hashId matches,
                    // unless the battle was escaped.
                    for (int k = tempMissions.Count - 1; k >= 0; k--)
                    {
                        var tempMission = tempMissions[k];
                        if (tempMission.state != 2)
                            tempMissions.RemoveAt(k);
                        else
                        {
                            if (!isEscape)
                            {
                                if (tempMission.monsterId == tempInfo.loser.hashId)
                                {
                                    MonoSingleton<MissionManager>.Instance.SendParam(new MonsterID() { hashId = tempMission.hashId, monsterId = tempInfo.loser.hashId });
                                }
                            }
                        }
                    }

                    learnerList.Add(tempInfo.winner);
                    raiserList.Add(tempInfo.loser);
                }
                tempMissions.Clear();
                tempMissions = null;

                var lifeCount = colectList3.Count;
                if (lifeCount <= 0)
                {
                    lifeCount = 1;
                }
                // Integer division by lifeCount happens before the float division. Example: allExp
                // 100 and 3 battled creatures give 100 / 3 = 33, then 33 / 7f ≈ 4.71, rounded to
                // 5. lifeCount is at least 1, so there is no division by zero.
                allExp = Mathf.RoundToInt(allExp / lifeCount / 7f);

                if (!isEscape)
                {
                    for (int i = 0, size = colectList3.Count; i < size; i++)
                    {
                        var ii = colectList3[i];

                        int exp = allExp;
                        var item = ii.GetItemEquiped();
                        if (item != null && item is ExpMachine expMachine)
                        {
                            // ExpMachine scales the share; expScale 2 turns 5 into 10.
                            exp = Mathf.RoundToInt(exp * expMachine.expScale);
                        }

                        var pk2 = gameData.GetDaldedor(ii.inBagIndex);
                        if (pk2 != null)
                            pk2.ApplyExpUp(exp);
                    }

                    for (int i = 0, size = colectList4.Count; i < size; i++)
                    {
                        var ii = colectList4[i];

                        var item = ii.GetItemEquiped();
                        if (item != null && item is LearnMachine learnMachine)
                        {
                            var pk2 = gameData.GetDaldedor(ii.inBagIndex);
                            if (pk2 != null)
                            {
                                // An unbattled creature with a LearnMachine gains the share times
                                // expRateGet; 5 times 0.5 gives 2.5, rounded to 2 because
                                // Mathf.RoundToInt rounds halves to even.
                                int getExp = Mathf.RoundToInt(allExp * learnMachine.expRateGet);
                                pk2.ApplyExpUp(getExp);
                            }
                        }
                    }
                }

                // newPkm snapshots each creature after the experience above has been applied.
                for (int i = 0, size = team.Count; i < size; i++)
                {
                    var pk = gameData.GetDaldedor(i);
                    var upInfo = result.uiInfos3[i];
                    upInfo.newPkm = pk.Clone();
                }

                // Entries with the same hashId and no level increase are dropped. Others get
                // expUped = GetExp(expRare, oldLevel, newLevel) - old experience + new experience;
                // with GetExp 100, old 30 and new 10 that is 80.
                for (int i = result.uiInfos3.Count - 1; i >= 0; i--)
                {
                    var uiinfo_3 = result.uiInfos3[i];
                    if (uiinfo_3.oldPkm.hashId == uiinfo_3.newPkm.hashId &&
                        uiinfo_3.oldPkm.level >= uiinfo_3.newPkm.level
                        )
                    {
                        result.uiInfos3.RemoveAt(i);
                    }
                    else
                    {
                        //[down] exp (maxExp difference)
                        uiinfo_3.expUped = DaldedorMgr.Instance.GetExp(uiinfo_3.oldPkm.GetDatabase().expRare, uiinfo_3.oldPkm.level, uiinfo_3.newPkm.level)
                            - uiinfo_3.expUped + uiinfo_3.newPkm.experience;
                    }
                }

                //protect, make clone
                var rightAll = new List<BattlePkm>();
                for (int i = 0, size = learnerList.Count; i < size; i++)
                {
                    var ii = learnerList[i];

                    float struggleScale = 1;
                    var item = ii.GetItemEquiped();
                    if (item != null)
                    {
                        if (item is StruggleMachine machineStruggle)
                        {
                            struggleScale = machineStruggle.struggleScale;
                        }
                    }

                    var p = gameData.GetDaldedor(ii.inBagIndex);
                    var p2 = raiserList[i];
                    if (p != null && !p2.left && !rightAll.Contains(p2))
                    {
                        rightAll.Add(p2);

                        if (!isEscape)
                        {
                            p.struggling.AddStruggling(p2.strugglingAbilityGetWhenDead.Scale(struggleScale));
                        }
                    }
                }
                rightAll.Clear();

                // Every creature in the save gets a chance to learn new skills; only non-empty
                // results reach the new-skill panel.
                var cPkms = gameData.GetDaldedors();
                for (int i = 0, size = cPkms.Count; i < size; i++)
                {
                    var cPkm = cPkms[i];
                    var newList = cPkm.TryLearnNewSkill();
                    if (newList.Count > 0)
                    {
                        result.uiInfos2.Add(new GetNewSkillUIInfo()
                        {
                            target = cPkm,
                            skillLearned = newList
                        });
                    }
                }
            }
            for (int i = 0, size = team.Count; i < size; i++)
            {
                var copy_battlePkm = team[i];
                var uiinfo = result.uiInfos[i];

                var pk = gameData.GetDaldedor(i);

                if (result.leftWinner)
                {
                    // ismaxstruggling is set when the creature has some struggling points and
                    // CanAllowStrugglingPoints returns 0.
                    var nowStru = pk.struggling.Clone();
                    //檢查是否到上限
                    if (nowStru.Total() > 0 && nowStru.CanAllowStrugglingPoints() == 0)
                    {
                        uiinfo.ismaxstruggling = true;
                    }
                    else
                    {
                        uiinfo.ismaxstruggling = false;
                    }

                    // Turns the stored old values into gains: attack 10 before and 13 now gives 3.
                    uiinfo.abilitiesUp.health = nowStru.health - uiinfo.abilitiesUp.health;
                    uiinfo.abilitiesUp.attack = nowStru.attack - uiinfo.abilitiesUp.attack;
                    uiinfo.abilitiesUp.defence = nowStru.defence - uiinfo.abilitiesUp.defence;
                    uiinfo.abilitiesUp.specificAttack = nowStru.specificAttack - uiinfo.abilitiesUp.specificAttack;
                    uiinfo.abilitiesUp.specificDefence = nowStru.specificDefence - uiinfo.abilitiesUp.specificDefence;
                    uiinfo.abilitiesUp.speed = nowStru.speed - uiinfo.abilitiesUp.speed;
                }

                uiinfo.newLevel = pk.level;
                uiinfo.newHealth = pk.health;

                uiinfo.curExp = pk.GetExp();
                uiinfo.expMax = pk.GetExpNeed();

                // Abnormal state and sleep counter carry over from battle into the save whether
                // the battle was won or lost.
                pk.abnormal = copy_battlePkm.abnormal;
                pk.sleepCounter = copy_battlePkm.sleepCounter;

                // Skill PP is copied back only when the creature did not level up.
                if (!uiinfo.LevelUped())
                {
                    pk.SetSkillEquipedPP(copy_battlePkm.skillEquiped);
                }
            }

            if (result.leftWinner)
            {
                //沒有實質意義的result數據直接移除
                for (int i = result.uiInfos.Count - 1; i >= 0; i--)
                {
                    var pkmUi = result.uiInfos[i];

                    var abl = DaldedorAbility.IsEmptyOrNull(pkmUi.abilitiesUp);
                    if (pkmUi.doubleAbilitiesUp && abl)
                        pkmUi.doubleAbilitiesUp = false;

                    var exp = !pkmUi.ExpUped();
                    if (pkmUi.doubleExpUp && exp)
                        pkmUi.doubleExpUp = false;

                    if (abl && exp)
                        result.uiInfos.RemoveAt(i);
                }
            }
        }

        result.newDaldedors.AddRange(newDaldedors);

        result.CaculateExpInfos();

        return result;
    }

    List<DaldedorData> newDaldedors = new List<DaldedorData>();

    /// <summary>
    /// Builds the result, which still applies rewards to the save, but skips every result panel.
    /// </summary>
    public void ForceEndBattle()
    {
        EndBattle(MakeBattleResult());
    }

    /// <summary>
    /// Leaves the fight scene first. With a callback, it is called before the cleanup, then mode
    /// resets. Without one, the cleanup runs first, and if the party has no health left the player
    /// is sent to the born point before mode resets.
    /// </summary>
    void EndBattle(BattleResult result)
    {
        FightManager.Instance.ExitFighting(() =>
        {
            //hide ui then execute callback because of caller was destroy
            Action afterEnd = () =>
            {
                // Clears the action queue, players, defeat records, captures and the last action
                // so that the next StartBattle begins empty.
                actionList.Clear();
                playerList.Clear();
                defeatInfos.Clear();

                leftWinner = false;

                lastSkillActioner = null;
                lastAction = null;
                newDaldedors.Clear();

                // BattlePhase.None falls into the default case, which only records the phase since
                // callback is null.
                SetBattlePhase(BattlePhase.None, null);

                //destroy all player obj
                var players = transform.GetComponentsInChildren<BattlePlayer>();
                // Destroys in reverse over the array from GetComponentsInChildren, which holds
                // every player parented by AddPlayer.
                for (int i = players.Length - 1; i >= 0; i--)
                {
                    Destroy(players[i].gameObject);
                }

                allowUseResetAll = true;

                MonoSingleton<BattleBuffMgr>.Instance.UnLoadPrefabs();
            };

            if (onBattleEnd != null)
            {
                onBattleEnd(result);
                onBattleEnd = null;
                {
                    afterEnd();
                }
                mode = BattleMode.NotBattling;
            }
            else
            {
                afterEnd();
                if (!CanStartBattle())
                    MapManager.Instance.ForceToBornPoint(() =>
                    {
                        mode = BattleMode.NotBattling;
                    });
                else
                    mode = BattleMode.NotBattling;
            }
        });
    }

    /// <summary>
    /// Increments the turn, then shows the turn counter; turn-begin handling follows in
    /// PlayTurnCounterAnimEnd.
    /// </summary>
    void PlayTurnCounterAnim()
    {
        turns++;

        StartCoroutine(WaitForTurnCountEnd());
    }

    /// <summary>
    /// Stops if the fight panel is gone. Otherwise it logs the turn number, waits 0.25 s, logs one
    /// line with a 0.2 s pause for each right-side current creature that needs PP recovery, then
    /// starts the turn.
    /// </summary>
    IEnumerator WaitForTurnCountEnd()
    {
        Panel_Fighting panel_Fighting = Panel_Fighting.Instance; {

            if (panel_Fighting == null)
            {
                Debug.LogWarning("[Error] 戰鬥UI被意外刪除");
                yield break;
            }
        }

        panel_Fighting.ShowMsgBoxPanel(true);

        BattleMsg.Log(String.Format(Localization.Get("k5086"), (turns)));

        //wait Msg
        yield return new WaitForSeconds(0.25f);

        for (int i = 0, size = playerList.Count; i < size; i++)
        {
            var pyr = playerList[i];
            if (!pyr.left)
            {
                List<BattlePkm> list = pyr.GetCurrent();
                for (int j = 0, n = list.Count; j < n; j++)
                {
                    var cplb = list[j];
                    if (cplb.needRecoverPP)
                    {
                        BattleMsg.Log(false, String.Format(Localization.Get("k5087"), cplb.pkmName));
                        yield return new WaitForSeconds(0.2f);
                    }
                }
            }
        }

        PlayTurnCounterAnimEnd();
    }

    /// <summary>
    /// The TurnBegin phase runs first; if the battle is still undecided, every player is asked for
    /// this turn's action.
    /// </summary>
    void PlayTurnCounterAnimEnd()
    {
        Action whenEnd = () =>
        {
            //檢查勝負再決定行動
            if (!HasWinnerOrLoser())
            {
                // playerCounter is set before any request, so players that answer synchronously
                // still count down from the full total.
                playerCounter = playerList.Count;
                actionList.Clear();

                for (int i = 0, size = playerList.Count; i < size; i++)
                {
                    // Each player must call ReceiveAction exactly once, through StartAction or
                    // SkipAction, or playerCounter never reaches zero and the turn stalls.
                    if (playerList[i].ResetActioner())
                    {
                        playerList[i].StartAction(ReceiveAction);
                    }
                    else
                    {
                        playerList[i].SkipAction(ReceiveAction); //如果playerCounter沒有设置正确的话，极有可能是在这里的问题，未检查出进入的通道对应的玩家对象
                    }
                }
            }
            else
            {
                HandleWhinnerOrLoser();
            }
        };

        //TurnBegin buffed anim end then exec actions
        SetBattlePhase(BattlePhase.TurnBegin, whenEnd);
    }

    //when got a battle action (error outOfIndex)
    void ReceiveAction(BattleAction ba)
    {
        // Once every player has answered, the actions are sorted with SortBattleAction and
        // processed; an empty queue afterwards leads to TurnEnd.
        playerCounter--;
        actionList.Add(ba);

        //sort actionlist's item
        if (playerCounter == 0)
        {
            //asc sort
            actionList.Sort(new SortBattleAction());
            whenAcListEmpty = WhenAcListEmpty.ToTurnEnd;

            ProccessNextAction();
        }
    }

    //回合結束
    void TurnEnd()
    {
        // Order at turn end: poison animations, then burn animations, then entry actions for
        // players that need them, otherwise NextTurn.
        Action checkEnter = () =>
        {
            if (!CheckEnterAction())
            {
                NextTurn();
            }
        };

        Action poisoningEnd = () =>
        {
            if (SelectAbnormalDaldedors(AbnormalState.Burn, out List<BattlePkm> burning))
            {
                PlayAbnormalAnim(AbnormalState.Burn, burning, checkEnter);
            }
            else
            {
                checkEnter();
            }
        };

        if (SelectAbnormalDaldedors(AbnormalState.Poisoning, out List<BattlePkm> poisoned))
        {
            PlayAbnormalAnim(AbnormalState.Poisoning, poisoned, poisoningEnd);
        }
        else
        {
            poisoningEnd();
        }
    }

    /// <summary>
    /// Collects the current creatures of every player in the given abnormal state; the result says
    /// whether any were found.
    /// </summary>
    bool SelectAbnormalDaldedors(AbnormalState abState, out List<BattlePkm> selected)
    {
        selected = new List<BattlePkm>();

        for (int i = 0, size = playerList.Count; i < size; i++)
        {
            var current = playerList[i].GetCurrent();
            for (int j = 0, n = current.Count; j < n; j++)
            {
                var pkm = current[j];
                if (pkm.abnormal == abState)
                {
                    selected.Add(pkm);
                }
            }
        }
        return selected.Count > 0;
    }

    /// <summary>
    /// Takes entries off the front of the caller's list and plays them one after another. With two
    /// creatures: first, second, then callback. The list ends up empty.
    /// </summary>
    void PlayAbnormalAnim(AbnormalState abnormalState, List<BattlePkm> abnormalList, Action callback)
    {
        Action safeCallback = () =>
        {
            PlayAbnormalAnim(abnormalState, abnormalList, callback);
        };

        if (abnormalList.Count > 0)
        {
            var head = abnormalList[0];
            abnormalList.RemoveAt(0);
            head.ApplyAbnormal(abnormalState, safeCallback);
        }
        else if (callback != null) callback();
    }

    /// <summary>
    /// Players needing an entry action are gathered before any ForceEnterAction call, so
    /// playerCounter already holds the full count when callbacks arrive. Returns whether any were
    /// asked.
    /// </summary>
    bool CheckEnterAction()
    {
        //copy list to lock list update
        var list = new List<BattlePlayer>();
        for (int i = 0, size = playerList.Count; i < size; i++)
        {
            var player = playerList[i];
            if (player.NeedEnterAction())
            {
                list.Add(player);
            }
        }

        playerCounter = list.Count;
        bool result = list.Count > 0;

        for (int i = 0, size = list.Count; i < size; i++)
        {
            list[i].ForceEnterAction(ReceiveEnterAction);
        }

        return result;
    }

    void ReceiveEnterAction(BattleAction ba)
    {
        // When the last entry action arrives, the queue runs with ToNextTurn, so NextTurn follows
        // once it empties.
        playerCounter--;
        actionList.Add(ba);

        if (playerCounter == 0)
        {
            whenAcListEmpty = WhenAcListEmpty.ToNextTurn;
            ProccessNextAction();
        }
    }

    void NextTurn()
    {
        // Decides through HasWinnerOrLoser, which writes leftWinner, before the result UI.
        if (HasWinnerOrLoser())
        {
            HandleWhinnerOrLoser();
        }
        else
        {
            whenAcListEmpty = WhenAcListEmpty.ToPlayTurnCounterAnim;
            // Any actions still queued run first; an empty queue then starts the next turn
            // counter.
            ProccessNextAction();
        }
    }
    #endregion
}
