/*
 * Keeps the room's player list in step between a host and its clients through legacy Unity
 * networkView RPCs. On top of that list it runs three request and reply exchanges: viewing another
 * player's pets, the host's ready check before a battle, and giving a pet to another player. Each
 * request stores a one-shot callback in a field and sends an RPC; the matching reply RPC invokes
 * that callback and clears it, so only one request of each kind is pending at a time. Team side,
 * mode and player state come from RoomMgr's static properties. Once AddThisPlayerNode has run, the
 * list also holds this player's own node.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;

/// <summary>
/// 房間內的網絡交互(在房間大廳內)
/// </summary>
public class RPCInRoom : MonoSingleton<RPCInRoom> {
    /// <summary>
    /// 除過自己，房間其它玩家數據
    /// </summary>
    List<PlayerNode> players = new List<PlayerNode>();
    /// <summary>
    /// 暫時用來計數房間內玩家狀態全部是否是已準備，每次發送自己的狀態都-1，自己的state==1的話-1
    /// </summary>
    int playerCounter;
    /// <summary>
    /// 緩存玩家準備送出去的禮物索引
    /// </summary>
    int cacheGift = -1;
    /// <summary>
    /// 査看指定玩家精靈
    /// </summary>
    System.Action<bool, List<PkmNode>> lookUpPlayer;
    /// <summary>
    /// 嘗試開始戰鬥失敗了
    /// </summary>
    System.Action<string> tryStartBattleFailed;
    /// <summary>
    /// 贈送精靈完成
    /// </summary>
    System.Action<bool, string> sendGiftFinish;
    /// <summary>
    /// 刷新房間人員數據
    /// </summary>
    public System.Action<List<PlayerNode>> refreshPlayers;
    /// <summary>
    /// 接收其它玩家贈送來的禮物
    /// </summary>
    public System.Action<NetworkPlayer, DaldedorData> tryReceiveGift;

    #region OverWrite Methods
    /// <summary>
	/// Mono回收
	/// </summary>
    void OnDestroy() {
        // Drops the singleton reference and every callback field together, so no reply arriving
        // later can reach handlers registered on this instance.
        _instance = null;
        this.refreshPlayers = null;
        this.lookUpPlayer = null;
        this.tryReceiveGift = null;
        this.tryStartBattleFailed = null;
        this.sendGiftFinish = null;
    }
    #endregion

    #region 獲取網絡交互數據
    /// <summary>
    /// 獲取自己的精靈部分信息
    /// </summary>
    public List<PkmNode> GetThisPkmNodes() {
        // Asks each of this player's pets for its PkmNode, in the order GetDaldedors returns them;
        // an empty party gives an empty list, which CanReadyForBattle treats as not ready.
        List<PkmNode> result = new List<PkmNode>();
        List<DaldedorData> pkms = DataManager.I.currData.GetDaldedors();
        for (int i = 0, max = pkms.Count; i < max; ++i) {
            result.Add(pkms[i].GetPkmNode());
        }
        pkms.Clear(); pkms = null;
        return result;
    }
    /// <summary>
    /// 字符串轉化為精靈數據
    /// </summary>
    public List<PkmNode> GetPkmNodes(string pkmStr) {
        // A null result, as from the JSON text null, becomes an empty list, so ReceivePkmNodes
        // hands its callback a list in that case too.
        List<PkmNode> read = JsonConvert.DeserializeObject<List<PkmNode>>(pkmStr);
        return read == null ? new List<PkmNode>() : read;
    }
    /// <summary>
    /// 獲取自己的精靈部分信息字符串
    /// </summary>
    public string GetThisPkmNodesStr() {
        List<PkmNode> pkms = this.GetThisPkmNodes();
        // GetThisPkmNodes always returns a new list, so this yields the JSON array that
        // SendPkmNodesToOther sends; an empty party serializes as [].
        return pkms == null ? string.Empty : JsonConvert.SerializeObject(pkms);
    }
    /// <summary>
    /// 獲取所有玩家數據（副本）
    /// </summary>
    public List<PlayerNode> GetPlayerNodes() {
        // The list is new but holds the same PlayerNode objects: callers may add or remove entries
        // without touching the room list, but changes to a node's fields are shared.
        List<PlayerNode> result = new List<PlayerNode>();
        result.AddRange(this.players);
        return result;
    }
    /// <summary>
    /// 獲取所有玩家數據長度
    /// </summary>
    public int GetPlayerNodeSize() {
        return this.players.Count;
    }
    /// <summary>
    /// 檢測指定玩家是否存在
    /// </summary>
    public bool HasPlayerNode(NetworkPlayer id) {
        // Matches on NetworkPlayer equality and stops at the first hit; both add paths update an
        // existing entry instead of adding a second one with the same id.
        for (int i = 0, max = this.players.Count; i < max; ++i) {
            PlayerNode tar = this.players[i];
            if (tar.id == id) { return true; }
        }
        return false;
    }
    /// <summary>
    /// 獲取指定玩家數據
    /// </summary>
    public PlayerNode GetPlayerNode(NetworkPlayer id) {
        // Returns the stored node itself, so ReceivePlayerStateOnServer and the add paths change
        // the list entry directly; null when the id is absent.
        for (int i = 0, max = this.players.Count; i < max; ++i) {
            PlayerNode tar = this.players[i];
            if (tar.id == id) { return tar; }
        }
        return null;
    }
    /// <summary>
    /// 獲取自己的基本數據
    /// </summary>
    public PlayerNode GetThisPlayerNode() {
        // Assembles a snapshot from current globals: this machine's NetworkPlayer, RoomMgr's state
        // and team side, the save's mType as the icon value, the party size and the player name.
        GameData gameData = DataManager.I.currData;
        PlayerNode result = new PlayerNode(
            Network.player, RoomMgr.state, RoomMgr.left, 
            (int)gameData.mType, gameData.GetDaldedorSize(), gameData.playerName
            );
        return result;
    }
    /// <summary>
    /// 強行將所有玩家狀態設置成準備戰鬥
    /// </summary>
    public void AllPlayersInBattle() {
        // State 4 is the value the disconnect handlers test to decide whether a battle must be
        // force-ended.
        for (int i = 0, max = this.players.Count; i < max; ++i) {
            this.players[i].state = 4;
        }
    }
    #endregion

    #region 清空房間內玩家數據
    /// <summary>
    /// 清空玩家數據
    /// </summary>
    public void CleanPlayerNodes() {
        // Only the local list is emptied; no RPC tells other players.
        this.players.Clear();
    }
    #endregion

    #region 玩家斷線監聽
    /// <summary>
    /// 房間內除了自己的其它玩家退出了
    /// </summary>
    private bool RemovePlayerNode(NetworkPlayer id) {
        // Removes at most one entry, the first match found scanning from the end; the bool tells
        // callers whether to refresh and broadcast.
        for (int i = this.players.Count - 1; i >= 0; --i) {
            PlayerNode p = this.players[i];
            if (p.id == id) {
                this.players.RemoveAt(i);
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 有玩家掉線（同時也會通知我們押該玩家斷線）
    /// </summary>
    void OnPlayerDisconnected(NetworkPlayer other) {
        // Unity raises this on the host when a client drops. Only if that client was in the list
        // does the host broadcast OtherPlayerExitRoom, buffered so players joining later also
        // remove that id, and refresh the UI with a copy of the list.
        if (this.RemovePlayerNode(other)) {//服務器收到的話要另外發RPC到房間其它所有人
            this.networkView.RPC("OtherPlayerExitRoom", RPCMode.OthersBuffered, other);
            if (this.refreshPlayers != null) {
                this.refreshPlayers(this.GetPlayerNodes());
            }

            Debug.Log("other.ipAddress" + other.ipAddress);
            // Passes false as ForceEndBattle's second argument, unlike OnDisconnectedFromServer,
            // which passes true after losing the host.
            if (RoomMgr.state == 4) {//斷線時如果正在戰鬥中那麽結束戰鬥
                MonoSingleton<LBattleMgr>.Instance.ForceEndBattle(Localization.Get("k5174"), false);
            }
        }
    }
    /// <summary>
    /// 和主機斷線了
    /// </summary>
    void OnDisconnectedFromServer(NetworkDisconnection error) {
        // Unity raises this on a client when its link to the host ends. In battle the battle
        // manager handles the exit; otherwise RoomMgr.DisconnectedFromServer does, and it returns
        // at once if RoomMgr.state is already below 0, as after ExitRoom.
        UDPSearch.Instance.CloseSearch();
        if (RoomMgr.state == 4) {//斷線時如果正在戰鬥中那麽結束戰鬥
            MonoSingleton<LBattleMgr>.Instance.ForceEndBattle(Localization.Get("k5175"), true);
        }
        else {
            MonoSingleton<RoomMgr>.Instance.DisconnectedFromServer();
        }
        // The UI callbacks, the pending gift index and the player list are reset, so the next room
        // starts from an empty list and no pending gift.
        this.refreshPlayers = null;
        this.tryReceiveGift = null;
        this.cacheGift = -1;
        this.CleanPlayerNodes();
    }
    /// <summary>
    /// 房間其它玩家退出了(主機廣播)
    /// </summary>
    [RPC]
    void OtherPlayerExitRoom(NetworkPlayer other) {
        // Clients run this from the host's buffered broadcast; an id not in the local list is
        // ignored.
        if (this.RemovePlayerNode(other)) {//其它玩家收到主機廣播的其它玩家退出了
            if (this.refreshPlayers != null) {
                this.refreshPlayers(this.GetPlayerNodes());
            }

            Debug.Log("other.ipAddress" + other.ipAddress);
            if (RoomMgr.state == 4) {//斷線時如果正在戰鬥中那麽結束戰鬥
                MonoSingleton<LBattleMgr>.Instance.ForceEndBattle(Localization.Get("k5174"), false);
            }
        }
    }
    #endregion

    #region 玩家列表刷新
    /// <summary>
    /// 添加自己的玩家數據
    /// </summary>
    public PlayerNode AddThisPlayerNode() {
        // Builds a fresh snapshot and either overwrites this player's existing entry in place or
        // appends it, so the list holds this player once; when an entry already existed, the
        // returned snapshot is a separate object from it.
        PlayerNode self = this.GetThisPlayerNode();
        PlayerNode node = this.GetPlayerNode(Network.player);
        if (node != null) { node.Copy(self); }
        else { this.players.Add(self); }
        return self;
    }
    /// <summary>
    /// 發送自己數據給房間其它人(主要是為了同步精靈數量)
    /// 保證新玩家進來後，房間內狀態的準確性
    /// </summary>
    public void SendPlayerNodeToOthers() {
        // Called after joining and from RoomMgr.SetState. OthersBuffered also stores the call so
        // players joining later receive it, which is how newcomers learn each player's pet count
        // and state. The team flag travels as an int, 0 for left.
        PlayerNode self = this.AddThisPlayerNode();
        this.networkView.RPC(
            "ReceiveOtherPlayerNode", RPCMode.OthersBuffered, 
            self.id, self.state, self.left ? 0 : 1, self.icon, self.pkmNum, self.nick);
    }
    /// <summary>
    /// 房間內其它玩家調用此方法來發送基本數據
    /// (受到數據的玩家如果是主機，那麽主機還要轉發數據給房間內的其它所有人)
    /// </summary>
    [RPC]
    void ReceiveOtherPlayerNode(NetworkPlayer other, int state, int left, int icon, int pkmNum, string nick) {
        // Turns the int team flag back into a bool, 0 meaning left: a node with left true is sent
        // as 0 and rebuilt as left true.
        PlayerNode p = new PlayerNode(other, state, left == 0, icon, pkmNum, nick);
        PlayerNode node = this.GetPlayerNode(other);

        // A known id is updated in place, so repeated buffered calls for one player replace its
        // data rather than adding duplicates.
        if (node != null) {
            node.Copy(p);
        } else {
            // When the host first hears of a player, it sends that player one
            // ReceiveOtherPlayerNode per node it already holds, its own included, addressed to
            // that player alone. The newcomer is added after the loop, so it is not sent its own
            // node.
            if (Network.isServer) {//只有當前主機需要轉發給所有人
                for (int i = 0, max = this.players.Count; i < max; ++i) {
                    node = this.players[i];
                    this.networkView.RPC(
                        "ReceiveOtherPlayerNode", other, 
                        node.id, node.state, node.left ? 0 : 1, node.icon, node.pkmNum, node.nick);
                }
            }

            this.players.Add(p);
        }

        if (this.refreshPlayers != null) {
            this.refreshPlayers(this.GetPlayerNodes());
        }
    }
    #endregion

    #region 查看玩家數據
    /// <summary>
    /// 嘗試獲取玩家數據
    /// </summary>
    public void TryGetPkmNodes(NetworkPlayer id, System.Action<bool, List<PkmNode>> callback) {
        // Only one lookup can be pending: a second call replaces the earlier callback, and the
        // first reply to arrive goes to the latest callback. Network.player is passed so the
        // target knows where to reply.
        this.lookUpPlayer = callback;
        this.networkView.RPC("SendPkmNodesToOther", id, Network.player);
    }
    /// <summary>
    /// 發送精靈數據給指定玩家
    /// </summary>
    [RPC]
    void SendPkmNodesToOther(NetworkPlayer other) {
        // Runs on the looked-up player and answers only the requester, with its party summary as
        // JSON.
        this.networkView.RPC("ReceivePkmNodes", other, this.GetThisPkmNodesStr());
    }
    /// <summary>
    /// 嘗試獲取到精靈數據(客戶端接收)
    /// </summary>
    [RPC]
    void ReceivePkmNodes(string pkmStr) {
        // The callback always receives true; a reply arriving when no lookup is pending is
        // dropped.
        if (this.lookUpPlayer != null) {
            this.lookUpPlayer(true, this.GetPkmNodes(pkmStr));
            this.lookUpPlayer = null;
        }
    }
    #endregion

    #region 準備戰鬥
    /// <summary>
    /// 是否可以開始戰鬥
    /// </summary>
    public bool CanReadyForBattle(out string error) {
        // Checks run in order and the first failure wins: no pets, too few entries in the list for
        // the mode, then every pet at 0 HP or less. For example, mode 2 needs at least 4 entries,
        // this player's own included.
        error = string.Empty;

        List<PkmNode> pkms = this.GetThisPkmNodes();
        if (pkms.Count == 0) {
            error = Localization.Get("k5176"); return false;
        }

        if (this.players.Count < RoomMgr.mode * 2) {
            error = Localization.Get("k5177"); return false;
        }

        bool isAllDead = true;
        for (int i = 0, max = pkms.Count; i < max; ++i) {
            if (pkms[i].curHp > 0) { isAllDead = false; break; }
        }
        if (isAllDead) {
            error = Localization.Get("k5178"); return false;
        }
        return true;
    }
    /// <summary>
    /// 獲取兩隊人數
    /// </summary>
    private void GetTeamMemberNum(out int left, out int right) {
        // Every node counts once, on the left side if its left flag is true and on the right
        // otherwise; the host's own node is included.
        left = 0; right = 0;

        for (int i = 0, size = this.players.Count; i < size; ++i) {
            if (this.players[i].left) { ++left; }
            else { ++right; }
        }
    }
    /// <summary>
    /// 在服務器上嘗試開始戰鬥(以便於同步整個房間),
    /// 此方法封裝GUI的按鈕點擊用於開始戰鬥
    /// 如果成功同步，那麽發送戰鬥初始化信息到客戶端
    /// </summary>
    public void TryStartBattleOnServer(Action<string> callback) {
        string error;
        // A failed local check reports through the callback at once and leaves no attempt pending.
        if (!this.CanReadyForBattle(out error)) {
            if (callback != null) { callback(error); }
            return;
        }
        // The stored callback also marks an attempt as in progress; ReceivePlayerStateOnServer
        // ignores replies while it is null. For example, 4 entries including the host set the
        // counter to 3, one for each other player.
        this.tryStartBattleFailed = callback;
        this.playerCounter = this.players.Count - 1;//除了主機自己，其它玩家計數器（首先需要判定是否都準備好了戰鬥）
        // RPCMode.Others asks every other connected player to report its state back to the host.
        this.networkView.RPC("SendPlayerStateToServer", RPCMode.Others);
    }
    /// <summary>
    /// 嘗試開始戰鬥成功，在主機的基礎上開始戰鬥，並且在房間內的其它玩家也同樣開始戰鬥
    /// </summary>
    private void TryStartBattleSuccessOnServer() {
        MonoSingleton<RPCInBattle>.Instance.StartBattle();
    }
    /// <summary>
    /// 客戶端發送數據到服務器上，表明自己是否準備好了能開始戰鬥
    /// </summary>
    [RPC]
    void SendPlayerStateToServer() {
        // Reports this player's current RoomMgr state and team to the host, with the team encoded
        // as 0 for left.
        this.networkView.RPC(
            "ReceivePlayerStateOnServer", RPCMode.Server, 
            Network.player, RoomMgr.state, RoomMgr.left ? 0 : 1);
    }
    /// <summary>
    /// 主機接收各玩家的狀態，並逐步計數，如果在規定的時間內，如果不是所有玩家都處於戰鬥準備中返回失敗，
    /// 回傳各自狀態，如果成功將播放2D界面的戰鬥過渡動畫，並初始化3D界面
    /// </summary>
    [RPC]
    void ReceivePlayerStateOnServer(NetworkPlayer id, int state, int left) {
        // With no attempt pending, the reply is only logged.
        if (this.tryStartBattleFailed != null) {
            PlayerNode node = this.GetPlayerNode(id);
            if (node != null) {
                // The host's copy of the sender's state and team is updated before the check, so
                // the list reflects the reply even when the attempt then fails.
                node.state = state;
                node.left = (left == 0);
                // Any state other than 1 fails the whole attempt at once and clears the callback,
                // so replies still in flight are logged and ignored.
                if (node.state != 1) {//如果有人沒有準備好，以下邏輯將不執行
                    this.tryStartBattleFailed(Localization.Get("k5179"));
                    this.tryStartBattleFailed = null;
                    return;
                }
                --this.playerCounter;
                // Reaching zero means every other player reported state 1. Team sizes across the
                // whole list must then match: 3 left and 1 right fails, 2 and 2 starts the battle.
                // The callback is cleared either way and is not called on success.
                if (this.playerCounter == 0) {
                    int leftTeam, rightTeam;
                    this.GetTeamMemberNum(out leftTeam, out rightTeam);
                    if (leftTeam != rightTeam) {
                        this.tryStartBattleFailed(Localization.Get("k5180"));
                    }
                    else {
                        this.TryStartBattleSuccessOnServer();
                    }
                    this.tryStartBattleFailed = null;
                }
            }
            else {
                Debug.LogWarning("the player is not in room : " + id.ipAddress);
            }
        }
        else {
            Debug.LogWarning("can not start battle : " + id.ipAddress);
        }
    }
    #endregion

    #region 贈送精靈
    /// <summary>
    /// 嘗試贈送指定精靈給其他玩家，指定玩家的IP信息在數據node中
    /// 如果成功那麽其它玩家端彈出提示對話框，讓玩家接受
    /// </summary>
    public void TrySendGiftToOtherPlayer(NetworkPlayer player, int gift, Action<bool, string> callback) {
        // Fails without sending when the target is not in the list, or while an earlier gift still
        // waits for its answer (cacheGift not -1).
        PlayerNode node = this.GetPlayerNode(player);
        if (node == null) {
            if (callback != null) { callback(false, Localization.Get("k5181")); }
            return;
        }
        if (this.cacheGift >= 0) {//上一個禮物還在等待回覆
            if (callback != null) { callback(false, Localization.Get("k5182")); }
            return;
        }
        DataManager dataM = DataManager.I;
        // gift must be a valid index into this player's pets. A clone is sent with status, sleep
        // counter and held item reset, while the original stays in the party until
        // ReceiveGiftSuccess removes it by this same cached index.
        DaldedorData pkm = dataM.currData.GetDaldedors()[gift].Clone();
        pkm.abnormal = AbnormalState.None;
        pkm.sleepCounter = 0;
        pkm.itemId = 0;
        this.cacheGift = gift;
        this.sendGiftFinish = callback;
        // Sent to the target alone, with this player's id so the target knows where to answer.
        this.networkView.RPC("ReceiveGift", node.id, Network.player, JsonConvert.SerializeObject(pkm));
    }
    /// <summary>
    /// 玩家接收到禮物數據，並檢驗是否可以接收，如果不能接收則返回數據，如果能接收
    /// 那麽通知HomeUI來顯示彈出框讓玩家判斷是否接收禮物(精靈)
    /// </summary>
    [RPC]
    void ReceiveGift(NetworkPlayer other, string pkm) {
        // Checks run in order, and each failure answers the sender with a code that
        // ReceiveGiftFailed turns into a message: 4 for an unknown sender, 0 while busy, 2 for
        // unreadable JSON, 3 when the pet has no database entry.
        PlayerNode node = this.GetPlayerNode(other);
        if (node == null) {//服務器只會發送給指定玩家
            this.networkView.RPC("ReceiveGiftFailed", other, 4);
            return;
        }
        // States 2 and 3 and an already open confirmation box all answer with code 0.
        if (RoomMgr.state == 3 || RoomMgr.state == 2) {//你正在戰鬥中 你正在交換中
            this.networkView.RPC("ReceiveGiftFailed", other, 0);
            return;
        }

        if (UISingleton<UIConfirmationBox>.Instance.root.activeSelf) {//已經有個窗口正在等待玩家判斷，當然不可能接受其他操作
            this.networkView.RPC("ReceiveGiftFailed", other, 0);
            return;
        }
        DaldedorData daldedor = JsonConvert.DeserializeObject<DaldedorData>(pkm);
        if (daldedor == null) {
            this.networkView.RPC("ReceiveGiftFailed", other, 2);
            return;
        }
        DaldedorDataInDB daldedorDB = daldedor.GetDatabase();
        if (daldedorDB == null) {
            this.networkView.RPC("ReceiveGiftFailed", other, 3);
            return;
        }
        //全部檢測通過，那麽通知HomeUI來顯示彈出框進行下一步操作
        if (this.tryReceiveGift != null) { this.tryReceiveGift(other, daldedor); }
        Debug.Log("tryReceiveGift, other.ipAddress = " + other.ipAddress);
    }
    /// <summary>
    /// 嘗試接收精靈成功
    /// </summary>
    public void TryReceiveGiftSuccess(NetworkPlayer id, DaldedorData pkm, System.Action callback) {
        // The pet is added and saving is awaited before the sender is told; the sender deletes its
        // copy only on that reply, so the pet is saved on this side before it leaves the other.
        DataManager dataM = DataManager.I;
        dataM.currData.CaptureDaldedor(pkm);
        System.Action trySaveGameFinish = () => {
            this.networkView.RPC("ReceiveGiftSuccess", id);
            if (callback != null) { callback(); }
        };
        dataM.TrySaveGameData(trySaveGameFinish);
    }
    /// <summary>
    /// 嘗試接收精靈失敗
    /// </summary>
    public void TryReceiveGiftFailed(NetworkPlayer id, int error) {
        // Puts this player back to state 0 and broadcasts it, then answers the sender with code 1
        // whatever value error holds.
        MonoSingleton<RoomMgr>.Instance.SetState(0, true);
        this.networkView.RPC("ReceiveGiftFailed", id, 1);
    }
    /// <summary>
    /// 精靈交換失敗
    /// </summary>
    [RPC]
    void ReceiveGiftFailed(int error) {
        // Codes 0 to 4 each map to their own message, and any other value gets a generic one. The
        // pending gift index is cleared in every case, so the sender keeps the pet and can try a
        // new gift.
        string info = string.Empty;
        switch (error) {
            case 0: info = Localization.Get("k5182"); break;
            case 1: info = Localization.Get("k5183"); break;
            case 2: info = Localization.Get("k5184"); break;
            case 3: info = Localization.Get("k5185"); break;
            case 4: info = Localization.Get("k5186"); break;
            default: info = Localization.Get("k5187"); break;
        }
        this.cacheGift = -1;
        if (this.sendGiftFinish == null) {
            Debug.LogWarning("[Error] " + info);
        } else {
            this.sendGiftFinish(false, info);
            this.sendGiftFinish = null;
        }
    }
    /// <summary>
    /// 精靈交換成功
    /// </summary>
    [RPC]
    void ReceiveGiftSuccess() {
        // A success reply that arrives with no gift pending changes nothing.
        if (this.cacheGift < 0) { return; }
        DataManager dataM = DataManager.I;
        // The pet's item is unequipped before the pet is removed from the party by the index
        // cached at send time; the success callback fires only after saving finishes.
        DaldedorData daldedor = dataM.currData.daldedors[this.cacheGift];
        daldedor.UnEquipItem();
        dataM.currData.daldedors.RemoveAt(this.cacheGift);
        this.cacheGift = -1;
        System.Action trySaveGameFinish = () => {
            if (this.sendGiftFinish != null) {
                this.sendGiftFinish(true, string.Empty);
                this.sendGiftFinish = null;
            }
        };
        dataM.TrySaveGameData(trySaveGameFinish);
    }
    #endregion
}
