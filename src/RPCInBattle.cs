/*
 * Runs a networked turn-based battle in which the server drives the turn logic and every peer
 * replays each step locally. The server chains steps through one shared barrier. SetSyncCallback
 * arms a countdown of playerSize together with a continuation. The server then runs a step itself
 * and sends the same step to the other peers by RPC, and each peer reports completion through
 * SyncCallbackInServer, so the continuation fires only after all peers finish. A battle moves from
 * collecting each player's team, through start animations and action collection, to a queue of
 * actions resolved one at a time with phase buff updates, then end-of-turn burn, poisoning and
 * forced entries, then the next turn. Player references inside actions and effect lists travel as
 * separate NetworkPlayer RPC arguments into temporary fields and are reattached by index after
 * JSON deserialization, so those RPCs must precede the one carrying the JSON.
 */
using LitJson;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RPCInBattle : MonoSingleton<RPCInBattle>
{
    /// <summary>
    /// Every player's team as LPkmData. On the server it is built from what each peer sends in
    /// SendPkmsToServer; on clients it is filled from the server's broadcast in AddPkmFromServer.
    /// </summary>
    private List<LPkmData> pkms = new List<LPkmData>();
    /// <summary>
    /// On the server this is the total number of team entries. On a client it is set from the
    /// server and then counted down by AddPkmFromServer, and reaching zero means every entry has
    /// arrived.
    /// </summary>
    private int pkmTotalSize;
    /// <summary>
    /// Server-side queue of actions for the current pass; ReceiveActionEnd sorts it and
    /// DequeueAction takes from the front.
    /// </summary>
    private List<LBattleAction> acList = new List<LBattleAction>();
    /// <summary>
    /// Barrier state: the continuation to run and the number of completion signals still expected,
    /// armed by SetSyncCallback and counted down by SyncCallback.
    /// </summary>
    private System.Action _syncCallback;
    private int _syncCounter;
    /// <summary>
    /// Decides what ProccessNextAction does once the queue is empty: end the turn after the chosen
    /// actions, start a new turn, or advance to the next turn after forced entries.
    /// </summary>
    private WhenAcListEmpty whenAcListEmpty;
    /// <summary>
    /// Forced skills registered by SetForceSkill; each player's entry is consulted once at every
    /// turn start.
    /// </summary>
    private List<LForceSkill> forceSkills = new List<LForceSkill>();
    /// <summary>
    /// The action currently being resolved; ApplyActionEnd, PlayDeadAnimsEnd, SetBattlePhase and
    /// GetLastSkillActioner all read it.
    /// </summary>
    private LBattleAction lastAc;
    private BattlePhase battlePhase;
    /// <summary>
    /// Number of completion signals each barrier waits for, one per peer including the server, read
    /// from RPCInRoom at battle start.
    /// </summary>
    private int playerSize;
    /// <summary>
    /// Single continuation slot for the current phase; every SetBattlePhase call overwrites it and
    /// SetBattlePhaseEnd runs it.
    /// </summary>
    private System.Action setPhaseEnd;
    /// <summary>
    /// Player references of the action being applied, received through SyncLastAcTempInfo: the
    /// actioner, the target, and the damage, buff and abnormal target lists, which ApplyAction
    /// matches by position.
    /// </summary>
    private NetworkPlayer tmpPlayer0;
    private NetworkPlayer tmpPlayer1;
    private List<NetworkPlayer> tmpPlayers0 = new List<NetworkPlayer>();
    private List<NetworkPlayer> tmpPlayers1 = new List<NetworkPlayer>();
    private List<NetworkPlayer> tmpPlayers2 = new List<NetworkPlayer>();
    /// <summary>
    /// Player references for burn and poisoning effect lists, filled by SyncBOPTempInfo and matched
    /// by position.
    /// </summary>
    private List<NetworkPlayer> tmpPlayers3 = new List<NetworkPlayer>();
    /// <summary>
    /// Server-only, with one holder per player created in ReceivePkmsOnServerEnd. It stores the
    /// references a client sends ahead of its chosen action; RPCs for a player without a holder are
    /// ignored.
    /// </summary>
    private Dictionary<NetworkPlayer, LBattleActionTemp> tmpDic = new Dictionary<NetworkPlayer, LBattleActionTemp>();

    /// <summary>
    /// Set while a skill is being applied and read by ApplyActionEnd to choose the follow-up steps;
    /// ProccessNextAction resets it to None before each skill.
    /// </summary>
    public SkillActionEndType skAcEndType { get; set; }

    /// <summary>
    /// Resets the temporary references before SyncLastAcTempInfo refills them, so entries from the
    /// previous action cannot shift the index matching of the next one.
    /// </summary>
    [RPC]
    private void CleanActionTempPlayers()
    {
        tmpPlayer0 = new NetworkPlayer();
        tmpPlayer1 = new NetworkPlayer();
        tmpPlayers0.Clear();
        tmpPlayers1.Clear();
        tmpPlayers2.Clear();
    }

    [RPC]
    private void SetTempActionerPlayer(NetworkPlayer p)
    {
        tmpPlayer0 = p;
    }

    [RPC]
    private void SetTempTargetPlayer(NetworkPlayer p)
    {
        tmpPlayer1 = p;
    }

    [RPC]
    private void AddTempDmgTargetPlayer(NetworkPlayer p)
    {
        // Appended in order, so the position here must match the entry's position in the action's
        // dmgTargets.
        tmpPlayers0.Add(p);
    }

    [RPC]
    private void AddTempBufTargetPlayer(NetworkPlayer p)
    {
        tmpPlayers1.Add(p);
    }

    [RPC]
    private void AddTempAbnTargetPlayer(NetworkPlayer p)
    {
        tmpPlayers2.Add(p);
    }

    /// <summary>
    /// Drops callbacks, empties and nulls the lists, and clears the _instance field inherited from
    /// MonoSingleton. Any later list access on this object would meet null lists.
    /// </summary>
    private void OnDestroy()
    {
        this.setPhaseEnd = null;
        this._syncCallback = null;
        this.pkms.Clear();
        this.pkms = null;
        this.acList.Clear();
        this.acList = null;
        this.forceSkills.Clear();
        this.forceSkills = null;
        this.lastAc = null;
        RPCInBattle._instance = null;
    }

    /// <summary>
    /// Arms the barrier so one signal is expected from each peer. It must be called before the
    /// guarded step starts, because the local step may signal before returning and would otherwise
    /// count against the previous barrier.
    /// </summary>
    private void SetSyncCallback(System.Action callback)
    {
        this._syncCounter = this.playerSize;
        this._syncCallback = callback;
    }

    [RPC]
    private void SyncCallback()
    {
        // Only the server counts; clients reach this by RPC. The continuation runs only when the
        // count is exactly zero, and extra signals drive it negative without running it again.
        // Example: with playerSize 2, the server signals (count 1), the client signals (count 0),
        // and the continuation runs.
        this._syncCounter--;
        if ((this._syncCounter == 0) && (this._syncCallback != null))
        {
            this._syncCallback();
        }
    }

    /// <summary>
    /// Completion signal for the barrier: handled directly on the server, or sent to the server by
    /// RPC on a client.
    /// </summary>
    private void SyncCallbackInServer()
    {
        if (Network.isServer)
        {
            this.SyncCallback();
        }
        else
        {
            base.networkView.RPC("SyncCallback", RPCMode.Server, new object[0]);
        }
    }

    public void CleanLists()
    {
        this.pkms.Clear();
        this.acList.Clear();
        this.forceSkills.Clear();
    }

    /// <summary>
    /// Server entry point; on clients the call does nothing. It resets per-battle state, then
    /// gathers every peer's team with the barrier continuing to ReceivePkmsOnServerEnd.
    /// </summary>
    public void StartBattle()
    {
        if (Network.isServer)
        {
            this.tmpDic.Clear();
            DmgScale.Reset();
            this.CleanLists();
            this.turns = 0;
            this.skAcEndType = SkillActionEndType.None;
            this.leftWinner = false;
            this.battlePhase = BattlePhase.None;
            this.playerSize = MonoSingleton<RPCInRoom>.Instance.GetPlayerNodeSize();
            this.SetSyncCallback(new System.Action(this.ReceivePkmsOnServerEnd));
            this.SendPkmsToServer();
            base.networkView.RPC("SendPkmsToServer", RPCMode.Others, new object[0]);
        }
    }

    [RPC]
    private void SendPkmsToServer()
    {
        UISingleton<UILanSystem>.Instance.CleanAndHide();
        List<DaldedorData> daldedors = DataManager.I.currData.GetDaldedors();
        int i = 0;
        for (int count = daldedors.Count; i < count; i++)
        {
            LPkmData data = new LPkmData();
            // Init receives the entry's position i in this peer's local list.
            data.Init(daldedors[i], i);
            // The server adds its own entries directly; a client serializes each one and tags it
            // with its own NetworkPlayer.
            if (Network.isServer)
            {
                this.AddPkmOnServer(Network.player, data);
            }
            else
            {
                base.networkView.RPC("ReceivePkmOnServer", RPCMode.Server, new object[] { Network.player, Newtonsoft.Json.JsonConvert.SerializeObject(data) });
            }
        }
        // The completion signal goes through LogicHelper.WaitFor rather than being sent inline,
        // after all of this peer's entry RPCs have been issued.
        LogicHelper.WaitFor(new System.Action(this.SyncCallbackInServer), 1);
    }

    [RPC]
    private void ReceivePkmOnServer(NetworkPlayer id, string str)
    {
        this.AddPkmOnServer(id, JsonConvert.DeserializeObject<LPkmData>(str));
    }

    private void AddPkmOnServer(NetworkPlayer id, LPkmData data)
    {
        data.SetPlayerId(id);
        this.pkms.Add(data);
    }

    /// <summary>
    /// Fixes the total, tells clients how many entries to expect, then numbers players per side.
    /// Each player's first entry on a side takes the next free scene index, and that player's later
    /// entries reuse it. Example: entries from A (left), B (right), A, C (left) get 0, 0, 0, 1.
    /// </summary>
    private void ReceivePkmsOnServerEnd()
    {
        this.pkmTotalSize = this.pkms.Count;
        // Sent before the entries below, so clients start their countdown from the full total.
        base.networkView.RPC("SetPkmTotalSize", RPCMode.Others, new object[] { this.pkmTotalSize });
        this.SetSyncCallback(new System.Action(this.RecevivePkmFromServerEnd));
        Dictionary<NetworkPlayer, int> leftSceneIndexes = new Dictionary<NetworkPlayer, int>();
        int leftCount = 0;
        Dictionary<NetworkPlayer, int> rightSceneIndexes = new Dictionary<NetworkPlayer, int>();
        int rightCount = 0;
        for (int i = 0; i < this.pkmTotalSize; i++)
        {
            LPkmData data = this.pkms[i];
            NetworkPlayer itor = data.GetPlayerId();

            // Also creates the per-player holder that later receives the references a client sends
            // with its action.
            if (!this.tmpDic.ContainsKey(itor))
            {
                this.tmpDic.Add(itor, new LBattleActionTemp());
            }

            // The side comes from the room's player node for this entry's owner.
            if (MonoSingleton<RPCInRoom>.Instance.GetPlayerNode(itor).left)
            {
                if (!leftSceneIndexes.ContainsKey(itor))
                {
                    leftSceneIndexes.Add(itor, leftCount);
                    data.sceneIndex = leftCount;
                    leftCount++;
                }
                else
                {
                    data.sceneIndex = leftSceneIndexes[itor];
                }
            }
            else if (!rightSceneIndexes.ContainsKey(itor))
            {
                rightSceneIndexes.Add(itor, rightCount);
                data.sceneIndex = rightCount;
                rightCount++;
            }
            else
            {
                data.sceneIndex = rightSceneIndexes[itor];
            }
            base.networkView.RPC("RecevivePkmFromServer", RPCMode.Others, new object[] { itor, Newtonsoft.Json.JsonConvert.SerializeObject(data) });
        }
        // The server already holds every entry, so it signals for itself at once; clients signal
        // from AddPkmFromServer.
        this.SyncCallback();
    }

    [RPC]
    private void SetPkmTotalSize(int size)
    {
        this.pkmTotalSize = size;
    }

    [RPC]
    private void RecevivePkmFromServer(NetworkPlayer id, string str)
    {
        this.AddPkmFromServer(id, JsonConvert.DeserializeObject<LPkmData>(str));
    }

    /// <summary>
    /// Example: with a total of 6, the sixth received entry brings the count to 0 and signals the
    /// server. SetPkmTotalSize must have set the count first.
    /// </summary>
    private void AddPkmFromServer(NetworkPlayer id, LPkmData data)
    {
        data.SetPlayerId(id);
        this.pkms.Add(data);
        this.pkmTotalSize--;
        if (this.pkmTotalSize == 0)
        {
            this.SyncCallbackInServer();
        }
    }

    /// <summary>
    /// All peers now hold the same entry list, so start animations run everywhere and action
    /// collection follows.
    /// </summary>
    private void RecevivePkmFromServerEnd()
    {
        this.SetSyncCallback(new System.Action(this.PlayBattleStartAnimsEnd));
        this.PlayBattleStartAnims();
        base.networkView.RPC("PlayBattleStartAnims", RPCMode.Others, new object[0]);
    }

    [RPC]
    private void PlayBattleStartAnims()
    {
        // Wraps each entry in an LBattlePkm; the order follows the server's broadcast order.
        List<LBattlePkm> list = new List<LBattlePkm>();
        int i = 0;
        for (int count = this.pkms.Count; i < count; i++)
        {
            list.Add(new LBattlePkm(this.pkms[i]));
        }
        MonoSingleton<LBattleMgr>.Instance.PlayBattleStartAnims(list, new System.Action(this.SyncCallbackInServer));
    }

    /// <summary>
    /// First action collection: every peer is asked to choose, and ReceiveActionEnd runs after one
    /// action per player has arrived.
    /// </summary>
    private void PlayBattleStartAnimsEnd()
    {
        this.SetSyncCallback(new System.Action(this.ReceiveActionEnd));
        this.StartAction();
        base.networkView.RPC("StartAction", RPCMode.Others, new object[0]);
    }

    [RPC]
    private void StartAction()
    {
        // LBattleMgr obtains this peer's action and hands it to StartActionEnd.
        MonoSingleton<LBattleMgr>.Instance.StartAction(new Action<LBattleAction>(this.StartActionEnd));
    }

    private void StartActionEnd(LBattleAction ac)
    {
        // The server queues its own action directly. A client first resets its holder on the
        // server, then sends each player reference in list order, and sends the JSON action last,
        // so the server can reattach the references by index when the action arrives.
        if (Network.isServer)
        {
            this.ReceiveAction(Network.player, ac);
        }
        else
        {
            base.networkView.RPC("CleanTmps", RPCMode.Server, new object[] { Network.player });

            if (ac.actioner != null)
                base.networkView.RPC("SetTmp0", RPCMode.Server, new object[] { Network.player, ac.actioner.GetPlayerId2() });

            if (ac.target != null)
                base.networkView.RPC("SetTmp1", RPCMode.Server, new object[] { Network.player, ac.target.GetPlayerId2() });

            for (int index = 0, imax = ac.dmgTargets.Count; index < imax; index++)
                base.networkView.RPC("AddTmps0", RPCMode.Server, new object[] { Network.player, ac.dmgTargets[index].GetPlayerId2() });

            for (int index = 0, imax = ac.bufTargets.Count; index < imax; index++)
                base.networkView.RPC("AddTmps1", RPCMode.Server, new object[] { Network.player, ac.bufTargets[index].GetPlayerId2() });

            for (int index = 0, imax = ac.abnTargets.Count; index < imax; index++)
                base.networkView.RPC("AddTmps2", RPCMode.Server, new object[] { Network.player, ac.abnTargets[index].GetPlayerId2() });

            base.networkView.RPC("ReceiveActionOnServer", RPCMode.Server, new object[] { Network.player, Newtonsoft.Json.JsonConvert.SerializeObject(ac) });
        }
    }

    [RPC]
    private void CleanTmps(NetworkPlayer id)
    {
        // Runs on the server before a client's reference RPCs; with no holder for the player,
        // nothing happens.
        if (this.tmpDic.ContainsKey(id))
            this.tmpDic[id].Clean();
    }

    [RPC]
    private void SetTmp0(NetworkPlayer id, NetworkPlayer id2)
    {
        if (this.tmpDic.ContainsKey(id))
            this.tmpDic[id].tmp0 = id2;
    }

    [RPC]
    private void SetTmp1(NetworkPlayer id, NetworkPlayer id2)
    {
        if (this.tmpDic.ContainsKey(id))
            this.tmpDic[id].tmp1 = id2;
    }

    [RPC]
    private void AddTmps0(NetworkPlayer id, NetworkPlayer id2)
    {
        if (this.tmpDic.ContainsKey(id))
            this.tmpDic[id].tmps0.Add(id2);
    }

    [RPC]
    private void AddTmps1(NetworkPlayer id, NetworkPlayer id2)
    {
        if (this.tmpDic.ContainsKey(id))
            this.tmpDic[id].tmps1.Add(id2);
    }

    [RPC]
    private void AddTmps2(NetworkPlayer id, NetworkPlayer id2)
    {
        if (this.tmpDic.ContainsKey(id))
            this.tmpDic[id].tmps2.Add(id2);
    }

    [RPC]
    private void ReceiveActionOnServer(NetworkPlayer id, string baStr)
    {
        LBattleAction ba = JsonConvert.DeserializeObject<LBattleAction>(baStr);
        // The references collected for this sender are written back by position, so no list in the
        // action may be longer than the matching holder list. Without a holder, the deserialized
        // values are kept.
        if(this.tmpDic.ContainsKey(id))
        {
            LBattleActionTemp temp = this.tmpDic[id];
            if (ba.actioner != null)
                ba.actioner.SetPlayerId2(temp.tmp0);

            if (ba.target != null)
                ba.target.SetPlayerId2(temp.tmp1);

            for (int index = 0, imax = ba.dmgTargets.Count; index < imax; index++)
                ba.dmgTargets[index].SetPlayerId2(temp.tmps0[index]);

            for (int index = 0, imax = ba.bufTargets.Count; index < imax; index++)
                ba.bufTargets[index].SetPlayerId2(temp.tmps1[index]);

            for (int index = 0, imax = ba.abnTargets.Count; index < imax; index++)
                ba.abnTargets[index].SetPlayerId2(temp.tmps2[index]);
        }
        this.ReceiveAction(id, ba);
    }

    /// <summary>
    /// Stamps the owner and queues the action. Each call is one barrier signal, so every player
    /// must contribute exactly one action or pass per collection.
    /// </summary>
    private void ReceiveAction(NetworkPlayer id, LBattleAction ba)
    {
        ba.SetPlayer(id);
        this.acList.Add(ba);
        this.SyncCallback();
    }

    /// <summary>
    /// Runs once every player has submitted: orders the queue with SortBattleAc and resolves it,
    /// ending the turn when the queue runs dry.
    /// </summary>
    private void ReceiveActionEnd()
    {
        this.acList.Sort(new SortBattleAc());
        this.whenAcListEmpty = WhenAcListEmpty.ToTurnEnd;
        this.ProccessNextAction();
    }

    /// <summary>
    /// Broadcasts the current action's player references to every peer, the server included, so
    /// ApplyAction on each peer reattaches identical references by index. It must run before
    /// ApplyAction and before the ReceiveApplyAction RPC.
    /// </summary>
    private void SyncLastAcTempInfo()
    {
        this.CleanActionTempPlayers();
        base.networkView.RPC("CleanActionTempPlayers", RPCMode.Others, new object[0]);
        if (this.lastAc.actioner != null)
        {
            this.SetTempActionerPlayer(this.lastAc.actioner.GetPlayerId2());
            base.networkView.RPC("SetTempActionerPlayer", RPCMode.Others, new object[] { this.lastAc.actioner.GetPlayerId2() });
        }
        if (this.lastAc.target != null)
        {
            this.SetTempTargetPlayer(this.lastAc.target.GetPlayerId2());
            base.networkView.RPC("SetTempTargetPlayer", RPCMode.Others, new object[] { this.lastAc.target.GetPlayerId2() });
        }
        for (int index = 0, imax = this.lastAc.dmgTargets.Count; index < imax; index++)
        {
            LeftPairTarget lpt = this.lastAc.dmgTargets[index];
            this.AddTempDmgTargetPlayer(lpt.GetPlayerId2());
            base.networkView.RPC("AddTempDmgTargetPlayer", RPCMode.Others, new object[] { lpt.GetPlayerId2() });
        }
        for (int index = 0, imax = this.lastAc.bufTargets.Count; index < imax; index++)
        {
            LeftPairTarget lpt = this.lastAc.bufTargets[index];
            this.AddTempBufTargetPlayer(lpt.GetPlayerId2());
            base.networkView.RPC("AddTempBufTargetPlayer", RPCMode.Others, new object[] { lpt.GetPlayerId2() });
        }
        for (int index = 0, imax = this.lastAc.abnTargets.Count; index < imax; index++)
        {
            LeftPairTarget lpt = this.lastAc.abnTargets[index];
            this.AddTempAbnTargetPlayer(lpt.GetPlayerId2());
            base.networkView.RPC("AddTempAbnTargetPlayer", RPCMode.Others, new object[] { lpt.GetPlayerId2() });
        }
    }

    /// <summary>
    /// Server loop step: takes the next queued action and resolves it inside the BeforeAction
    /// phase. Each resolved action eventually returns here through ApplyActionEnd, so the queue
    /// drains one action at a time.
    /// </summary>
    private void ProccessNextAction()
    {
        if (this.DequeueAction(out this.lastAc))
        {
            this.SetBattlePhase(BattlePhase.BeforeAction, delegate
            {
                // The outcome is computed only on the server; clients receive the resulting action
                // as JSON.
                this.lastAc.CaculateResult();
                if (lastAc.mainAction == MainAction.Skill)
                {
                    // Cleared so that ApplyActionEnd sees the end type set while this skill is
                    // applied, not the one left from an earlier skill.
                    skAcEndType = SkillActionEndType.None;
                }
                switch (lastAc.mainAction)
                {
                    case MainAction.Pass:
                        // A pass has nothing to show and no barrier, so it goes straight to the
                        // post-action steps.
                        this.ApplyActionEnd();
                        break;
                    case MainAction.Item:
                        // The item effect is applied here on the server when iteResult is set and
                        // both the item and the actioner's in-team entry exist; the action is then
                        // broadcast like a skill.
                        if (lastAc.iteResult)
                        {
                            Item item = MonoSingleton<ItemMgr>.Instance.GetItem(lastAc.itemId);
                            if (item != null)
                            {
                                LBattlePkm lbp = lastAc.actioner.GetBattlePkmInTeam();
                                if(lbp != null)
                                    item.ApplyUsingInBattle(lbp);
                            }
                        }
                        // The order matters: arm the barrier, send the references, apply locally,
                        // then send the action.
                        this.SetSyncCallback(new System.Action(this.ApplyActionEnd));
                        this.SyncLastAcTempInfo();
                        this.ApplyAction(lastAc);
                        base.networkView.RPC("ReceiveApplyAction", RPCMode.Others, new object[] { lastAc.GetPlayer(), Newtonsoft.Json.JsonConvert.SerializeObject(lastAc) });
                        break;
                    case MainAction.Skill:
                    case MainAction.Switch:
                    case MainAction.Enter:
                        this.SetSyncCallback(new System.Action(this.ApplyActionEnd));
                        this.SyncLastAcTempInfo();
                        this.ApplyAction(lastAc);
                        base.networkView.RPC("ReceiveApplyAction", RPCMode.Others, new object[] { lastAc.GetPlayer(), Newtonsoft.Json.JsonConvert.SerializeObject(lastAc) });
                        break;
                    default:
                        // An unknown action only logs a warning; no further step is scheduled.
                        Debug.LogWarning("[Error] error ac, lastAc.mainAction = " + lastAc.mainAction);
                        break;
                }
            });
        }
        else
        {
            // Empty queue: the next stage depends on which pass just drained it.
            switch (this.whenAcListEmpty)
            {
                case WhenAcListEmpty.ToPlayTurnCounterAnim:
                    this.PlayTurnCounterAnim();
                    break;
                case WhenAcListEmpty.ToTurnEnd:
                    Buff_BattleGroundMgr.Instance.RoundEnd();

                    this.SetBattlePhase(BattlePhase.TurnEnd, new System.Action(this.TurnEnd));
                    break;
                case WhenAcListEmpty.ToNextTurn:
                    this.NextTurn();
                    break;
            }
        }
    }

    /// <summary>
    /// Removes and returns the first queued action, or returns false with null when the queue is
    /// empty.
    /// </summary>
    private bool DequeueAction(out LBattleAction ba)
    {
        ba = null;
        if (this.acList.Count > 0)
        {
            ba = this.acList[0];
            this.acList.RemoveAt(0);
            return true;
        }
        return false;
    }

    private void SetBattlePhaseEnd()
    {
        if (this.setPhaseEnd != null)
        {
            this.setPhaseEnd();
        }
    }

    /// <summary>
    /// Stores the phase and its continuation, but ends the battle instead if a side has lost, in
    /// which case the continuation never runs. BeforeAction and AfterAction update buffs only for a
    /// skill user still in the team, while TurnBegin and TurnEnd update every pkm in the scene.
    /// Either way, all peers then wait for animations, refresh HP bar icons and wait for deaths
    /// before the continuation runs. Other phases, and actions that are not skills, continue at
    /// once.
    /// </summary>
    private void SetBattlePhase(BattlePhase newPhase, System.Action callback)
    {
        this.battlePhase = newPhase;
        if (this.HasWinnerOrLoser())
        {
            this.HandleWhinnerOrLoser();
            return;
        }
        // Stored before any step below, because the chain ends in SetBattlePhaseEnd, which reads
        // this slot.
        this.setPhaseEnd = callback;
        switch (this.battlePhase)
        {
            case BattlePhase.AfterAction:
            case BattlePhase.BeforeAction:
                if (((this.lastAc != null) && (this.lastAc.mainAction == MainAction.Skill)) && (this.lastAc.actioner != null))
                {
                    LBattlePkm battlePkmInTeam = this.lastAc.actioner.GetBattlePkmInTeam();
                    if (battlePkmInTeam != null)
                    {
                        battlePkmInTeam.UpdateBuffs(this.battlePhase);
                        this.SetSyncCallback(new System.Action(this.WaitForAllPkmAnimsEnd));
                        this.WaitForAllPkmAnims();
                        base.networkView.RPC("WaitForAllPkmAnims", RPCMode.Others, new object[0]);
                        return;
                    }
                }
                this.SetBattlePhaseEnd();
                break;

            case BattlePhase.TurnEnd:
            case BattlePhase.TurnBegin:
                {
                    // Buff updates run on the server for every pkm in the scene; null entries are
                    // skipped.
                    List<LBattlePkm> pkmsInScene = MonoSingleton<LBattleMgr>.Instance.GetPkmsInScene();
                    for (int i = 0, iMax = pkmsInScene.Count; i < iMax; i++)
                    {
                        LBattlePkm pkm = pkmsInScene[i];
                        if (pkm != null)
                        {
                            pkm.UpdateBuffs(this.battlePhase);
                        }
                    }
                    this.SetSyncCallback(new System.Action(this.WaitForAllPkmAnimsEnd));
                    this.WaitForAllPkmAnims();
                    base.networkView.RPC("WaitForAllPkmAnims", RPCMode.Others, new object[0]);
                }
                break;

            default:
                this.SetBattlePhaseEnd();
                break;
        }
    }

    [RPC]
    private void WaitForAllPkmAnims()
    {
        MonoSingleton<LBattleMgr>.Instance.WaitForAllPkmAnims(new System.Action(this.SyncCallbackInServer));
    }

    [RPC]
    private void UpdateAllPkmIconsUnderHPBar()
    {
        MonoSingleton<LBattleMgr>.Instance.UpdateAllPkmIconsUnderHPBar(new System.Action(this.SyncCallbackInServer));
    }

    /// <summary>
    /// Second link of the phase chain: refresh HP bar icons on all peers, then wait for deaths.
    /// </summary>
    private void WaitForAllPkmAnimsEnd()
    {
        this.SetSyncCallback(new System.Action(this.UpdateAllPkmIconsUnderHPBarEnd));
        this.UpdateAllPkmIconsUnderHPBar();
        base.networkView.RPC("UpdateAllPkmIconsUnderHPBar", RPCMode.Others, new object[0]);
    }

    /// <summary>
    /// Last link: once every peer reports no pending deaths, the stored phase continuation runs.
    /// </summary>
    private void UpdateAllPkmIconsUnderHPBarEnd()
    {
        this.SetSyncCallback(new System.Action(this.SetBattlePhaseEnd));
        this.SyncWaitForAllPkmDead();
        base.networkView.RPC("SyncWaitForAllPkmDead", RPCMode.Others, new object[0]);
    }

    [RPC]
    private void SyncWaitForAllPkmDead()
    {
        MonoSingleton<LBattleMgr>.Instance.WaitForAllPkmDead(new System.Action(this.SyncCallbackInServer));
    }

    /// <summary>
    /// Replaces each player reference in the action, by position, with the temporary values from
    /// SyncLastAcTempInfo. Null entries are skipped but still use up their index. LBattleMgr then
    /// shows the action, and the peer signals when done.
    /// </summary>
    private void ApplyAction(LBattleAction ba)
    {
        if (ba.actioner != null)
            ba.actioner.SetPlayerId2(this.tmpPlayer0);

        if (ba.target != null)
            ba.target.SetPlayerId2(this.tmpPlayer1);

        for(int index = 0, imax = ba.dmgTargets.Count; index < imax; index ++)
        {
            LeftPairTarget lpt = ba.dmgTargets[index];
            if (lpt != null)
                lpt.SetPlayerId2(this.tmpPlayers0[index]);
        }
        for (int index = 0, imax = ba.bufTargets.Count; index < imax; index++)
        {
            LeftPairTarget lpt = ba.bufTargets[index];
            if (lpt != null)
                lpt.SetPlayerId2(this.tmpPlayers1[index]);
        }
        for (int index = 0, imax = ba.abnTargets.Count; index < imax; index++)
        {
            LeftPairTarget lpt = ba.abnTargets[index];
            if (lpt != null)
                lpt.SetPlayerId2(this.tmpPlayers2[index]);
        }
        MonoSingleton<LBattleMgr>.Instance.ApplyAction(ba, new System.Action(this.SyncCallbackInServer));
    }

    [RPC]
    private void ReceiveApplyAction(NetworkPlayer id, string str)
    {
        // Client side of the broadcast; the temporary references must already have been set by
        // SyncLastAcTempInfo.
        LBattleAction ba = JsonConvert.DeserializeObject<LBattleAction>(str);
        if (ba != null)
            ba.SetPlayer(id);
        this.ApplyAction(ba);
    }

    /// <summary>
    /// Server step after an action has been shown. Skills branch on skAcEndType: damage and dodged
    /// damage update buffs for that event on the targets that are alive and not in the bag, then
    /// wait for animations. A buff result goes straight to the death stage, and a skip or a dodged
    /// buff goes straight to AfterAction. Items refresh HP bar icons without waiting; every other
    /// action goes straight to AfterAction.
    /// </summary>
    private void ApplyActionEnd()
    {
        // Shared ending: enter AfterAction and, if no side has lost, resolve the next queued
        // action.
        System.Action toAfterAction = delegate
        {
            this.SetBattlePhase(BattlePhase.AfterAction, delegate
            {
                if (this.HasWinnerOrLoser())
                {
                    this.HandleWhinnerOrLoser();
                    return;
                }
                this.ProccessNextAction();
            });
        };
        switch (this.lastAc.mainAction)
        {
            case MainAction.Skill:
                switch (this.skAcEndType)
                {
                    // None means no end type was set during application; only a warning is logged
                    // and no step follows.
                    case SkillActionEndType.None:
                        {
                            Debug.LogWarning("[Error] too fast ! some logic have been skiped ?");
                            break;
                        }

                    case SkillActionEndType.Damage:
                        for (int j = 0, jmax = this.lastAc.dmgTargets.Count; j < jmax; j++)
                        {
                            LeftPairTarget target = this.lastAc.dmgTargets[j];
                            if (target != null)
                            {
                                LBattlePkm battlePkmInTeam = target.GetBattlePkmInTeam();
                                if (((battlePkmInTeam != null) && !battlePkmInTeam.deaded) && (!battlePkmInTeam.inBag))
                                {
                                    battlePkmInTeam.UpdateBuffs(BattlePhase.AfterDamage);
                                }
                            }
                        }
                        this.SetSyncCallback(new System.Action(this.WaitForAllPkmAnimsEnd2));
                        this.WaitForAllPkmAnims();
                        base.networkView.RPC("WaitForAllPkmAnims", RPCMode.Others, new object[0]);
                        break;

                    case SkillActionEndType.Buff:
                        this.UpdateAllPkmIconsUnderHPBarEnd2();
                        break;

                    case SkillActionEndType.DodgeDamage:
                        for (int i = 0, imax = this.lastAc.dmgTargets.Count; i < imax; ++i)
                        {
                            LeftPairTarget target = this.lastAc.dmgTargets[i];
                            if (target != null)
                            {
                                LBattlePkm battlePkmInTeam = target.GetBattlePkmInTeam();
                                if (((battlePkmInTeam != null) && !battlePkmInTeam.deaded) && (!battlePkmInTeam.inBag))
                                {
                                    battlePkmInTeam.UpdateBuffs(BattlePhase.AfterDodge);
                                }
                            }
                        }
                        this.SetSyncCallback(new System.Action(this.WaitForAllPkmAnimsEnd2));
                        this.WaitForAllPkmAnims();
                        base.networkView.RPC("WaitForAllPkmAnims", RPCMode.Others, new object[0]);
                        break;

                    case SkillActionEndType.Skip:
                    case SkillActionEndType.DodgeBuff:
                        toAfterAction();
                        break;
                }
                break;

            case MainAction.Item:
                // Called with a null callback and never counted by the barrier, so AfterAction
                // starts without waiting for the icons.
                this.UpdateAllPkmIconsUnerHpBar();
                base.networkView.RPC("UpdateAllPkmIconsUnerHpBar", RPCMode.Others, new object[0]);
                toAfterAction();
                break;

            default:
                toAfterAction();
                break;
        }
    }

    [RPC]
    private void UpdateAllPkmIconsUnerHpBar()
    {
        MonoSingleton<LBattleMgr>.Instance.UpdateAllPkmIconsUnderHPBar(null);
    }

    /// <summary>
    /// Post-skill chain: animations, HP icons, death animations, then optional buff attachment and
    /// abnormal state, each step waiting for all peers.
    /// </summary>
    private void WaitForAllPkmAnimsEnd2()
    {
        this.SetSyncCallback(new System.Action(this.UpdateAllPkmIconsUnderHPBarEnd2));
        this.UpdateAllPkmIconsUnderHPBar();
        base.networkView.RPC("UpdateAllPkmIconsUnderHPBar", RPCMode.Others, new object[0]);
    }

    private void UpdateAllPkmIconsUnderHPBarEnd2()
    {
        this.SetSyncCallback(new System.Action(this.PlayDeadAnimsEnd));
        this.PlayDeadAnims();
        base.networkView.RPC("PlayDeadAnims", RPCMode.Others, new object[0]);
    }

    [RPC]
    private void PlayDeadAnims()
    {
        MonoSingleton<LBattleMgr>.Instance.PlayDeadAnims(new System.Action(this.SyncCallbackInServer));
    }

    /// <summary>
    /// After deaths, stop if a side has lost. Otherwise try to attach the skill's buff when
    /// bufResult is set, and wait for animations only if TryAttachBuff succeeds.
    /// </summary>
    private void PlayDeadAnimsEnd()
    {
        if(this.HasWinnerOrLoser())
        {
            this.HandleWhinnerOrLoser();
            return;
        }
        if (this.lastAc != null && this.lastAc.bufResult && this.lastAc.TryAttachBuff())
        {
            this.SetSyncCallback(new System.Action(this.WaitForAllPkmAnimsEnd3));
            this.WaitForAllPkmAnims();
            base.networkView.RPC("WaitForAllPkmAnims", RPCMode.Others, new object[0]);
        }
        else
        {
            this.UpdateAllPkmIconsUnderHPBarEnd3();
        }
    }

    private void WaitForAllPkmAnimsEnd3()
    {
        if (this.HasWinnerOrLoser())
        {
            this.HandleWhinnerOrLoser();
            return;
        }
        this.SetSyncCallback(new System.Action(this.UpdateAllPkmIconsUnderHPBarEnd3));
        this.UpdateAllPkmIconsUnderHPBar();
        base.networkView.RPC("UpdateAllPkmIconsUnderHPBar", RPCMode.Others, new object[0]);
    }

    /// <summary>
    /// Same pattern for the abnormal state: it waits only if abnResult is set and TrySetAbnState
    /// succeeds.
    /// </summary>
    private void UpdateAllPkmIconsUnderHPBarEnd3()
    {
        if (this.HasWinnerOrLoser())
        {
            this.HandleWhinnerOrLoser();
            return;
        }
        if(this.lastAc != null && this.lastAc.abnResult && this.lastAc.TrySetAbnState())
        {
            this.SetSyncCallback(new System.Action(this.WaitForAllPkmAnimsEnd4));
            this.WaitForAllPkmAnims();
            base.networkView.RPC("WaitForAllPkmAnims", RPCMode.Others, new object[0]);
        }
        else
        {
            UpdateAllPkmIconsUnderHPBarEnd4();
        }
    }

    private void WaitForAllPkmAnimsEnd4()
    {
        if (this.HasWinnerOrLoser())
        {
            this.HandleWhinnerOrLoser();
            return;
        }
        this.SetSyncCallback(new System.Action(this.UpdateAllPkmIconsUnderHPBarEnd4));
        this.UpdateAllPkmIconsUnderHPBar();
        base.networkView.RPC("UpdateAllPkmIconsUnderHPBar", RPCMode.Others, new object[0]);
    }

    /// <summary>
    /// End of the post-skill chain, with the same AfterAction ending as toAfterAction in
    /// ApplyActionEnd.
    /// </summary>
    private void UpdateAllPkmIconsUnderHPBarEnd4()
    {
        this.SetBattlePhase(BattlePhase.AfterAction, delegate
        {
            if(this.HasWinnerOrLoser())
            {
                this.HandleWhinnerOrLoser();
                return;
            }
            this.ProccessNextAction();
        });
    }

    /// <summary>
    /// The left side is checked first, so if left has lost, right wins even when right has also
    /// lost. Otherwise leftWinner is set true, which matters only when right has lost. Example:
    /// both sides lost gives true with leftWinner false.
    /// </summary>
    private bool HasWinnerOrLoser()
    {
        LBattleMgr instance = MonoSingleton<LBattleMgr>.Instance;
        bool left = instance.IsLoser(true);
        bool right = instance.IsLoser(false);
        if (left)
        {
            this.leftWinner = false;
            return true;
        }
        this.leftWinner = true;
        if (right)
        {
            return true;
        }
        return false;
    }

    private bool leftWinner;

    /// <summary>
    /// Sends 0 when left won and 1 otherwise, ending the battle on every peer.
    /// </summary>
    private void HandleWhinnerOrLoser()
    {
        this.EndBattle(this.leftWinner ? 0 : 1);
        base.networkView.RPC("EndBattle", RPCMode.Others, new object[] { this.leftWinner ? 0 : 1 });
    }

    /// <summary>
    /// Passes true when the winning side matches RoomMgr.left. Example: argument 0 with
    /// RoomMgr.left true passes true; the same argument with RoomMgr.left false passes false.
    /// </summary>
    [RPC]
    private void EndBattle(int leftWinner)
    {
        MonoSingleton<LBattleMgr>.Instance.EndBattle((leftWinner == 0) == RoomMgr.left);
    }

    /// <summary>
    /// Linear search that returns the first entry for the player, so a later duplicate is found
    /// only after the earlier ones are removed.
    /// </summary>
    private LForceSkill GetForceSkill(NetworkPlayer playerId)
    {
        for (int i = 0, iMax = this.forceSkills.Count; i < iMax; i++)
        {
            LForceSkill forceSkill = this.forceSkills[i];
            if (forceSkill.playerId == playerId)
            {
                return forceSkill;
            }
        }
        return null;
    }

    /// <summary>
    /// Starts a turn: counts it, logs the localized turn message on all peers, and enters TurnBegin
    /// with turnBegin as the continuation.
    /// </summary>
    private void PlayTurnCounterAnim()
    {
        System.Action turnBegin = new System.Action(() =>
        {
            if (this.HasWinnerOrLoser())
            {
                this.HandleWhinnerOrLoser();
                return;
            }
            // A new collection pass: each player must yield exactly one barrier signal, either
            // from a queued forced skill or pass, or from the action chosen through StartAction.
            this.acList.Clear();
            this.SetSyncCallback(new System.Action(this.ReceiveActionEnd));
            List<NetworkPlayer> players = MonoSingleton<LBattleMgr>.Instance.GetPlayers();
            for (int playerIndex = 0, iMax = players.Count; playerIndex < iMax; playerIndex++)
            {
                NetworkPlayer playerId = players[playerIndex];
                LBattlePkm actioner = MonoSingleton<LBattleMgr>.Instance.GetActioner(playerId);
                LForceSkill forceSkill = this.GetForceSkill(playerId);
                if (actioner != null)
                {
                    if (forceSkill != null)
                    {
                        // A forced skill applies only while the same bag slot is acting and
                        // lifeTime is above zero. Example: lifeTime 2 forces two turns (2 to 1,
                        // then 1 to 0); on the third turn the entry is removed and the player
                        // chooses freely.
                        if ((actioner.inBagIndex == forceSkill.inBagIndex) && (forceSkill.lifeTime > 0))
                        {
                            forceSkill.lifeTime--;
                            LBattleAction ba = new LBattleAction
                            {
                                mainAction = MainAction.Skill,
                                skillId = forceSkill.skillId,
                                actioner = actioner.GetLeftPairTarget()
                            };
                            ba.SetPlayer(playerId);
                            this.ReceiveAction(playerId, ba);
                        }
                        else
                        {
                            // Expired, or the actioner changed: drop the force and its buff, and
                            // let the player choose.
                            this.forceSkills.Remove(forceSkill);
                            forceSkill.CleanBuff();
                            if (playerId != Network.player)
                            {
                                // Only this player is asked to choose, unlike the first
                                // collection, which asks all peers.
                                base.networkView.RPC("StartAction", playerId, new object[0]);
                            }
                            else
                            {
                                this.StartAction();
                            }
                        }
                    }
                    else if (playerId != Network.player)
                    {
                        base.networkView.RPC("StartAction", playerId, new object[0]);
                    }
                    else
                    {
                        this.StartAction();
                    }
                }
                else
                {
                    // No actioner: any forced skill is discarded and the player passes.
                    if (forceSkill != null)
                    {
                        this.forceSkills.Remove(forceSkill);
                        forceSkill.CleanBuff();
                    }
                    LBattleAction ba = new LBattleAction
                    {
                        mainAction = MainAction.Pass
                    };
                    ba.SetPlayer(playerId);
                    this.ReceiveAction(playerId, ba);
                }
            }
        });
        this.turns++;
        this.SyncBattleMsgLog2(string.Format(Localization.Get("k5086"), this.turns));
        this.SetBattlePhase(BattlePhase.TurnBegin, turnBegin);
    }

    private int turns;

    /// <summary>
    /// Turn end continues through burn, poisoning and forced entries, unless a side has already
    /// lost.
    /// </summary>
    private void TurnEnd()
    {
        if (HasWinnerOrLoser())
        {
            this.HandleWhinnerOrLoser();
            return;
        }
        this.CheckBurn();
    }

    [RPC]
    private void CleanTempPlayer()
    {
        this.tmpPlayers3.Clear();
    }

    [RPC]
    private void AddTempPlayer(NetworkPlayer p)
    {
        this.tmpPlayers3.Add(p);
    }

    /// <summary>
    /// Sends each effect's player reference to all peers, the server included, ahead of the effect
    /// list itself, so PlayBurnAnims and PlayPoisoningAnims can reattach them by index.
    /// </summary>
    private void SyncBOPTempInfo(List<BOPFxInfo> list)
    {
        CleanTempPlayer();
        base.networkView.RPC("CleanTempPlayer", RPCMode.Others, new object[0]);
        for(int index = 0, imax = list.Count; index < imax; index++)
        {
            NetworkPlayer p = list[index].GetPlayerId2();
            AddTempPlayer(p);
            base.networkView.RPC("AddTempPlayer", RPCMode.Others, new object[] { p });
        }
    }

    /// <summary>
    /// Plays burn effects on all peers if there are any; otherwise, or once they finish, moves on
    /// to poisoning.
    /// </summary>
    private void CheckBurn()
    {
        List<BOPFxInfo> burnFxInfo = MonoSingleton<LBattleMgr>.Instance.GetBurnFxInfo();
        if (burnFxInfo.Count > 0)
        {
            this.SetSyncCallback(new System.Action(this.PlayBurnAnimsEnd));
            SyncBOPTempInfo(burnFxInfo);
            this.PlayBurnAnims(burnFxInfo);
            base.networkView.RPC("ReceivePlayBurnAnims", RPCMode.Others, new object[] { Newtonsoft.Json.JsonConvert.SerializeObject(burnFxInfo) });
        }
        else
        {
            CheckPoisoning();
        }
    }

    [RPC]
    private void ReceivePlayBurnAnims(string str)
    {
        PlayBurnAnims(Newtonsoft.Json.JsonConvert.DeserializeObject<List<BOPFxInfo>>(str));
    }

    /// <summary>
    /// The list must not be longer than tmpPlayers3 as filled by SyncBOPTempInfo.
    /// </summary>
    private void PlayBurnAnims(List<BOPFxInfo> list)
    {
        for(int index = 0, imax = list.Count; index < imax; index++)
        {
            list[index].SetPlayerId2(this.tmpPlayers3[index]);
        }
        MonoSingleton<LBattleMgr>.Instance.PlayBurnAnims(list, new System.Action(this.SyncCallbackInServer));
    }

    private void PlayBurnAnimsEnd()
    {
        this.CheckPoisoning();
    }

    private void CheckPoisoning()
    {
        // Same pattern as CheckBurn, continuing to CheckEnter.
        List<BOPFxInfo> poisoningFxInfo = MonoSingleton<LBattleMgr>.Instance.GetPoisoningFxInfo();
        if (poisoningFxInfo.Count > 0)
        {
            this.SetSyncCallback(new System.Action(this.PlayPoisoningAnimsEnd));
            SyncBOPTempInfo(poisoningFxInfo);
            this.PlayPoisoningAnims(poisoningFxInfo);
            base.networkView.RPC("ReceivePlayPoisoningAnims", RPCMode.Others, new object[] { Newtonsoft.Json.JsonConvert.SerializeObject(poisoningFxInfo) });
        }
        else
        {
            this.CheckEnter();
        }
    }

    [RPC]
    private void ReceivePlayPoisoningAnims(string str)
    {
        this.PlayPoisoningAnims(JsonConvert.DeserializeObject<List<BOPFxInfo>>(str));
    }

    private void PlayPoisoningAnims(List<BOPFxInfo> list)
    {
        for (int index = 0, imax = list.Count; index < imax; index++)
        {
            list[index].SetPlayerId2(this.tmpPlayers3[index]);
        }
        MonoSingleton<LBattleMgr>.Instance.PlayPoisoningAnims(list, new System.Action(this.SyncCallbackInServer));
    }

    private void PlayPoisoningAnimsEnd()
    {
        this.CheckEnter();
    }

    /// <summary>
    /// If some players must send a pkm in, every peer is asked: listed players get waiting 1 and
    /// the others 0, and the barrier runs RecevieForceEnterActionEnd once all have answered. With
    /// nobody listed, play goes straight to the next turn.
    /// </summary>
    private void CheckEnter()
    {
        List<NetworkPlayer> players = MonoSingleton<LBattleMgr>.Instance.GetForceEnterActionPlayer();
        if (players.Count > 0)
        {
            System.Func<NetworkPlayer, bool> func = delegate (NetworkPlayer id)
            {
                for (int j = 0, jMax = players.Count; j < jMax; j++)
                {
                    if (id == players[j])
                    {
                        return true;
                    }
                }
                return false;
            };
            this.SetSyncCallback(new System.Action(this.RecevieForceEnterActionEnd));
            List<NetworkPlayer> allPlayers = MonoSingleton<LBattleMgr>.Instance.GetPlayers();
            for (int i = 0, iMax = allPlayers.Count; i < iMax; i++)
            {
                NetworkPlayer player = allPlayers[i];
                int waiting = func(player) ? 1 : 0;
                if (player == Network.player)
                {
                    this.ForceEnterAction(waiting);
                }
                else
                {
                    base.networkView.RPC("ForceEnterAction", player, new object[] { waiting });
                }
            }
        }
        else
        {
            this.NextTurn();
        }
    }

    /// <summary>
    /// Guarded by a loser check. The empty-queue mode is set so that an empty queue leads into
    /// PlayTurnCounterAnim.
    /// </summary>
    private void NextTurn()
    {
        if (HasWinnerOrLoser())
        {
            this.HandleWhinnerOrLoser();
            return;
        }
        this.whenAcListEmpty = WhenAcListEmpty.ToPlayTurnCounterAnim;
        this.ProccessNextAction();
    }

    [RPC]
    private void ForceEnterAction(int waiting)
    {
        // LBattleMgr receives true for peers not marked waiting. Its result, possibly null, goes
        // to the server.
        MonoSingleton<LBattleMgr>.Instance.ForceEnterAction(waiting == 0, delegate (LBattleAction ba)
        {
            if (Network.isServer)
            {
                this.ForceEnterActionEnd(ba);
            }
            else
            {
                base.networkView.RPC("ForceEnterActionEndOnServer", RPCMode.Server, new object[] { Network.player, Newtonsoft.Json.JsonConvert.SerializeObject(ba) });
            }
        });
    }

    private void ForceEnterActionEnd(LBattleAction ba)
    {
        // A null answer is not queued but still counts as this peer's signal.
        if (ba != null)
        {
            acList.Add(ba);
        }
        this.SyncCallback();
    }

    [RPC]
    private void ForceEnterActionEndOnServer(NetworkPlayer id, string str)
    {
        // Stamps a client's answer with its sender and sets the actioner's reference to that
        // sender directly, since no reference RPCs precede this one.
        LBattleAction ba = JsonConvert.DeserializeObject<LBattleAction>(str);
        if (ba != null)
        {
            ba.SetPlayer(id);
            if (ba.actioner != null)
                ba.actioner.SetPlayerId2(id);
        }
        ForceEnterActionEnd(ba);
    }

    /// <summary>
    /// Resolves the queued entries without sorting; when the queue empties, NextTurn starts a new
    /// turn.
    /// </summary>
    private void RecevieForceEnterActionEnd()
    {
        this.whenAcListEmpty = WhenAcListEmpty.ToNextTurn;
        this.ProccessNextAction();
    }

    /// <summary>
    /// Server-side state pushes: each Sync method broadcasts only when called on the server. The
    /// matching receiver finds the pkm by player and bag index and does nothing if there is none.
    /// Enums travel as ints.
    /// </summary>
    public void SyncPkmAbnState(NetworkPlayer id, int inBagIndex, AbnormalState abnState)
    {
        if (Network.isServer)
        {
            base.networkView.RPC("RecevieSyncPkmAbnState", RPCMode.Others, new object[] { id, inBagIndex, (int)abnState });
        }
    }

    [RPC]
    private void RecevieSyncPkmAbnState(NetworkPlayer id, int inBagIndex, int abnState)
    {
        LBattlePkm pkmInBag = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(id, inBagIndex);
        if (pkmInBag == null)
            return;
        pkmInBag.SetAbnormalState((AbnormalState)abnState);
    }
    public void SyncPkmSleepCounter(NetworkPlayer id, int inBagIndex, int sleepCounter)
    {
        if (Network.isServer)
        {
            base.networkView.RPC("RecevieSyncPkmSleepCounter", RPCMode.Others, new object[] { id, inBagIndex, sleepCounter });
        }
    }

    [RPC]
    private void RecevieSyncPkmSleepCounter(NetworkPlayer id, int inBagIndex, int sleepCounter)
    {
        LBattlePkm pkmInBag = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(id, inBagIndex);
        if (pkmInBag == null)
            return;
        pkmInBag.SetSleepCounter(sleepCounter);
    }

    public void SyncPlayMdRank(NetworkPlayer id, int inBagIndex, MaskUVDir d, SkillMaskType s)
    {
        if (Network.isServer)
        {
            base.networkView.RPC("RecevieSyncPlayMdRank", RPCMode.Others, new object[] { id, inBagIndex, (int)d, (int)s });
        }
    }

    [RPC]
    private void RecevieSyncPlayMdRank(NetworkPlayer id, int inBagIndex, int d, int s)
    {
        LBattlePkm pkmInBag = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(id, inBagIndex);
        if (pkmInBag == null)
            return;
        pkmInBag.PlayMdRank((MaskUVDir)d, (SkillMaskType)s);
    }

    public void SyncPkmModifyRank(NetworkPlayer id, int inBagIndex, ModifyRanks mr)
    {
        if (Network.isServer)
        {
            base.networkView.RPC("RecevieSyncPkmModifyRank", RPCMode.Others, new object[] { id, inBagIndex, Newtonsoft.Json.JsonConvert.SerializeObject(mr) });
        }
    }

    [RPC]
    private void RecevieSyncPkmModifyRank(NetworkPlayer id, int inBagIndex, string str)
    {
        LBattlePkm pkmInBag = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(id, inBagIndex);
        if (pkmInBag == null)
            return;
        ModifyRanks mr = JsonConvert.DeserializeObject<ModifyRanks>(str);
        if (mr == null)
            return;
        pkmInBag.SetModifyRanks(mr);
    }

    public void SyncPkmActionAble(NetworkPlayer id, int inBagIndex, bool actionAble)
    {
        if (Network.isServer)
        {
            // Booleans are sent as 0 for true and 1 for false, and the receiver restores them with
            // == 0. Example: actionAble false sends 1, which is read back as false. The same
            // encoding is used for skill and switch ability.
            base.networkView.RPC("RecevieSyncPkmActionAble", RPCMode.Others, new object[] { id, inBagIndex, actionAble ?  0 : 1 });
        }
    }

    [RPC]
    private void RecevieSyncPkmActionAble(NetworkPlayer id, int inBagIndex, int actionAble)
    {
        LBattlePkm pkmInBag = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(id, inBagIndex);
        if (pkmInBag == null)
            return;
        pkmInBag.SetActionAble(actionAble == 0);
    }

    public void SyncPkmSkillAble(NetworkPlayer id, int inBagIndex, bool skillAble)
    {
        if (Network.isServer)
        {
            base.networkView.RPC("RecevieSyncPkmSkillAble", RPCMode.Others, new object[] { id, inBagIndex, skillAble ? 0 : 1 });
        }
    }

    [RPC]
    private void RecevieSyncPkmSkillAble(NetworkPlayer id, int inBagIndex, int skillAble)
    {
        LBattlePkm pkmInBag = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(id, inBagIndex);
        if (pkmInBag == null)
            return;
        pkmInBag.SetSkillAble(skillAble == 0);
    }

    public void SyncPkmSwitchAble(NetworkPlayer id, int inBagIndex, bool switchAble)
    {
        if (Network.isServer)
        {
            base.networkView.RPC("RecevieSyncPkmSwitchAble", RPCMode.Others, new object[] { id, inBagIndex, switchAble ? 0 : 1 });
        }
    }

    [RPC]
    private void RecevieSyncPkmSwitchAble(NetworkPlayer id, int inBagIndex, int switchAble)
    {
        LBattlePkm pkmInBag = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(id, inBagIndex);
        if (pkmInBag == null)
            return;
        pkmInBag.SetSwitchAble(switchAble == 0);
    }

    public void SyncPkmSkillTimes(NetworkPlayer id, int inBagIndex, int skillId, int times)
    {
        if (Network.isServer)
        {
            base.networkView.RPC("RecevieSyncPkmSkillTimes", RPCMode.Others, new object[] { id, inBagIndex, skillId, times });
        }
    }

    [RPC]
    private void RecevieSyncPkmSkillTimes(NetworkPlayer id, int inBagIndex, int skillId, int times)
    {
        LBattlePkm pkmInBag = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(id, inBagIndex);
        if (pkmInBag == null)
            return;
        pkmInBag.SetSkillTimes(skillId, times, false);
    }

    public void SyncPkmChangeSkill(NetworkPlayer id, int inBagIndex, int skillID, int attr)
    {
        if (Network.isServer)
        {
            base.networkView.RPC("RecevieSyncPkmChangeSkill", RPCMode.Others, new object[] { id, inBagIndex, skillID, attr });
        }
    }

    [RPC]
    private void RecevieSyncPkmChangeSkill(NetworkPlayer id, int inBagIndex, int skillId, int attr)
    {
        LBattlePkm pkmInBag = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(id, inBagIndex);
        if (pkmInBag == null)
            return;
        pkmInBag.changgeSkillAttr[skillId] = (BattleProp)attr;
    }

    public void SyncPkmChangeSkillBuff(NetworkPlayer id, int inBagIndex, int key, int skillID, int attr)
    {
        if (Network.isServer)
        {
            base.networkView.RPC("RecevieSyncPkmChangeSkillBuff", RPCMode.Others, new object[] { id, inBagIndex, key, skillID, attr });
        }
    }

    [RPC]
    public void RecevieSyncPkmChangeSkillBuff(NetworkPlayer id, int inBagIndex, int key, int skillID, int attr)
    {
        LBattlePkm pkmInBag = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(id, inBagIndex);
        if (pkmInBag == null)
            return;
        // Indexed by key first, then by skill id.
        pkmInBag.changeSkillAttrBuffList[key][skillID] = (BattleProp)attr;
    }

    /// <summary>
    /// Only broadcasts the new health to the other peers; the server's own copy is not changed
    /// here.
    /// </summary>
    public void SetHealth(NetworkPlayer playerId, int inBagIndex, int toHealth)
    {
        if (Network.isServer)
        {
            base.networkView.RPC("RecevieSetHealth", RPCMode.Others, new object[] { playerId, inBagIndex, toHealth });
        }
    }

    /// <summary>
    /// Sets every on-field entry to the integer mean health of all entries, with bag entries
    /// included in the sum. Example: 100 and 51 give 151 / 2 = 75. Fewer than two entries, a zero
    /// sum or a zero mean only log a warning.
    /// </summary>
    public void AverageHealth(List<LBattlePkm> pkms)
    {
        if (pkms == null || pkms.Count <= 1)
        {
            Debug.LogWarning("[Error]");
            return;
        }
        int sumHealth = 0;
        for (int i = 0, iMax = pkms.Count; i < iMax; i++)
        {
            sumHealth += pkms[i].health;
        }
        if (sumHealth == 0)
        {
            Debug.LogWarning("[Error]");
            return;
        }
        sumHealth /= pkms.Count;
        if (sumHealth == 0)
        {
            Debug.LogWarning("[Error]");
            return;
        }
        for (int i = 0, iMax = pkms.Count; i < iMax; i++)
        {
            LBattlePkm pkm = pkms[i];
            if (pkm != null && !pkm.inBag)
            {
                pkm.SetHealth(sumHealth);
                base.networkView.RPC("RecevieSetHealth", RPCMode.Others, new object[] { pkm.playerId, pkm.inBagIndex, sumHealth });
            }
        }
    }

    [RPC]
    private void RecevieSetHealth(NetworkPlayer playerId, int inBagIndex, int toHealth)
    {
        LBattlePkm pkmInBag = MonoSingleton<LBattleMgr>.Instance.GetPkmInBag(playerId, inBagIndex);
        // A pkm in the bag is left alone, matching AverageHealth, which changes only on-field
        // entries.
        if ((pkmInBag != null) && !pkmInBag.inBag)
        {
            pkmInBag.SetHealth(toHealth);
        }
    }

    /// <summary>
    /// Appends without checking for an existing entry of the same player; GetForceSkill uses the
    /// first one.
    /// </summary>
    public void SetForceSkill(NetworkPlayer playerId, int skillId, int inBagIndex, int lifeTime, int buffId)
    {
        LForceSkill item = new LForceSkill
        {
            playerId = playerId,
            skillId = skillId,
            inBagIndex = inBagIndex,
            lifeTime = lifeTime,
            buffId = buffId
        };
        this.forceSkills.Add(item);
    }

    /// <summary>
    /// Returns null unless the current action is a skill whose actioner is still in the team.
    /// </summary>
    public LBattlePkm GetLastSkillActioner()
    {
        if (((this.lastAc != null) && (this.lastAc.mainAction == MainAction.Skill))
            && (this.lastAc.actioner != null))
        {
            return this.lastAc.actioner.GetBattlePkmInTeam();
        }
        return null;
    }

    /// <summary>
    /// Logs locally and on the other peers; the side travels as 0 for left.
    /// </summary>
    public void SyncBattleMsgLog(bool teamLeft, string log)
    {
        BattleMsg.Log(teamLeft, log, null);
        base.networkView.RPC("RecevieSyncBattleMsgLog", RPCMode.Others, new object[] { teamLeft ? 0 : 1, log });
    }

    [RPC]
    private void RecevieSyncBattleMsgLog(int teamLeft, string log)
    {
        BattleMsg.Log(teamLeft == 0, log, null);
    }

    public void SyncBattleMsgLog2(string log)
    {
        BattleMsg.Log(log, null);
        base.networkView.RPC("RecevieSyncBattleMsgLog2", RPCMode.Others, new object[] { log });
    }

    [RPC]
    private void RecevieSyncBattleMsgLog2(string log)
    {
        BattleMsg.Log(log, null);
    }
}
