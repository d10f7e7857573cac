/*
 * Runs the client side of a turn-based creature battle. It keeps the battle's player list and
 * every LBattlePkm, plays the opening VS and entry animations, turns UI clicks into LBattleAction
 * objects, and plays back received actions. Control passes through single-use callback slots.
 * StartAction and ForceEnterAction store a callback, and a click handler fires it once and then
 * clears it. ApplyAction stores applyActionEnd, which ApplyActionEnd fires at most once. Most
 * queries scan pkmList and filter on the inBag and deaded flags. "On the field" means not inBag,
 * and FadeOutAndRelease or OnDestroy tears all this state down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 逻辑管理器
[RequireComponent(typeof(RoomMgr))]
public class LBattleMgr : MonoSingleton<LBattleMgr>
{
    /// <summary>
    /// Set only by a Skill action that took effect. Every ApplyAction resets lastSkill to false,
    /// lastInBagIndex to -1 and lastTotalDmgs to 0, but lastPlayer keeps its previous value.
    /// </summary>
    public NetworkPlayer lastPlayer { get; private set; } // 战报
    public bool lastSkill { get; private set; }
    public int lastTotalDmgs{ get; private set; }
    public int lastInBagIndex { get; private set; }


    /// <summary>
    /// playerList is rebuilt from the room's player nodes at battle start. pkmList is appended to
    /// there, and FadeOutAndRelease empties both lists.
    /// </summary>
    private List<NetworkPlayer> playerList = new List<NetworkPlayer>();
    private List<LBattlePkm> pkmList = new List<LBattlePkm>();

    /// <summary>
    /// Drops all three pending callbacks and both lists. The battle texture group is unloaded only
    /// while the texture manager instance still exists.
    /// </summary>
    private void OnDestroy()
    {
        applyActionEnd = null;
        startActionEnd = null;
        forceEnterActionEnd = null;
        playerList.Clear(); playerList = null;
        pkmList.Clear(); pkmList = null;
        if(ResourceMgr<Texture, TextureMgr>.Instance != null) 
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(LBattlePkm.TexGroupId);
    }

    #region 战斗开始时出场动画处理
    /// <summary>
    /// Plays Enter animations strictly one after another. It removes the head of the list and
    /// recurses from that animation's completion callback, so the list passed in ends up empty.
    /// Example: [A, B] plays A, then B, then callback. An empty list calls callback at once.
    /// </summary>
    void PlayEnterAnims(List<LBattlePkm> enters, Action callback)
    {
        if (enters.Count > 0)
        {
            LBattlePkm lbp = enters[0];
            enters.RemoveAt(0);
            lbp.Play(PkmAnims.Enter, () => PlayEnterAnims(enters, callback));
        }
        else
        {
            if (callback != null)
                callback();
        }
    }
    /// <summary>
    /// Order of events: battle music starts, players are collected, pkms are registered, and then
    /// the fight scene is entered. Entering the fight scene runs vsAnimBegin, which plays
    /// inBagEnter after the VS animation. callback fires only after the last entry animation.
    /// </summary>
    public void PlayBattleStartAnims(List<LBattlePkm> datas, Action callback)
    {
        // Only playerList is reset here. pkmList is added to without clearing, so the previous
        // battle's pkms must already have been removed by FadeOutAndRelease.
        playerList.Clear();
        ResourceMgr<AudioClip, AudioManager>.Instance.BattleBGMPlay(BattleSound.CombatMusic);

        List<PlayerNode> tmp = RPCInRoom.Instance.GetPlayerNodes();
        for (int i = 0, len = tmp.Count; i < len; ++i)
            playerList.Add(tmp[i].id);

        pkmList.AddRange(datas);

        Action inBagEnter = () =>
        {
            List<LBattlePkm> enters = new List<LBattlePkm>();
            for (int i = 0, len = playerList.Count; i < len; ++i)
            {
                // Bag slot 0 of each player is the first to enter. A player with no pkm in that
                // slot is logged and skipped, so fewer animations play.
                LBattlePkm inBagFirst = GetPkmInBag(playerList[i], 0);
                if (inBagFirst != null)
                {
                    enters.Add(inBagFirst);
                }
                else
                {
                    Debug.LogWarning(string.Format("[Error] enter first pkm failed, playerList[{0}].ipAddress = {1}", i, playerList[i].ipAddress));
                }
            }
            PlayEnterAnims(enters, callback);
        };

        Action vsAnimBegin = () =>
        {
            Panel_Fighting fgPanel = Panel_Fighting.Instance;
            // The click handlers are wired before the VS animation plays. Each handler acts only
            // while its matching pending callback is set, so early clicks do nothing.
            fgPanel.skillClick = this.ClickSkillBtn;
            fgPanel.elvesClick = this.ClickElvesBtn;
            fgPanel.recoverClick = this.ClickRecoverBtn;
            VSAnimInfo vsAnimInfo;
            // The bool result is not checked. When it is false, the panel receives the freshly
            // constructed VSAnimInfo with no fields filled in.
            this.MakeVsAnimInfo(out vsAnimInfo);
            fgPanel.PlayVSAnim(vsAnimInfo, inBagEnter);
        };

        FightManager.Instance.EnterFighting(FightSceneType.Default, RoomMgr.mode, RoomMgr.mode, vsAnimBegin);
    }
    // 点击技能Btn:技能Id，己方一方向上时传“true”，非己方一方向上时传“false”，场上精灵Index
    private void ClickSkillBtn(int skillId, bool sceneLeft, int sceneIndex)
    {
        if (startActionEnd != null)
        {
            LBattlePkm dfender = GetPkmInScene(sceneLeft, sceneIndex);
            startActionEnd(new LBattleAction()
            {
                skillId = skillId,
                actioner = this.GetActioner(UnityEngine.Network.player).GetLeftPairTarget(),
                target = dfender == null ? null : dfender.GetLeftPairTarget()
            });
            startActionEnd = null;
        }
    }
    /// <summary>
    /// A null lpt means the local player has no pkm at that bag index. The action is still sent
    /// with a null actioner or target.
    /// </summary>
    private void ClickElvesBtn(int inBagIndex)
    {
        LBattlePkm lbp = this.GetPkmInBag(UnityEngine.Network.player, inBagIndex);
        LeftPairTarget lpt = lbp == null ? null : lbp.GetLeftPairTarget();
        // forceSelect is set by ForceEnterAction. It produces an Enter action with the chosen pkm
        // as actioner. Otherwise the click is a voluntary Switch from the current pkm on the field
        // to the chosen one.
        if (forceSelect)
        {
            if (forceEnterActionEnd != null)
            {
                forceEnterActionEnd(new LBattleAction()
                {
                    mainAction = MainAction.Enter,
                    actioner = lpt // 上阵精灵
                });
                forceEnterActionEnd = null;
            }
        }
        else
        {
            if (startActionEnd != null)
            {
                startActionEnd(new LBattleAction()
                {
                    mainAction = MainAction.Switch,
                    actioner = this.GetActioner(UnityEngine.Network.player).GetLeftPairTarget(),
                    target = lpt // 上阵精灵
                });
                startActionEnd = null;
            }
        }
    }
    /// <summary>
    /// Returns -1 when the item is rejected for the current pkm on the field. In that case a
    /// message is logged and the pending callback stays set, so the player can choose again.
    /// Returns 0 otherwise, even if no callback was pending.
    /// </summary>
    private int ClickRecoverBtn(int itemId)
    {
        LBattlePkm lbp = this.GetActioner(UnityEngine.Network.player);
        // Log:因为血量全满并且点击了药剂的时候
        if (Item.CheckItemType(itemId, ItemMgr.AddHpItem) && lbp.health == lbp.maxHealth)
        {
            BattleMsg.Log(Localization.Get("k5166"));
            return -1;
        }
        // Log:因为pp全满并且点击了pp增加药剂的时候
        if(Item.CheckItemType(itemId, ItemMgr.AddPPItem) && lbp.CheckAllPPIsFull())
        {
            BattleMsg.Log(Localization.Get("k5167"));
            return -1;
        }
        // Log: 因为异常状态药剂不符合当前精灵的异常状态的时候
        if(Item.CheckItemType(itemId, ItemMgr.removeAbnormalItem))
        {
            // The cure type decides the check. None is always rejected. All needs the pkm to have
            // some abnormal state. Any specific state must match the pkm's current one exactly.
            RemoveAbnormal ritem = MonoSingleton<ItemMgr>.Instance.GetItem(itemId) as RemoveAbnormal;
            AbnormalState anbnomal = ritem.GetTORemove();
            switch(anbnomal)
            {
                case AbnormalState.None:
                    BattleMsg.Log(string.Format(Localization.Get("k5120") + itemId));
                    return -1;
                case AbnormalState.All:
                    if(lbp.abnormal == AbnormalState.None)
                    {
                        BattleMsg.Log(string.Format(Localization.Get("k5121")));
                        return -1;
                    }
                    break;
                default:
                    if(lbp.abnormal != anbnomal)
                    {
                        BattleMsg.Log(string.Format(Localization.Get("k5122")));
                        return -1;
                    }
                    break;
            }
        }
        if (startActionEnd != null)
        {
            startActionEnd(new LBattleAction()
            {
                mainAction = MainAction.Item,
                itemId = itemId,
                actioner = lbp.GetLeftPairTarget()
            });
            startActionEnd = null;
        }
        return 0;
    }
    // 构造对战信息
    private bool MakeVsAnimInfo(out VSAnimInfo info)
    {
        info = new VSAnimInfo();

        RPCInRoom rpcInRoom = RPCInRoom.Instance;
        PlayerNode server = rpcInRoom.GetPlayerNode(UnityEngine.Network.player);
        PlayerNode customer = null;
        for (int i = 0, len = playerList.Count; i < len; ++i)
        {
            NetworkPlayer tmp = playerList[i];
            if (tmp != UnityEngine.Network.player)
            {
                customer = rpcInRoom.GetPlayerNode(tmp);
                if (customer != null && customer.left != server.left)
                {
                    break;
                }
                else
                {
                    customer = null;
                }
            }
        }
        if (server == null || customer == null)
            return false;

        // icon_Leadgirl
        info.leftPlayer = server.icon == 0 ? "icon_Leadgirl" : "icon_Leadboy";
        info.rightPlayer = customer.icon == 0 ? "icon_Leadgirl" : "icon_Leadboy";
        // Both ball rows have six entries that start at 3. Every bag index a player owns is set to
        // 1. Example: owning indices 0, 1 and 2 gives [1,1,1,3,3,3]. An inBagIndex outside 0..5
        // would throw.
        info.leftDaldedorBall = new int[] { 3, 3, 3, 3, 3, 3 };
        info.rightDaldedorBall = new int[] { 3, 3, 3, 3, 3, 3 };

        // left
        List<LBattlePkm> lbps = this.GetPkmsInBag(server.id);
        for (int i = 0, len = lbps.Count; i < len; ++i)
        {
            info.leftDaldedorBall[lbps[i].inBagIndex] = 1;
        }
        lbps.Clear();

        // right
        lbps = this.GetPkmsInBag(customer.id);
        for (int i = 0, len = lbps.Count; i < len; ++i)
        {
            info.rightDaldedorBall[lbps[i].inBagIndex] = 1;
        }
        lbps.Clear(); lbps = null;

        info.leftName = server.nick;
        info.rightName = customer.nick;
        return true;
    }
    #endregion

    #region 战斗过程
    /// <summary>
    /// Single slot. A new ApplyAction overwrites it, and ApplyActionEnd runs it and then nulls it,
    /// so each action completes at most once.
    /// </summary>
    Action applyActionEnd; // 执行一次行为完成后的回调
    // 表现服务器端向客户端发送的行为信息(使用callback通知上层执行完毕)
    public void ApplyAction(LBattleAction ba, Action callback)
    {
        applyActionEnd = callback;
        lastSkill = false;
        lastInBagIndex = -1;
        lastTotalDmgs = 0;

        switch (ba.mainAction)
        {
            case MainAction.Enter: // 精灵上场
                {
                    // If the actioner cannot be resolved, the warning is logged and the action
                    // still completes, so the battle keeps going.
                    LBattlePkm battlePkm = ba.actioner == null ? null : ba.actioner.GetBattlePkmInTeam();
                    if (battlePkm != null)
                    {
                        battlePkm.Play(PkmAnims.Enter, () => ApplyActionEnd());
                    }
                    else
                    {
                        Debug.LogWarning(string.Format("[Error] 上場精靈出錯"));
                        ApplyActionEnd();
                    }
                }
                break;
            case MainAction.Switch: // 精灵切换
                {
                    // summon runs either straight away or after the battle message finishes, so
                    // the message always appears before the animations.
                    Action summon = () =>
                    {
                        if (ba.swiResult)
                        {
                            LBattlePkm lastOut = ba.actioner == null ? null : ba.actioner.GetBattlePkmInTeam();
                            LBattlePkm nextIn = ba.target == null ? null : ba.target.GetBattlePkmInTeam();
                            // The outgoing pkm must still be on the field and the incoming one
                            // still in the bag. The Exit animation's callback chains the Enter
                            // animation, which then ends the action. Otherwise the swap is logged
                            // and skipped.
                            if (lastOut != null && nextIn != null && !lastOut.inBag && nextIn.inBag)
                            {
                                lastOut.Play(PkmAnims.Exit, () => nextIn.Play(PkmAnims.Enter, () => ApplyActionEnd()));
                            }
                            else
                            {
                                Debug.LogWarning(string.Format("[Error] 切換精靈出錯"));
                                ApplyActionEnd();
                            }
                        }
                        else
                        {
                            ApplyActionEnd();
                        }
                    };
                    if (string.IsNullOrEmpty(ba.battleMsg))
                    {
                        summon();
                    }
                    else
                    {
                        BattleMsg.Log(ba.battleMsg, summon);
                    }
                }
                break;
            case MainAction.Item: // 使用道具
                if (!string.IsNullOrEmpty(ba.battleMsg))
                    BattleMsg.Log(ba.actioner.left, ba.battleMsg);
                // Only the client whose player used the item decrements its own saved item amount
                // by one.
                if(ba.GetPlayer() == UnityEngine.Network.player)
                {
                    DataManager.I.currData.UpdateItemAmount(ba.itemId, -1);
                }
                // Waits for any animations already running, such as healing effects on the pkms,
                // before reporting completion.
                WaitForAllPkmAnims(() => ApplyActionEnd());
                break;
            case MainAction.Skill:
                {
                    // Skill actions run in this order: optional abnormal-state animation, sendMsg,
                    // effect-usage log, effect load, and then either the damage or buff
                    // resolution.
                    LBattlePkm lbPkm = ba.actioner == null ? null : ba.actioner.GetBattlePkmInTeam();
                    Action sendMsg = () =>
                    {
                        // 战报信息，注意！有些技能不携带战报信息
                        bool ignoreBattleMsg = string.IsNullOrEmpty(ba.battleMsg);
                        if (!ignoreBattleMsg)
                        {
                            BattleMsg.Log(lbPkm.sceneLeft, ba.battleMsg);
                        }

                        SkillDataInDB sk = SkillDataMgr.Instance.GetData(ba.skillId);
                        // 技能未生效（或者没有技能数据）
                        if (!ba.skiResult || sk == null)
                        {
                            // Only the host records how the skill action ended: Skip, Damage,
                            // Buff, DodgeBuff or DodgeDamage. This is set just before completion
                            // in each path.
                            if (UnityEngine.Network.isServer)
                                RPCInBattle.Instance.skAcEndType = SkillActionEndType.Skip;
                            ApplyActionEnd();
                        }
                        else
                        {
                            // These fields are filled only for a skill whose skiResult is true and
                            // whose data was found.
                            this.lastSkill = true;
                            this.lastPlayer = ba.GetPlayer();
                            this.lastInBagIndex = lbPkm.inBagIndex;
                            this.lastTotalDmgs = ba.GetTotalDmgs();

                            // After damage lands, fainted pkms on the field play their death
                            // animation before the action is reported as finished.
                            Action dmgEnd = () =>
                            {
                                // 命中且造成伤害后，则判断是否有精灵死亡
                                PlayDeadAnims(new Action(() =>
                                {
                                    if (UnityEngine.Network.isServer)
                                        RPCInBattle.Instance.skAcEndType = SkillActionEndType.Damage;
                                    ApplyActionEnd();
                                }));
                            };
                            Action bufEnd = () =>
                            {
                                if (UnityEngine.Network.isServer)
                                    RPCInBattle.Instance.skAcEndType = SkillActionEndType.Buff;
                                ApplyActionEnd();
                            };
                            // Buff-type skill that did not take effect. The miss log is shown, and
                            // the action ends only after it closes.
                            Action bufDodge = () => // 生效结果：[buf 无法生效]
                            {
                                // 命中无伤害而有buff时，则显示miss字样
                                BattleMsg.Log(lbPkm.sceneLeft, Localization.Get("k5168"), () =>
                                {
                                    if (UnityEngine.Network.isServer)
                                        RPCInBattle.Instance.skAcEndType = SkillActionEndType.DodgeBuff;
                                    ApplyActionEnd();
                                });
                            };
                            // The attacker plays its attack animation without a target. Each
                            // damage target then shows rise-text type 4, the miss log appears, and
                            // the action ends. If the attacker has no controller, the animation is
                            // skipped.
                            Action dmgDodge = () => // 生效结果：[damage 无法生效]
                            {
                                Action logEnd = () =>
                                {
                                    if (UnityEngine.Network.isServer)
                                        RPCInBattle.Instance.skAcEndType = SkillActionEndType.DodgeDamage;
                                    ApplyActionEnd();
                                };
                                Action logShow = () =>
                                {
                                    for (int i = 0, length = ba.dmgTargets.Count; i < length; ++i)
                                    {
                                        LeftPairTarget dfer = ba.dmgTargets[i];
                                        LBattlePkm lbp = dfer.GetBattlePkmInTeam();
                                        if (lbp != null)
                                        {
                                            FightElvesControl fec = lbp.controller;
                                            if (fec != null)
                                                Panel_Fighting.Instance.PlayRiseText(fec.GetElvesPos(), 4); // 目标精灵冒"miss"字样
                                        }
                                    }
                                    BattleMsg.Log(lbPkm.sceneLeft, Localization.Get("k5168"), logEnd); // 战报Log: Miss!!!
                                };
                                FightElvesControl controller = lbPkm.controller;
                                if (controller != null)
                                {
                                    controller.PlayAtkAnim(null, logShow);
                                }
                                else
                                {
                                    logShow();
                                }
                            };
                            // Fallback resolution without a visual effect. It is used when the
                            // skill has no effect or the effect prefab failed to yield a
                            // SkillFxAnim. Damage that hits goes through the TryApplyDamage
                            // coroutine.
                            Action noFxAction = () =>
                            {
                                if (sk.damageType == DamageType.Buff)
                                {
                                    if (ba.bufResult) // 生效结果：[buf 可以有效]
                                    {
                                        bufEnd();
                                    }
                                    else // 生效结果：[buf 无法生效]
                                    {
                                        bufDodge();
                                    }
                                }
                                else
                                {
                                    if (ba.hitResult) // 生效结果：[damage 可以有效]
                                    {
                                        StartCoroutine(this.TryApplyDamage(ba, dmgEnd));
                                    }
                                    else // 生效结果：[damage 无法生效]
                                    {
                                        dmgDodge();
                                    }
                                }
                            };

                            if (!sk.HasFx())
                            {
                                // 没有技能特效，则继续判定伤害
                                noFxAction();
                            }
                            else
                            {
                                // 技能特效复用与否处理
                                Action loadFxEnd = () =>
                                {
                                    SkillFxAnim sfxAnim = MonoSingleton<BattleBuffMgr>.Instance.GetSkillFxAnim(sk.fxName);
                                    if (sfxAnim == null)
                                    {
                                        // 技能特效异常，则继续判定伤害处理
                                        noFxAction();
                                        Debug.LogWarning(string.Format("[Error] 没有这个技能特效的预制[{0}]或加载出错或取不到SkillFxAnim组件", sk.fxName));
                                    }
                                    else
                                    {
                                        if (sk.damageType == DamageType.Buff)
                                        {
                                            if (ba.bufResult) // 生效结果：[buf 可以有效]
                                            {
                                                // For a buff that took effect, the action waits for
                                                // the effect to finish and then for every pkm
                                                // animation to go idle before bufEnd.
                                                sfxAnim.SetOnFinished(() => WaitForAllPkmAnims(bufEnd))
                                                    .SetInfo(ba.GetSkillFxInfo())
                                                    .Play();
                                            }
                                            else // 生效结果：[buf 无法生效]
                                            {
                                                bufDodge();
                                            }
                                        }
                                        else
                                        {
                                            if (ba.hitResult) // 生效结果：[damage 可以有效]
                                            {
                                                // Called by the effect each time it registers a hit.
                                                // Each target takes the damage entry indexed by the
                                                // effect's current hit counter, so skDmgs must hold
                                                // an entry for every hit the effect reports.
                                                Action onHitTarget = () =>
                                                {
                                                    for (int i = 0, length = ba.dmgTargets.Count; i < length; ++i)
                                                    {
                                                        LeftPairTarget dfer = ba.dmgTargets[i];
                                                        LBattlePkm lbPkm2 = dfer.GetBattlePkmInTeam();
                                                        if (lbPkm2 != null)
                                                        {
                                                            lbPkm2.ApplyDmgs(dfer.skDmgs[sfxAnim.curHitTimes]);
                                                        }
                                                        else
                                                        {
                                                            Debug.LogWarning("[Error] missing");
                                                        }
                                                    }
                                                };
                                                // The self-hit case is exactly one damage target
                                                // whose side and scene index equal the actioner's.
                                                // It skips the effect animation and applies the hits
                                                // through AttackSelf.
                                                if (ba.dmgTargets.Count == 1 &&
                                                    ba.dmgTargets[0].left == ba.actioner.left && ba.dmgTargets[0].target == ba.actioner.target)
                                                {
                                                    StartCoroutine(this.AttackSelf(ba, dmgEnd));
                                                }
                                                else
                                                {
                                                    sfxAnim.SetMaxHitTimes(ba.hitTimes)
                                                        .SetOnHitTarget(onHitTarget)
                                                        .SetOnFinished(dmgEnd)
                                                        .SetInfo(ba.GetSkillFxInfo())
                                                        .Play();
                                                }
                                            }
                                            else // 生效结果：[damage 无法生效]
                                            {
                                                dmgDodge();
                                            }
                                        }
                                    }
                                };

                                Action loadBuff = () =>
                                {
                                    MonoSingleton<BattleBuffMgr>.Instance.Load(new List<string> { sk.fxName }, loadFxEnd);
                                };
                                // The usage log is shown first, and loading the effect prefab
                                // starts only when the log finishes.
                                BattleMsg.Log(lbPkm.sceneLeft, string.Format(Localization.Get("k5169"), lbPkm.pkmName, sk.GetName()), loadBuff); // 战报Log: 精灵使用技能
                            }
                        }
                    };

                    // A missing or fainted actioner cannot act. The action is skipped immediately
                    // with the Skip end type.
                    if (lbPkm == null || lbPkm.deaded)
                    {
                        if (UnityEngine.Network.isServer)
                            RPCInBattle.Instance.skAcEndType = SkillActionEndType.Skip;
                        ApplyActionEnd();
                    }
                    else if (ba.abnAnim != AbnormalState.None && ba.abnAnim != AbnormalState.All)
                    {
                        lbPkm.PlayAbnormalAnim(ba.abnAnim, sendMsg);
                    }
                    else
                    {
                        sendMsg();
                    }
                }
                break;
        }
    }

    // 所有精灵播放完动画后
    public void WaitForAllPkmDead(Action callback)
    {
        // Starts the Dead animation for every fainted pkm still on the field, then waits until all
        // animations are idle. This is the same logic as PlayDeadAnims, except there is no null
        // check.
        List<LBattlePkm> lbPkms = pkmList;
        for (int i = 0, len = lbPkms.Count; i < len; ++i)
        {
            LBattlePkm lbp = lbPkms[i];
            if (lbp.deaded && !lbp.inBag)
            {
                lbp.Play(PkmAnims.Dead);
            }
        }
        WaitForAllPkmAnims(callback);
    }

    /// <summary>
    /// Gives LogicHelper.WaitFor a predicate that is true only when every pkm's anim is None. With
    /// an empty pkmList the predicate is true straight away.
    /// </summary>
    public void WaitForAllPkmAnims(Action callback)
    {
        LogicHelper.WaitFor(() =>
        {
            for (int i = 0, len = pkmList.Count; i < len; ++i)
            {
                LBattlePkm lbp = pkmList[i];
                if (lbp.anim != PkmAnims.None)
                    return false;
            }
            return true;
        }, 1, callback);
    }
     
    // 更新全部精灵Icon信息
    public void UpdateAllPkmIconsUnderHPBar(Action callback)
    {
        // Refreshes the icons under every pkm's HP bar, whether in the bag or on the field.
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            tmp.UpdateIconsUnerHPBar();
        }
        LogicHelper.WaitFor(callback, 1);
    }

    /// <summary>
    /// Self-damage path. Every entry in the single target's skDmgs is applied to the attacker in
    /// turn, and the coroutine waits frame by frame for each ApplyDmgs callback. The hit count
    /// therefore comes from skDmgs.Count, not hitTimes, and the k5084 log ends the action.
    /// </summary>
    private IEnumerator AttackSelf(LBattleAction ba, Action callback)
    {
        LBattlePkm atker = ba.actioner.GetBattlePkmInTeam();
        List<DmgInfo> dmgs = ba.dmgTargets[0].skDmgs;
        for (int i = 0, len = dmgs.Count; i < len; ++i)
        {
            bool playing = true;
            atker.ApplyDmgs(dmgs[i], () => playing = false);
            while (playing)
                yield return 1;
        }
        BattleMsg.Log(atker.sceneLeft, string.Format(Localization.Get("k5084"), atker.pkmName), callback);
    }
    /// <summary>
    /// Waits one frame, then plays the attacker's Attack animation aimed at the first target's
    /// scene index. Then it runs hitTimes rounds, and in each round every target takes skDmgs[i].
    /// Example: hitTimes 2 with two targets gives both targets skDmgs[0], a wait, both targets
    /// skDmgs[1], another wait, then callback.
    /// </summary>
    private IEnumerator TryApplyDamage(LBattleAction ba, Action callback)
    {
        yield return 1;

        int targetsNum = ba.dmgTargets.Count;
        // With no damage targets, no animation plays and callback runs straight away.
        if (targetsNum > 0)
        {
            LBattlePkm atker = ba.actioner.GetBattlePkmInTeam();
            LeftPairTarget defer = ba.dmgTargets[0];
            if (atker != null)
            {
                bool playing = true;
                atker.targetSceneIndex = defer.target;
                atker.Play(PkmAnims.Attack, () => playing = false);
                while (playing)
                    yield return 1;
            }

            int dmgTimes = ba.hitTimes;
            for (int i = 0; i < dmgTimes; ++i)
            {
                for (int j = 0; j < targetsNum; ++j)
                {
                    LeftPairTarget dfer = ba.dmgTargets[j];
                    if (dfer != null)
                    {
                        LBattlePkm defender = dfer.GetBattlePkmInTeam();
                        if (defender != null)
                        {
                            defender.ApplyDmgs(dfer.skDmgs[i]);
                        }
                    }
                }
                // Each hit round waits until every pkm is idle, so damage numbers and HP bars do
                // not overlap between hits.
                bool playing = true;
                this.WaitForAllPkmAnims(() => playing = false);
                while (playing)
                    yield return 1;
            }
        }
        if (callback != null)
            callback();
    }
    /// <summary>
    /// Invokes the stored callback and then clears it. Any later call does nothing until the next
    /// ApplyAction stores a new callback.
    /// </summary>
    private void ApplyActionEnd()
    {
        if (applyActionEnd != null)
        {
            applyActionEnd();
            applyActionEnd = null;
        }
    }
    #endregion

    #region 判断战斗是否结束操作
    /// <summary>
    /// 玩家判定失败获取离开房间新位置操作
    /// </summary>
    private void FadeOutAndRelease(bool toMainPage)
    {
        // Every pkm is released and all battle state, pending callbacks and loaded assets are
        // cleared before the fight scene exits. releaseAction runs only after ExitFighting
        // completes. toMainPage chooses between returning to the main page with the room cleared
        // and reopening the room panel in the Enter state.
        Action releaseAction = () =>
        {
            if (toMainPage)
            {
                UILanSystem.Instance.ForceToMainPage(); 
                MonoSingleton<RoomMgr>.Instance.ForceClean(); 
            }
            else
            {
                UILanSystem.Instance.ReopenRoomPanel();
                MonoSingleton<RoomMgr>.Instance.SetState(RoomStateType.Enter, true);
            }
        };
        for (int i = 0, length = pkmList.Count; i < length; ++i)
            pkmList[i].Release();
        pkmList.Clear();
        playerList.Clear();
        applyActionEnd = null;
        startActionEnd = null;
        forceEnterActionEnd = null;
        MonoSingleton<BattleBuffMgr>.Instance.UnLoadPrefabs();
        MonoSingleton<RPCInBattle>.Instance.CleanLists();

        if (ResourceMgr<Texture, TextureMgr>.Instance != null)
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(LBattlePkm.TexGroupId);

        FightManager.Instance.ExitFighting(releaseAction);
    }
    /// <summary>
    /// 玩家判定处理强制离开战斗
    /// </summary>
    public void ForceEndBattle(string error, bool toMainPage)
    {
        // Nothing is torn down until the player confirms the box and every running animation has
        // finished.
        UIConfirmationBox.Instance.Show(error, () => this.WaitForAllPkmAnims(() => this.FadeOutAndRelease(toMainPage)));
    }
    // 结算战斗
    public void EndBattle(bool winner)
    {
        // Saves game data first. Only then are the result panel and its finishShowResult set up,
        // and that handler stops the music and returns to the room.
        Panel_Fighting ui = Panel_Fighting.Instance;
        ui.ShowMsgBoxPanel(false); // 关闭战报信息
        Action dataEnd = () =>
            {
                ui.finishShowResult = () =>
                    {
                        ResourceMgr<AudioClip, AudioManager>.Instance.BattleBGMStop();
                        this.FadeOutAndRelease(false); 
                    };
                if (winner) // 胜利
                {
                    ResourceMgr<AudioClip, AudioManager>.Instance.BattleOtherSoundPlay(BattleSound.BattleSucess);
                    ui.ShowWinPanel(new List<UIInfo> { });
                }
                else // 失败
                {
                    ResourceMgr<AudioClip, AudioManager>.Instance.BattleOtherSoundPlay(BattleSound.BattleFailure);
                    ui.ShowLosePanel(false);
                }
            };
        DataManager.I.TrySaveGameData(dataEnd);
    }
    #endregion

    #region 战斗开始选择指令过程
    /// <summary>
    /// Slots filled by StartAction and ForceEnterAction and consumed by the click handlers.
    /// forceSelect chooses which slot ClickElvesBtn fills.
    /// </summary>
    private Action<LBattleAction> startActionEnd;
    private Action<LBattleAction> forceEnterActionEnd;
    private bool forceSelect = false;
    // 主角开始做新行为
    public void StartAction(Action<LBattleAction> callback)
    {
        // Stores the callback and turns off forced mode, then fills the panel with the current
        // items, the skills of the local pkm on the field, and the local pkms in the bag. Fight is
        // the only button given true for the second state argument.
        startActionEnd = callback;

        Panel_Fighting ui = Panel_Fighting.Instance;
        ui.ShowMsgBoxPanel(true); // 开启战报信息

        forceSelect = false;
        // |--[Info]上场战斗的行为者
        LBattlePkm lbPkm = this.GetActioner(UnityEngine.Network.player); 
        // |--[Info]1.背包
        List<ItemData> itemDatas;
        List<string> icons;
        Item.GetItemsInBattle(false, out itemDatas, out icons);
        ui.UpdateRecoverList(itemDatas, icons);


        // |--[Info] 队伍2信息
        List<LBattlePkm> lbpkm2 = this.GetPkmsInTeam2(!lbPkm.teamLeft);
        // |--[Info] 对战中最初的精灵技能信息需求
        List<SkillData> skds = new List<SkillData>();
        for (int i = 0, length = lbPkm.skills.Count; i < length; ++i)
        {
            // The UI receives the results of Clone() rather than the entries of lbPkm.skills.
            skds.Add(lbPkm.skills[i].Clone());
        }

        // An opponent's attribute is passed only when exactly one opposing pkm is alive on the
        // field. Example: two opposing pkms on the field give -1.
        if (lbpkm2.Count != 1)
            // |--[Info]2.技能UI信息更新
            ui.UpdateSkillList(lbPkm, skds, -1);
        else
            ui.UpdateSkillList(lbPkm, skds, lbpkm2[0].attribute);
        
        
        // |--[Info]3.精灵
        List<UIPkmInBag> uiBuf;
        List<string> iconBuf;
        GetSelfsUIInBag(out uiBuf, out iconBuf);
        ui.UpdateElvesList(uiBuf, iconBuf);
        // |--[Info]4.选择操作
        ui.SetSelectBtnState(FSelectType.Catch, false, false);
        ui.SetSelectBtnState(FSelectType.Runaway, false, false);
        ui.SetSelectBtnState(FSelectType.Recover, true, false);
        ui.SetSelectBtnState(FSelectType.Elves, true, false);
        ui.SetSelectBtnState(FSelectType.Fight, true, true);
        ui.ShowSelectPanel(true);
    }
    // 强制上场
    public void ForceEnterAction(bool waiting, Action<LBattleAction> callback)
    {
        // 1.多个精灵死亡时，只能有一个操作者（waiting就是false）
        if (waiting)
        {
            if (callback != null)
                callback(null);
        }
        else
        {
            forceEnterActionEnd = callback;
            forceSelect = true;
            Panel_Fighting ui = Panel_Fighting.Instance;
            BattleMsg.Log(true, Localization.Get("k5170"));
            // |--[Info]精灵
            List<UIPkmInBag> uiBuf;
            List<string> iconBuf;
            GetSelfsUIInBag(out uiBuf, out iconBuf);
            ui.UpdateElvesList(uiBuf, iconBuf);
            // |--[Info]选择操作
            ui.SetSelectBtnState(FSelectType.Catch, false, false);
            ui.SetSelectBtnState(FSelectType.Fight, false, false);
            ui.SetSelectBtnState(FSelectType.Recover, false, false);
            ui.SetSelectBtnState(FSelectType.Runaway, false, false);
            ui.SetSelectBtnState(FSelectType.Elves, true, true);
            ui.ShowSelectPanel(true);
        }
    }
    // 查询(自己)在背包中的精灵
    private void GetSelfsUIInBag(out List<UIPkmInBag> uiInfo, out List<string> icons)
    {
        // The two output lists are parallel: icons[i] is uiInfo[i].pkmIcon. Only the local
        // player's living pkms in the bag are included.
        uiInfo = new List<UIPkmInBag>();
        icons = new List<string>();
        List<LBattlePkm> tmps = this.GetSelfsInBag();
        for (int i = 0, len = tmps.Count; i < len; ++i)
        {
            UIPkmInBag tmp = tmps[i].GetUIPkmInBag();
            uiInfo.Add(tmp);
            icons.Add(tmp.pkmIcon);
        }
    }
    private List<LBattlePkm> GetSelfsInBag()
    {
        List<LBattlePkm> lbps = new List<LBattlePkm>();
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (tmp.playerId == UnityEngine.Network.player && tmp.inBag && !tmp.deaded)
            {
                lbps.Add(tmp);
            }
        }
        return lbps;
    }
    /// <summary>
    /// Counts the pkms of the given team side that are alive and on the field.
    /// </summary>
    public int GetPkmSizeInTeam(bool teamLeft)
    {
        int sum = 0;
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (teamLeft == tmp.teamLeft && !tmp.deaded && !tmp.inBag)
                ++sum;
        }
        return sum;
    }
    #endregion

    #region 查询精灵
    /// <summary>
    /// Returns the first living pkm on the field at this scene side and index, or null.
    /// </summary>
    public LBattlePkm GetPkmInScene(bool sceneLeft, int sceneIndex)
    {
        LBattlePkm ret = null;
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (tmp.sceneLeft == sceneLeft && tmp.sceneIndex == sceneIndex && !tmp.inBag && !tmp.deaded)
            {
                ret = tmp;
                break;
            }
        }
        return ret;
    }
    /// <summary>
    /// Matches only on owner and bag index, ignoring the inBag and deaded flags, so pkms on the
    /// field or fainted pkms are returned too. It is used to resolve clicked bag slots and slot 0
    /// at battle start.
    /// </summary>
    public LBattlePkm GetPkmInBag(UnityEngine.NetworkPlayer playerId, int inBagIndex)
    {
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (tmp.playerId == playerId && tmp.inBagIndex == inBagIndex)
            {
                return tmp;
            }
        }
        return null;
    }
    /// <summary>
    /// Like GetPkmInBag but also requires the team side. PlayAbnAnims uses it to map BOPFxInfo
    /// entries back to pkms.
    /// </summary>
    public LBattlePkm GetPkmInTeam(UnityEngine.NetworkPlayer playerId, bool teamLeft, int inBagIndex)
    {
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (tmp.teamLeft == teamLeft && tmp.inBagIndex == inBagIndex && tmp.playerId == playerId)
            {
                return tmp;
            }
        }
        return null;
    }
    /// <summary>
    /// Returns a new list of every pkm owned by the player, whatever its state.
    /// </summary>
    public List<LBattlePkm> GetPkmsInBag(UnityEngine.NetworkPlayer playerId)
    {
        List<LBattlePkm> ret = new List<LBattlePkm>();
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm lbp = pkmList[i];
            if (lbp.playerId == playerId)
            {
                ret.Add(lbp);
            }
        }
        return ret;
    }
    /// <summary>
    /// Counts the player's living pkms, both in the bag and on the field.
    /// </summary>
    public int GetPkmsInBagNotDeadSize(UnityEngine.NetworkPlayer playerId)
    {
        int ret = 0;
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm lbp = pkmList[i];
            if (lbp.playerId == playerId && !lbp.deaded)
            {
                ++ret;
            }
        }
        return ret;
    }
    /// <summary>
    /// List form of GetPkmSizeInTeam: the living pkms of one team side that are on the field.
    /// </summary>
    public List<LBattlePkm> GetPkmsInTeam2(bool teamLeft)
    {
        List<LBattlePkm> ret = new List<LBattlePkm>();
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (teamLeft == tmp.teamLeft && !tmp.deaded && !tmp.inBag)
                ret.Add(tmp);
        }
        return ret;
    }
    public List<LBattlePkm> GetPkmsInScene()
    {
        List<LBattlePkm> ret = new List<LBattlePkm>();
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (!tmp.inBag && !tmp.deaded)
                ret.Add(tmp);
        }
        return ret;
    }
    /// <summary>
    /// Returns the player's first pkm that is not in the bag, without checking deaded, so a fainted
    /// pkm on the field can be returned. Logs a warning and returns null when none is found.
    /// </summary>
    public LBattlePkm GetActioner(UnityEngine.NetworkPlayer id)
    {
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (tmp.playerId == id && !tmp.inBag)
            {
                return tmp;
            }
        }
        Debug.LogWarning("not find actioner, id.ipAddress = " + id.ipAddress);
        return null;
    }
    /// <summary>
    /// Returns a new list, so callers can change it without touching playerList.
    /// </summary>
    public List<NetworkPlayer> GetPlayers()
    {
        List<NetworkPlayer> ret = new List<NetworkPlayer>();
        ret.AddRange(playerList);
        return ret;
    }
    /// <summary>
    /// True when the side has no living pkm anywhere, including when pkmList is empty.
    /// </summary>
    public bool IsLoser(bool teamLeft)
    {
        bool ret = true;
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (tmp.teamLeft == teamLeft && !tmp.deaded)
            {
                ret = false;
                break;
            }
        }
        return ret;
    }
    #endregion

    #region 中毒，烧伤效果获取操作
    // 考虑烧伤，中毒效果
    public List<BOPFxInfo> GetBurnFxInfo()
    {
        List<BOPFxInfo> ret = new List<BOPFxInfo>();
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (tmp.abnormal == AbnormalState.Burn && !tmp.deaded && !tmp.inBag)
            {
                BOPFxInfo info = new BOPFxInfo();
                info.SetPlayerId2(tmp.playerId);
                info.teamLeft = tmp.teamLeft;
                info.inBagIndex = tmp.inBagIndex;
                info.damage = Mathf.Clamp(Mathf.RoundToInt(0.125F * tmp.maxHealth), 1, tmp.health);
                info.dmgType = DmgType.Burn;
                ret.Add(info);
            }
        }
        return ret;
    }
    /// <summary>
    /// Same selection and damage formula as burn, tagged as poisoning.
    /// </summary>
    public List<BOPFxInfo> GetPoisoningFxInfo()
    {
        List<BOPFxInfo> ret = new List<BOPFxInfo>();
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (tmp.abnormal == AbnormalState.Poisoning && !tmp.deaded && !tmp.inBag)
            {
                BOPFxInfo info = new BOPFxInfo();
                info.SetPlayerId2(tmp.playerId);
                info.teamLeft = tmp.teamLeft;
                info.inBagIndex = tmp.inBagIndex;
                info.damage = Mathf.Clamp(Mathf.RoundToInt(0.125F * tmp.maxHealth), 1, tmp.health);
                info.dmgType = DmgType.Poisoning;
                ret.Add(info);
            }
        }
        return ret;
    }
    public void PlayBurnAnims(List<BOPFxInfo> bFxInfos, Action callback)
    {
        this.PlayAbnAnims(AbnormalState.Burn, bFxInfos, callback);
    }
    public void PlayPoisoningAnims(List<BOPFxInfo> pFxInfos, Action callback)
    {
        this.PlayAbnAnims(AbnormalState.Poisoning, pFxInfos, callback);
    }
    /// <summary>
    /// Two phases share the animObjs counter, which the lambdas change. The first phase plays the
    /// abnormal animation on each matching pkm. The second phase, after the counter reaches zero
    /// and all animations are idle, applies the damage. A null or empty fxInfo calls callback
    /// immediately.
    /// </summary>
    private void PlayAbnAnims(AbnormalState anbAnim, List<BOPFxInfo> fxInfo, Action callback)
    {
        if (fxInfo == null || fxInfo.Count == 0)
        {
            if (callback != null)
                callback();
            return;
        }

        int animObjs = 0;// 计数当前播放动画的物体个数
        List<LBattlePkm> pkms = new List<LBattlePkm>();
        for (int i = 0, len = fxInfo.Count; i < len; ++i)
        {
            BOPFxInfo fxIf = fxInfo[i];
            LBattlePkm lbp = GetPkmInTeam(fxIf.GetPlayerId2(), fxIf.teamLeft, fxIf.inBagIndex);
            if (lbp != null && !lbp.inBag && !lbp.deaded)//  动画这时候变动会有中断的隐患
            {
                animObjs += 1;
                lbp.PlayAbnormalAnim(anbAnim, () => --animObjs);
            }
            // Null pkms are still added so that pkms[i] stays index-aligned with fxInfo[i] in
            // burnAnimEnd.
            pkms.Add(lbp);
        }
        Action burnAnimEnd = () =>
        {
            for (int i = 0, len = pkms.Count; i < len; ++i)
            {
                LBattlePkm lbp = pkms[i];
                // Rechecked after the animations, because a pkm may have left the field or fainted
                // in between. Entries with zero damage are skipped.
                if (lbp != null && !lbp.inBag && !lbp.deaded && fxInfo[i].damage > 0)
                {
                    BOPFxInfo fxIf = fxInfo[i];
                    DmgInfo info = new DmgInfo();
                    info.dmgAmount = fxIf.damage;
                    info.dmgTypes.Add(fxIf.dmgType);
                    animObjs += 1;
                    lbp.ApplyDmgs(info, () => --animObjs);
                }
            }
            // The callback waits for the damage animations to finish and then for all pkm
            // animations to go idle.
            LogicHelper.WaitFor(() => animObjs == 0, 1,() => WaitForAllPkmAnims(callback));
        };

        LogicHelper.WaitFor(() => animObjs == 0, 1, () => WaitForAllPkmAnims(burnAnimEnd));
    }
    #endregion

    #region 强制切换精灵处理
    /// <summary>
    /// Starts with every player and removes each one who still has any pkm on the field, dead or
    /// alive. The players left are those with nothing on the field.
    /// </summary>
    public List<NetworkPlayer> GetForceEnterActionPlayer()
    {
        List<NetworkPlayer> ret = new List<NetworkPlayer>();
        ret.AddRange(playerList);
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (!tmp.inBag)
            {
                for (int j = ret.Count - 1; j >= 0; --j)
                {
                    if (tmp.playerId == ret[j])
                        ret.RemoveAt(j);
                }
            }
        }
        return ret;
    }
    /// <summary>
    /// Plays Dead on each fainted pkm still on the field, then reports through callback once all
    /// animations are idle.
    /// </summary>
    public void PlayDeadAnims(Action callback)
    {
        for (int i = 0, len = pkmList.Count; i < len; ++i)
        {
            LBattlePkm lbp = pkmList[i];
            if (lbp != null && lbp.deaded && !lbp.inBag)
                lbp.Play(PkmAnims.Dead);
        }
        WaitForAllPkmAnims(callback);
    }
    #endregion

    #region 选择随机精灵上阵
    /// <summary>
    /// Picks one living pkm on the field from the given side. Random.Range with int arguments
    /// excludes the upper bound, so the index is 0..n-1. With no candidates it returns null.
    /// </summary>
    public LBattlePkm GetGetRandomPkmInTeam(bool teamLeft)
    {
        List<LBattlePkm> result = new List<LBattlePkm>();
        int n = pkmList.Count;
        for (int i = 0; i < n; ++i)
        {
            LBattlePkm tmp = pkmList[i];
            if (tmp.teamLeft == teamLeft && !tmp.deaded && !tmp.inBag)
                result.Add(tmp);
        }
        n = result.Count;
        return n == 0 ? null : n == 1 ? result[0] : result[UnityEngine.Random.Range(0, n)];
    }
    #endregion
}
