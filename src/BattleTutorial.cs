/*
 * Runs one of two scripted tutorial battles, a normal fight or a capture, using the regular battle
 * scene, panels and BattlePkm objects. Play starts the music, hides the information panel roots,
 * and passes PlayNormal or PlayCapture a wrapped callback that reopens those roots and destroys
 * this object. Each mode builds its flow as a chain of nested callbacks: scene load, panel load,
 * VS animation, turn counter, entry animations, and then skill clicks that pass preset damage
 * values. The locals tUI and bUI are captured by every later callback and are only assigned once
 * the tutorial panel has loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleTutorial : MonoBehaviour {
    /// <summary>
    /// Delay handed to LogicHelper.WaitFor by WaitIt and TurnCounter between the scripted steps.
    /// </summary>
    public const float interval = 0.2f;

    public enum Mode {
        Normal,
        Capture
    }

    private static BattleTutorial _instance = null;
    /// <summary>
    /// On first use this creates a GameObject carrying this component and fills its battle data
    /// through Init. OnDestroy clears _instance, so the first access after a finished tutorial
    /// builds a fresh object.
    /// </summary>
    public static BattleTutorial Instance {
        get {
            if (_instance == null) {
                _instance = new GameObject("BattleTutorial").AddComponent<BattleTutorial>();
                _instance.Init();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Builds the fixed creatures for both modes. right is the opponent in the normal fight, cLeft
    /// and cRight fight in the capture tutorial, and balls holds the single item offered in the
    /// capture catch list.
    /// </summary>
    private void Init() {
        right = new DaldedorData();
        right.hashId = 10046;
        right.level = 2;
        right.skillEquiped.Add(new SkillData { hashId=1036, times=5 });

        cLeft = new DaldedorData();
        cLeft.hashId = 10019;
        cLeft.level = 5;
        cLeft.skillEquiped.Add(new SkillData { hashId=1014, times=5 });
        cLeft.skillEquiped.Add(new SkillData { hashId=1006, times=5 });

        cRight = new DaldedorData();
        cRight.hashId = 10043;
        cRight.level = 3;

        balls.Add(new ItemData { hashId=3004,amount=1 });
    }
    
    /// <summary>
    /// Runs when Play's wrapped callback destroys the object. Dropping the data and _instance lets
    /// Instance rebuild everything for another run.
    /// </summary>
    private void OnDestroy() {
        balls.Clear();
        right = null;
        cLeft = null;
        cRight = null;

        _instance = null;
    }

    /// <summary>
    /// Only read by PlayCapture, which pairs each entry with its icon name at the same index in the
    /// catch list.
    /// </summary>
    private List<ItemData> balls = new List<ItemData>();
    private DaldedorData right;
    private DaldedorData cLeft;
    private DaldedorData cRight;

    /// <summary>
    /// callback runs once the chosen tutorial has ended. A mode outside the switch starts nothing
    /// and never calls it.
    /// </summary>
    public void Play(Mode mode, System.Action callback) {
        ResourceMgr<AudioClip,AudioManager>.Instance.BattleBGMPlay(BattleSound.CombatMusic);
        Debug.Log("IN");

        if (Panel_Information.Instance != null) {
            Panel_Information.Instance.Close_RootAll();
        }

        // The order matters. The caller's callback runs first, then the information panel roots
        // come back, and last this object is destroyed, which also stops any coroutines started on
        // it.
        System.Action ecb = () => {
            callback();
            if (Panel_Information.Instance != null) {
                Panel_Information.Instance.Open_RootAll();
            }
            Destroy(gameObject);
        };

        switch (mode) {
            case Mode.Normal: PlayNormal(ecb); break;
            case Mode.Capture: PlayCapture(ecb); break;
        }
    }

    // turn frame
    private void PlayNormal(System.Action callback) {
        // The steps are declared in the reverse of the order they run, because a lambda can only
        // refer to locals declared before it. The run starts at EnterFighting at the bottom and
        // moves upward through mapLoaded, loadUIEnd, vsAnimEnd, counterAnimEnd, the two entry
        // animations, initUIEnd and showUIEnd.
        var gd = DataManager.I.currData;
        Panel_Fighting bUI = null;
        UIBattleTutorial tUI = null;

        // The player's side uses the first creature of the current save data. The opponent uses
        // the fixed right data from Init.
        BattlePkm bpL = BattlePkm.GenerateDaldedor(gd.GetDaldedor(0),true);
        bpL.transform.parent = transform; bpL.SetUpTeamPos(0); bpL.SetUpPlayerId(0);

        right.ResetHpAndPP();
        BattlePkm bpR = BattlePkm.GenerateDaldedor(right, false);
        bpR.transform.parent = transform; bpR.SetUpTeamPos(0); bpR.SetUpPlayerId(1);

        // Shared teardown for the end of the fight. It destroys every BattlePkm under this object
        // from the last index down, unloads the buff prefabs, leaves the fight with the wrapped
        // callback from Play, and deletes the tutorial panel.
        System.Action release = () => {
            bpL = null;
            bpR = null;
            var list = transform.GetComponentsInChildren<BattlePkm>();
            for (int i = list.Length-1; i >= 0; --i) {
                Destroy(list[i].gameObject);
            }
            MonoSingleton<BattleBuffMgr>.Instance.UnLoadPrefabs();

            FightManager.Instance.ExitFighting(callback);
            GameUIControl.Instance.DeletePanel(tUI.gameObject); tUI = null;
        };

        // showUIEnd wires this to bUI.skillClick. The left and sceneIndex arguments are ignored,
        // and the skill always goes from bpL to bpR. Input stays off until turnEnd turns it back
        // on.
        var clickSkBtn = new System.Action<int, bool, int>((skillId, left, sceneIndex) => {
            tUI.ShowTips(false);
            tUI.EnableInput(false);

            BattleMsg.Log(true, string.Format(Localization.Get("k5124"), bpL.pkmName), null);
            var ba = new BattleAction();
            ba.mainAction = MainAction.Skill;
            ba.actioner = bpL.GetLeftPairTarget();
            ba.target = bpR.GetLeftPairTarget();
            ba.skillId = skillId;
            int target_hp = bpR.health, target_max_hp=bpR.maxHealth;
            // While the target is unhurt, the value given to the tutorial calculation is half of
            // maxHealth; otherwise it is the remaining health. Example: maxHealth 21 gives
            // Mathf.RoundToInt(10.5) = 10 on the first click, because halves round to even. If 11
            // HP remain, the next click passes 11.
            ba.CaculateSkillForTutorial(target_hp == target_max_hp ? Mathf.RoundToInt((float)target_max_hp*0.5f) : target_hp); // 受击者掉血一半

            var sk = SkillDataMgr.Instance.GetData(ba.skillId);
            // Runs after the damage and, when needed, the death animation. A dead target leads to
            // the win sequence, and a living one leads to another turn counter and a fresh wait
            // for a skill click.
            var turnEnd = new System.Action(() => {
                if (bpR.deaded) {
                    var death = new System.Action(() => {
                        ResourceMgr<AudioClip,AudioManager>.Instance.BattleOtherSoundPlay(BattleSound.BattleSucess);
                        tUI.EnableInput(true);
                        var result = new BattleResult();

                        result.leftWinner = true;
                        var uiInfo = new UIInfo();
                        uiInfo.pkmId = bpL.hashId;
                        uiInfo.daldedorName = bpL.pkmName;
                        uiInfo.iconName = bpL.icon;

                        // The level, health, experience and stat snapshot are read from the
                        // save-data creature before ApplyExpUp, so the win panel can show before
                        // and after values.
                        var pkm = gd.GetDaldedor(0);
                        uiInfo.abilitiesUp = pkm.struggling.Clone();
                        uiInfo.oldLevel = pkm.level;
                        uiInfo.oldHealth = pkm.health;
                        uiInfo.oldExp = pkm.experience;
                        uiInfo.expMaxOld = pkm.GetExpNeed();

                        result.uiInfos.Add(uiInfo);

                        // caculate result
                        pkm.ApplyExpUp(bpR.exp);
                        // The defeated creature's exp and strugglingAbilityGetWhenDead are
                        // credited to the save-data creature, not to the BattlePkm.
                        pkm.struggling.AddStruggling(bpR.strugglingAbilityGetWhenDead);
                        var skillLearned = pkm.TryLearnNewSkill();
                        if(skillLearned.Count > 0) {
                            result.uiInfos2.Add(new GetNewSkillUIInfo{
                                target = pkm, skillLearned = skillLearned
                            });
                        }

                        // Each abilitiesUp field is turned from the old value into the gain. For
                        // example, attack 5 before and 7 after leaves abilitiesUp.attack at 2.
                        var finalAbility = pkm.struggling.Clone();

                        uiInfo.abilitiesUp.health = finalAbility.health-uiInfo.abilitiesUp.health;
                        uiInfo.abilitiesUp.attack = finalAbility.attack-uiInfo.abilitiesUp.attack;
                        uiInfo.abilitiesUp.defence = finalAbility.defence-uiInfo.abilitiesUp.defence;
                        uiInfo.abilitiesUp.specificAttack = finalAbility.specificAttack-uiInfo.abilitiesUp.specificAttack;
                        uiInfo.abilitiesUp.specificDefence = finalAbility.specificDefence-uiInfo.abilitiesUp.specificDefence;
                        uiInfo.abilitiesUp.speed = finalAbility.speed-uiInfo.abilitiesUp.speed;

                        uiInfo.newLevel = pkm.level;
                        uiInfo.newHealth = pkm.health;
                        uiInfo.curExp = pkm.GetExp();
                        uiInfo.expMax = pkm.GetExpNeed();

                        // Without a level-up, the PP left on the battle skills is written back to
                        // the saved creature. With a level-up it is not.
                        if(!uiInfo.LevelUped()) {
                            pkm.SetSkillEquipedPP(bpL.skillEquiped);
                        }
                        result.CaculateExpInfos();

                        // Set before ShowWinPanel so the panel already has it when the result
                        // display finishes. If skills were learned, the new-skill panel is loaded
                        // and release runs when that panel closes; otherwise release runs at once.
                        bUI.finishShowResult = () => {
                            if (result.IsGetNewSkill()) {
                                System.Action<GameObject> showSkUI = (GameObject go) => {
                                    Panel_GetNewSkill skUI = go.GetComponent<Panel_GetNewSkill>();
                                    System.Action closeSkUI = () => {
                                        GameUIControl.Instance.DeletePanel(skUI.gameObject);
                                        release();
                                    };
                                    skUI.Show(result.uiInfos2, closeSkUI);
                                };
                                GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetSkill, showSkUI);
                            } else {
                                release();
                            }
                        };

                        bUI.ShowWinPanel(result.uiInfos);
                    });

                    WaitIt(death);
                } else {
                    System.Action showTipsUI = () => {
                        tUI.ShowTips(true); tUI.EnableInput(true);
                    };

                    // The same reveal as initUIEnd and showUIEnd. bUI.skillClick is still
                    // clickSkBtn, so the next click plays another turn.
                    System.Action waitForClick = () => {
                        bUI.ShowSelectPanel(true);
                        WaitIt(showTipsUI);
                    };

                    // all above is animation
                    TurnCounter(2, waitForClick);
                }
            });

            // A dead target plays its death animation before turnEnd runs. A living one goes
            // straight to turnEnd.
            System.Action skEnd = () => {
                if(bpR.deaded) {
                    bpR.ApplyDead(turnEnd);
                }
                else {
                    turnEnd();
                }
            };

            // Path used when no effect animation plays. The damage lands at once, and skEnd runs
            // only after the HP bar animation is done.
            System.Action dmgEnd = () => {
                bpR.ApplyDamage(ba.dmgTargets[0].skDmgs[0]);
                StartCoroutine(WaitForHPBarAnimEnd(bpR, skEnd));
            };

            // With an effect, the damage is applied on the animation's single hit, and the HP bar
            // wait starts when the animation finishes. If the loaded effect yields no animation,
            // dmgEnd is used instead.
            if (sk.HasFx()) {
                var mgr = MonoSingleton<BattleBuffMgr>.Instance;
                mgr.Load(sk.fxName, () => {
                    var anim = mgr.GetSkillFxAnim(sk.fxName);

                    if (anim != null) {
                        anim.SetMaxHitTimes(1).SetOnHitTarget(() => {
                            bpR.ApplyDamage(ba.dmgTargets[0].skDmgs[0]);
                        }).SetOnFinished(() => {
                            StartCoroutine(WaitForHPBarAnimEnd(bpR, skEnd));
                        }).SetInfo(ba.GetSkillFxInfo()).Play();
                    }
                    else {
                        dmgEnd();
                    }
                });
            }
            else {
                dmgEnd();
            }
        });

        // Last step of the opening. It shows the tip, turns input on and wires skill clicks, so
        // clicks reach clickSkBtn only from this point on.
        System.Action showUIEnd = () => {
            tUI.ShowTips(true); tUI.EnableInput(true);
            bUI.skillClick = clickSkBtn;
        };

        System.Action initUIEnd = () => {
            bUI.ShowSelectPanel(true);
            WaitIt(showUIEnd);
        };

        // Fills the skill list from bpL and sets the select buttons. Fight is the only one given
        // true for both flags.
        System.Action pkLEnterAnimEnd = () => {

            bUI.UpdateSkillList(bpL, bpL.skillEquiped);
            bUI.SetSelectBtnState(FSelectType.Catch,false,false);
            bUI.SetSelectBtnState(FSelectType.Recover,false,false);
            bUI.SetSelectBtnState(FSelectType.Runaway,false,false);
            bUI.SetSelectBtnState(FSelectType.Elves,false,false);
            bUI.SetSelectBtnState(FSelectType.Fight,true,true);

            WaitIt(initUIEnd);
        };

        System.Action pkREnterAnimEnd = () => {
            bpL.ApplyEnterRoom(pkLEnterAnimEnd);
        };

        // Input is turned off before the entry animations start. It comes back on in showUIEnd.
        System.Action counterAnimEnd = () => {
            tUI.EnableInput(false);
            bpR.ApplyEnterRoom(pkREnterAnimEnd);
        };

        System.Action vsAnimEnd = () => {
            bUI.ShowMsgBoxPanel(true);
            TurnCounter(1, counterAnimEnd);
        };

        // Runs when the tutorial panel has loaded. This is where tUI and bUI are first assigned,
        // so every later step depends on it having run.
        System.Action<GameObject> loadUIEnd = (GameObject go) => {
            tUI = UISingleton<UIBattleTutorial>.Instance;

            var animInfo = new VSAnimInfo();
            animInfo.leftPlayer = gd.GetPlayerIconName();
            animInfo.rightPlayer = gd.GetRivalIconName();
            animInfo.leftDaldedorBall = new int[6];
            var pkms = gd.GetDaldedors();
            // Marks one slot per party creature with 1 and the rest with 3. With two creatures the
            // array is {1,1,3,3,3,3}, and a party larger than six still fills only six slots.
            for (int i=0, count=pkms.Count; i < 6; ++i) {
                animInfo.leftDaldedorBall[i] = (i < count ? 1 : 3);
            }
            animInfo.rightDaldedorBall = new int[]{1,3,3,3,3,3};
            animInfo.leftName = gd.playerName;
            animInfo.rightName = gd.rivalName;

            bUI = Panel_Fighting.Instance;
            bUI.PlayVSAnim(animInfo, vsAnimEnd);
        };

        System.Action mapLoaded = () => {
            GameUIControl.Instance.LoadUINP(GameUIType.pnl_battle_tutorial, loadUIEnd);
        };

        // Entry point of the chain. mapLoaded continues it once EnterFighting has loaded the map.
        FightManager.Instance.EnterFighting(FightSceneType.Wood, 1, 1, mapLoaded);
    }

    /// <summary>
    /// Polls bp.playingHPBarAnim once per frame and calls callback, if it is not null, on the first
    /// check that finds it false. When no animation is running, callback runs without waiting a
    /// frame.
    /// </summary>
    private IEnumerator WaitForHPBarAnimEnd(BattlePkm bp, System.Action callback) {
        while(true) {
            bool is_running=false;

            if(bp.playingHPBarAnim) {
                is_running = true;
            }

            if (is_running) {
                yield return 1;
            } else {
                break;
            }
        }

        if (callback != null) {
            callback();
        }
    }

    /// <summary>
    /// Delays callback by interval. Used between the scripted UI steps.
    /// </summary>
    private void WaitIt(System.Action callback) {
        LogicHelper.WaitFor(callback, interval);
    }

    /// <summary>
    /// Waits interval, logs the turn message with turns filled in, then waits interval again before
    /// callback, so each call spans two intervals.
    /// </summary>
    private void TurnCounter(int turns, System.Action callback) {
        LogicHelper.WaitFor(() => {
            BattleMsg.Log(string.Format(Localization.Get("k5086"), turns), null);
            LogicHelper.WaitFor(callback, interval);
        }, interval);
    }

    // capture
    private void PlayCapture(System.Action callback) {
        // Follows the same reverse-declared callback chain as PlayNormal. Here two skill clicks
        // bring the opponent down to 3 HP, and the player is then led through container, select
        // node, catch list and ball clicks to a capture. The tips shown depend on steps, which
        // moves from 0 to 3.
        cLeft.ResetHpAndPP();
        cRight.ResetHpAndPP();
        BattlePkm bpL = BattlePkm.GenerateDaldedor(cLeft, true);
        BattlePkm bpR = BattlePkm.GenerateDaldedor(cRight, false);
        bpL.transform.parent = transform; 
        bpR.transform.parent = transform;
        bpL.SetUpTeamPos(0); bpL.SetUpPlayerId(0);
        bpR.SetUpTeamPos(0); bpR.SetUpPlayerId(1);

        UIBattleTutorial2 tUI = null;
        Panel_Fighting bUI = null;

        // Tutorial stage shared by the closures: 0 while attacking, 1 after the second hit, 2 once
        // the container event fires, and 3 once the select node is clicked. tUI.ShowTips receives
        // it to pick its tip.
        int steps = 0;
        int bpR_maxHealth = bpR.maxHealth;
        int[] dmgs = new int[2];
        // The two values add up to maxHealth minus 3. Example: maxHealth 20 leaves 17 to split,
        // and Mathf.RoundToInt(8.5) rounds to the even 8, so dmgs is {8, 9}.
        dmgs[0] = Mathf.RoundToInt((bpR_maxHealth-3)*0.5f);
        dmgs[1] = (bpR_maxHealth-3) - dmgs[0];
        int dmgIndex = 0;

        System.Action release = () => {
            bpL = null;
            bpR = null;
            var list = transform.GetComponentsInChildren<BattlePkm>();
            for (int i = list.Length-1; i >= 0; --i) {
                Destroy(list[i].gameObject);
            }
            MonoSingleton<BattleBuffMgr>.Instance.UnLoadPrefabs();

            FightManager.Instance.ExitFighting(callback);
            GameUIControl.Instance.DeletePanel(tUI.gameObject); tUI = null;
        };

        var clickSkBtn = new System.Action<int, bool, int>((skillId, left, sceneIndex) => {
            tUI.HideTips();
            tUI.EnableInput(false);

            BattleMsg.Log(true, string.Format(Localization.Get("k5124"), bpL.pkmName), null);
            var ba = new BattleAction();
            ba.mainAction = MainAction.Skill;
            ba.actioner = bpL.GetLeftPairTarget();
            ba.target = bpR.GetLeftPairTarget();
            ba.skillId = skillId;

            // The first click uses dmgs[0] and advances dmgIndex. The second uses dmgs[1] and sets
            // steps to 1, which turnEnd reads to switch to the catch stage.
            if (dmgIndex == 0) {
                ba.CaculateSkillForTutorial(dmgs[0]);
                dmgIndex = 1;
            }
            else if (dmgIndex == 1) {
                ba.CaculateSkillForTutorial(dmgs[1]);
                steps = 1; // so the fight will be end, transfer to catch step
            }

            var sk = SkillDataMgr.Instance.GetData(ba.skillId);
            var turnEnd = new System.Action(() => {
                // Step 0 repeats the attack turn. Step 1 runs TurnCounter with 3 and then waits
                // for the container event instead of a skill click.
                switch(steps) {
                    case 0:
                        System.Action showTipsUI = () => {
                            tUI.ShowTips(steps); tUI.EnableInput(true);
                        };

                        System.Action waitForClick = () => {
                            bUI.ShowSelectPanel(true);
                            WaitIt(showTipsUI);
                        };

                        // all above is animation
                        TurnCounter(2, waitForClick);
                        break;
                    case 1:
                        // Fires when the container is clicked. It moves to step 2, hooks the first
                        // select node to the next stage, and clears the container event so it does
                        // not fire again.
                        System.Action clickContainer = () => {
                            steps = 2;
                            tUI.ShowTips(steps);
                            ClickIt hld_catchEvent1 = null, hld_catchEvent2 = null;

                            // Runs when the first select node is clicked. It moves to step 3,
                            // turns off Recover, Runaway and Elves, and then hooks the first catch
                            // list entry to showCatchList.
                            System.Action waitForClickContainer = () => {
                                tUI.EnableInput(false);
                                steps = 3;
                                tUI.ShowTips(steps);

                                bUI.SetSelectBtnState(FSelectType.Recover,false,false);
                                bUI.SetSelectBtnState(FSelectType.Runaway,false,false);
                                bUI.SetSelectBtnState(FSelectType.Elves,false,false);
                                bUI.SetSelectBtnState(FSelectType.Fight,false,true);

                                DaldedorData captrued = null;

                                // loadCaptureUI assigns captrued before it requests the capture
                                // panel, so this callback sees the generated creature. release is
                                // handed to the panel as its end action.
                                System.Action<GameObject> showCaptureUI = (GameObject g11) => {
                                    g11.GetComponent<UICapturedTip>().Open(CapturedTitle.CapANewPkm, captrued, release);
                                };

                                System.Action loadCaptureUI = () => {
                                    tUI.EnableInput(true);
                                    bUI.ShowMsgBoxPanel(false);

                                    var pkmMgr = DaldedorMgr.Instance;
                                    // The captured creature is a new random creature built from
                                    // the database entry for the opponent's hashId at the
                                    // opponent's level. It is not the BattlePkm itself.
                                    var pkmData = pkmMgr.GetDaldedorDataInDB(bpR.hashId);
                                    captrued = pkmData.RandomDaldedor(bpR.level);

                                    GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetCeleMonsterData, showCaptureUI);
                                };

                                System.Action captureAnimEnd = () => {
                                    BattleMsg.Log(true, Localization.Get("k5125"), null);
                                    WaitIt(loadCaptureUI);
                                };

                                // 捕获精灵
                                System.Action<int> useBall = (int itemId) => {
                                    tUI.HideTips();
                                    tUI.EnableInput(false);
                                    bpR.ApplyCaptured(true, captureAnimEnd);

                                    // The ball action is unhooked after one use. The itemId
                                    // argument is ignored.
                                    bUI.catchClick = null;
                                };

                                // Handing useBall to bUI.catchClick here, after the catch list
                                // entry is clicked, is what makes the ball usable. The ClickIt on
                                // that entry is then destroyed.
                                System.Action showCatchList = () => {
                                    tUI.HideTips();
                                    tUI.EnableInput(false);
                                    bUI.catchClick = useBall;
                                    tUI.EnableInput(true);

                                    if (hld_catchEvent2 != null) Destroy(hld_catchEvent2);
                                };

                                hld_catchEvent2 = ClickIt.Set(bUI.catchList[0].gameObject, showCatchList);

                                tUI.EnableInput(true);
                                // The select node's ClickIt is destroyed once this step has run,
                                // so its handler is not run again from that node.
                                if (hld_catchEvent1 != null) Destroy(hld_catchEvent1);
                            };

                            hld_catchEvent1 = ClickIt.Set(bUI.selNodes[0].gameObject, waitForClickContainer);
                            tUI.EnableInput(true);
                            tUI.SetContainerEvent(null);
                        };

                        // Hooks the container to clickContainer and shows the step 1 tip. It is
                        // reached through TurnCounter and the select panel reveal.
                        System.Action pos3 = () => {
                            tUI.SetContainerEvent(clickContainer);
                            tUI.ShowTips(steps);
                        };

                        System.Action waitForClick2 = () => {
                            bUI.ShowSelectPanel(true);
                            WaitIt(pos3);
                        };

                        // all above is animation
                        TurnCounter(3, waitForClick2);
                        break;
                }
            });

            System.Action dmgEnd = () => {
                bpR.ApplyDamage(ba.dmgTargets[0].skDmgs[0]);
                StartCoroutine(WaitForHPBarAnimEnd(bpR, turnEnd));
            };

            if (sk.HasFx()) {
                var mgr = MonoSingleton<BattleBuffMgr>.Instance;
                mgr.Load(sk.fxName, () => {
                    var anim = mgr.GetSkillFxAnim(sk.fxName);
                    if (anim != null) {
                        anim.SetMaxHitTimes(1).SetOnHitTarget(() => {
                            bpR.ApplyDamage(ba.dmgTargets[0].skDmgs[0]);
                        }).SetOnFinished(() => {
                            StartCoroutine(WaitForHPBarAnimEnd(bpR, turnEnd));
                        }).SetInfo(ba.GetSkillFxInfo()).Play();
                    }
                    else {
                        dmgEnd();
                    }
                });
            }
            else {
                dmgEnd();
            }
        });

        System.Action showUIEnd = () => {
            tUI.ShowTips(steps); tUI.EnableInput(true);
            bUI.skillClick = clickSkBtn;
        };

        System.Action initUIEnd = () => {
            bUI.ShowSelectPanel(true);
            WaitIt(showUIEnd);
        };

        System.Action pkLEnterAnimEnd = () => {
            BattleMsg.Log(true, Localization.Get("k5126"), null);
            // Builds icon names in the same order as balls so UpdateCatchList can pair them by
            // index. Unlike the normal mode, Catch and Recover get true as their first flag.
            var icons = new List<string>(); 
            for (int i = 0, count=balls.Count; i < count; ++i) {
                icons.Add(balls[i].GetItemIconName());
            }

            bUI.UpdateCatchList(balls,icons);
            bUI.UpdateSkillList(bpL, bpL.skillEquiped);
            bUI.SetSelectBtnState(FSelectType.Catch,true,false);
            bUI.SetSelectBtnState(FSelectType.Recover,true,false);
            bUI.SetSelectBtnState(FSelectType.Runaway,false,false);
            bUI.SetSelectBtnState(FSelectType.Elves,false,false);
            bUI.SetSelectBtnState(FSelectType.Fight,true,true);

            WaitIt(initUIEnd);
        };

        System.Action pkREnterAnimEnd = () => {
            BattleMsg.Log(false, Localization.Get("k5127"), null);
            // Hands the opponent's HP bar widget to the tutorial panel once the opponent has
            // entered.
            tUI.SetHPBar(bpR.controller.GetHpBarWidget());
            bpL.ApplyEnterRoom(pkLEnterAnimEnd);
        };

        System.Action counterAnimEnd = () => {
            tUI.EnableInput(false);
            bpR.ApplyEnterRoom(pkREnterAnimEnd);
        };

        System.Action vsAnimEnd = () => {
            bUI.ShowMsgBoxPanel(true);
            TurnCounter(1, counterAnimEnd);
        };

        // Unlike the normal mode, the names and icons come from fixed strings and from the
        // opponent, not from the save data.
        System.Action<GameObject> loadUIEnd = (GameObject go) => {
            tUI = UISingleton<UIBattleTutorial2>.Instance;

            var animInfo = new VSAnimInfo();
            animInfo.leftPlayer = "icon_Assistant";
            animInfo.rightPlayer = bpR.icon;
            animInfo.leftDaldedorBall = new int[6];
            animInfo.leftDaldedorBall = new int[]{1,3,3,3,3,3}; 
            animInfo.rightDaldedorBall = new int[]{1,3,3,3,3,3};
            animInfo.leftName = Localization.Get("k10003");
            animInfo.rightName = bpR.pkmName;

            bUI = Panel_Fighting.Instance;
            bUI.PlayVSAnim(animInfo, vsAnimEnd);
        };

        System.Action mapLoaded = () => {
            if (GameUIControl.Instance != null) {
                GameUIControl.Instance.LoadUINP(GameUIType.pnl_battle_tutorial2, loadUIEnd);
            }
        };

        // If FightManager.Instance or GameUIControl.Instance is null, the chain never starts and
        // the callback from Play is never called.
        if (FightManager.Instance != null) {
            FightManager.Instance.EnterFighting(FightSceneType.Wood, 1, 1, mapLoaded);
        }
    }
}
