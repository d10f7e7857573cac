/*
 * Finds, creates, joins and leaves network rooms, and holds the player's room state, battle mode
 * and team side in static properties that RPCInRoom reads. Rooms found by UDPSearch are merged
 * into a cache of CacheRoom entries identified by IP and port, and CheckRoomVersion compares a
 * room's extraMsg, of the form type+version, with the built-in version. Creating or joining
 * registers event listeners and starts the connection; the resulting event sets state to 0, picks
 * the team side (host left, joiner right), registers the player with RPCInRoom and reports through
 * a one-shot callback. PkmNode and PlayerNode are the small records RPCInRoom exchanges.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;

/// <summary>
/// 房間列表精靈數據
/// </summary>
[Serializable]
public class PkmNode {
    /// <summary>
    /// 精靈索引
    /// </summary>
    public int id;
    /// <summary>
    /// 精靈等級
    /// </summary>
    public int curLv;
    /// <summary>
    /// 當前血量
    /// </summary>
    public int curHp;
    /// <summary>
    /// 最大血量
    /// </summary>
    public int maxHp;
}
/// <summary>
/// 房間內玩家基本數據
/// </summary>
public class PlayerNode {
    /// <summary>
    /// 玩家ID
    /// </summary>
    public NetworkPlayer id { get; private set; }
    /// <summary>
    /// 玩家狀態
    /// </summary>
    public int state { get; set; }
    /// <summary>
    /// 是左方隊伍還是右方隊伍
    /// </summary>
    public bool left { get; set; }
    /// <summary>
    /// 頭像(BOY GIRL)
    /// </summary>
    public int icon { get; private set; }
    /// <summary>
    /// 精靈數量
    /// </summary>
    public int pkmNum { get; set; }
    /// <summary>
    /// 昵稱
    /// </summary>
    public string nick { get; private set; }
    /// <summary>
    /// 產生新的數據
    /// </summary>
    public PlayerNode(NetworkPlayer id, int state, bool left, int icon, int pkmNum, string nick) {
        this.id = id;
        this.state = state;
        this.left = left;
        this.icon = icon;
        this.pkmNum = pkmNum;
        this.nick = nick;
    }
    /// <summary>
    /// 從另一份數據複製
    /// </summary>
    /// <param name="other"></param>
    public void Copy(PlayerNode other) {
        // Overwrites every field, id included; the callers in RPCInRoom only pass a node with the
        // same id as the one being updated.
        id = other.id;
        state = other.state;
        left = other.left;
        icon = other.icon;
        pkmNum = other.pkmNum;
        nick = other.nick;
    }
}
/// <summary>
/// 緩存房間數據（連接房間時需要詢問IP端口等等信息）
/// </summary>
public class CacheRoom {
    /// <summary>
    /// 房間IP
    /// </summary>
    public string IP;
    /// <summary>
    /// 房間端口號
    /// </summary>
    public int port;
    /// <summary>
    /// 房間名字
    /// </summary>
    public string roomName;
    /// <summary>
    /// 房間描述，填寫是否是PVE模式，以及添加PVE作者名字
    /// </summary>
    public string roomDescribe;
    /// <summary>
    /// 房間是否併用密碼
    /// </summary>
    public bool bUsePW;
    /// <summary>
    /// 該房間最大人數（戰鬥人數最大為最大人數的一半）
    /// </summary>
    public int maxNum;
    /// <summary>
    /// 該房間當前人數
    /// </summary>
    public int currNum;
    /// <summary>
    /// 額外信息(GameType)，根據游戲模式不同而有所區別
    /// </summary>
    public string extraMsg;
    /// <summary>
    /// 構造房間數據
    /// </summary>
    /// <param name="p"></param>
    public CacheRoom(SearchNode p) {
        // Copies every field of the search result; a missing extraMsg is only logged, and
        // CheckRoomVersion later rejects such a room.
        this.IP = p.IP;
        this.port = p.port;
        this.roomName = p.roomName;
        this.roomDescribe = p.roomDescribe;
        this.bUsePW = p.bUsePW;
        this.maxNum = p.maxNum;
        this.currNum = p.currNum;
        this.extraMsg = p.extraMsg;
        if (string.IsNullOrEmpty(this.extraMsg)) {
            Debug.LogWarning("[Error] 記錄房間信息失敗, extraMsg == string.Empty");
        }
    }
    /// <summary>
    /// 指定搜索到的某個房間信息是否是否和緩存的房間信息是同一房間
    /// </summary>
    public override bool Equals(object obj) {
        // The cast to object makes this a plain reference null check, so the == overload below,
        // which reads both arguments' fields, is not chosen. Rooms and search results are equal
        // when IP and port match; name, counts and extraMsg are ignored.
        CacheRoom cacheRoom = obj as CacheRoom;
        if ((object)cacheRoom != null) {
            return cacheRoom.IP == this.IP && cacheRoom.port == this.port;
        }
        SearchNode searchNode = obj as SearchNode;
        if (searchNode != null) {
            return searchNode.IP == this.IP && searchNode.port == this.port;
        }
        // Any other object falls back to reference equality.
        return base.Equals(obj);
    }
    /// <summary>
    /// 這段代碼是為了上面重寫了Equals方法之後消除編譯器警告用的
    /// </summary>
    public override int GetHashCode() {
        return base.GetHashCode();
    }
    /// <summary>
    /// 檢測兩個房間信息是否相等
    /// </summary>
    public static bool operator ==(CacheRoom x, SearchNode y) {
        // Uses the same IP and port rule as Equals; both arguments are dereferenced, so neither
        // may be null.
        return x.IP == y.IP && x.port == y.port;
    }
    /// <summary>
    /// 檢測兩個房間信息是否不相等
    /// </summary>
    public static bool operator !=(CacheRoom x, SearchNode y) {
        return x.IP != y.IP || x.port != y.port;
    }
}





/// <summary>
/// 房間相關操作，如果查詢，創建，加入房間
/// </summary>
public class RoomMgr : MonoSingleton<RoomMgr> {
    /// <summary>
    /// 所有可用房間列表緩存
    /// </summary>
    List<CacheRoom> cacheRooms = new List<CacheRoom>();
    /// <summary>
    /// 玩家狀態
    /// </summary>
    public static int state { get; private set; }
    /// <summary>
    /// 戰鬥模式(1,2,3vs1,2,3)
    /// </summary>
    public static int mode { get; private set; }
    /// <summary>
    /// 在戰鬥中，玩家的隊伍是否是左邊那一隊
    /// 這裡如果是MultiTeam模式，那麽左邊實際上指二號位或者四號位
    /// </summary>
    public static bool left { get; private set; }
    /// <summary>
    /// 創一建房間結果
    /// </summary>
    System.Action<bool> createRoomEnd;
    /// <summary>
    /// 進入房間結果
    /// </summary>
    System.Action<bool> enterRoomEnd;
    /// <summary>
    /// 強制離開房間
    /// </summary>
    System.Action forceExitRoom;

    #region OverWrite Methods
    /// <summary>
	/// Mono初始化
	/// </summary>
    void Awake() {
        // mode starts at 1 (one against one) and state at -1, the out-of-room value that
        // DisconnectedFromServer tests.
        RoomMgr.mode = 1;
        RoomMgr.state = -1;
    }
    /// <summary>
	/// Mono回收
	/// </summary>
    void OnDestroy() {
        this.cacheRooms.Clear(); this.cacheRooms = null;
        this.forceExitRoom = null;
        _instance = null;
    }
    #endregion

    #region 搜索房間
    /// <summary>
    /// 獲取房間列表(獲取副本數據)
    /// </summary>
    public List<CacheRoom> GetRooms() {
        // The list is new, but the CacheRoom entries in it are shared.
        List<CacheRoom> result = new List<CacheRoom>();
        result.AddRange(this.cacheRooms);
        return result;
    }
    /// <summary>
    /// 清空房間列表
    /// </summary>
    public void CleanRooms() {
        this.cacheRooms.Clear();
    }
    /// <summary>
    /// 檢查指定索引房間的版本信息
    /// </summary>
    public bool CheckRoomVersion(int roomIndex) {
        // The index must be in range, and extraMsg must split on '+' into exactly two parts whose
        // second equals the built-in version. Example: "1+2.2.7" splits into "1" and "2.2.7" and
        // passes; "1" alone gives one part and fails.
        if (roomIndex >= 0 && roomIndex < this.cacheRooms.Count) {
            CacheRoom room = this.cacheRooms[roomIndex];
            if (!string.IsNullOrEmpty(room.extraMsg)) {
                string[] bufs = room.extraMsg.Split('+');
                if (bufs.Length == 2) {
                    bool right = ("2.2.7" == bufs[1]);
                    if (!right) { Debug.LogWarning("[Error] 版本不一致"); }
                    return right;
                }
                else { Debug.LogWarning("[Error] 檢測版本失敗, extraMsg.Length = " + bufs.Length); }
            }
            else { Debug.LogWarning("[Error] 檢測版本失敗, extraMsg == string.Empty, roomIndex = " + roomIndex); }
        }
        else { Debug.LogWarning("[Error] 房間列表越界, roomIndex = " + roomIndex); }
        return false;
    }
    /// <summary>
	/// 搜索房間（所有期望為游戲房間的遊戲房間）
	/// </summary>
    public void SearchRooms() {
        // Each search result either replaces the cached entry with the same IP and port at the
        // same index, keeping order stable for index-based calls such as EnterRoom, or is
        // appended. Rooms no longer found stay cached until CleanRooms.
        SearchNode[] searchLst = UDPSearch.Instance.searchNodeArr;
        for (int i = 0, max = searchLst.Length; i < max; ++i) {
            SearchNode searchNode = searchLst[i];
            bool find = false;//看看該房間是否已經在緩存中了
            for (int j = this.cacheRooms.Count - 1; j >= 0; --j) {
                CacheRoom cacheRoom = this.cacheRooms[j];
                if (cacheRoom == searchNode) {//如果房間已經在緩存中，那麽更新數據
                    Debug.LogWarning("[Info] 刷新已有房間信息");
                    this.cacheRooms.RemoveAt(j);
                    this.cacheRooms.Insert(j, new CacheRoom(searchNode));
                    find = true; break;
                }
            }
            if (!find) {//如果是之前未出現的房間，那麽創建一份緩存數據
                Debug.LogWarning("[Info] 記錄新出現的房間");
                this.cacheRooms.Add(new CacheRoom(searchNode));
            }
        }
        UDPSearch.Instance.SearchOfGame();
    }
    #endregion

    #region 進出房間
    /// <summary>
    /// 進入房間
    /// </summary>
    public void EnterRoom(int room, System.Action<bool> callback, System.Action forceExit) {
        // room must be a valid index into the cache. Both listeners are registered before
        // connecting so either outcome reaches this class, and each handler removes both.
        this.enterRoomEnd = callback;
        this.forceExitRoom = forceExit;
        CacheRoom cacheRoom = this.cacheRooms[room];
        EventManager.AddEventListener(NetworkEvent.OnConnectedToServer, this.EnterRoomSuccess);
        EventManager.AddEventListener(NetworkEvent.OnFailedToConnect, this.EnterRoomFailed);
        ConnectManager.Instance.Connect(cacheRoom.IP, cacheRoom.port, string.Empty);
    }
    /// <summary>
    /// 處理斷線
    /// </summary>
    public void DisconnectedFromServer() {
        // Returns at once when state is below 0, which ExitRoom and ForceClean set, so a
        // deliberate exit is not handled as a drop. Otherwise the game is saved first, and the
        // forced-exit callback runs only after saving finishes.
        if (RoomMgr.state < 0) { return; }
        DataManager.I.TrySaveGameData(
            () => {
                if (this.forceExitRoom != null) { this.forceExitRoom(); }
                this.ForceClean();
        });
    }
    /// <summary>
    /// 強行清除
    /// </summary>
    public void ForceClean() {
        // Resets to the out-of-room state -1 and empties the room cache; dropping the forced-exit
        // callback means a later disconnect does not call it again.
        this.forceExitRoom = null;
        RoomMgr.state = -1;
        this.CleanRooms();
    }
    /// <summary>
    /// 進入房間成功
    /// </summary>
    void EnterRoomSuccess(object sender, InfoEventArgs info) {
        // A joining client starts on the right team (left false) with state 0.
        // SendPlayerNodeToOthers then adds its own node and announces it, and the host answers
        // with the existing players; after that the cache of searched rooms is emptied.
        RoomMgr.state = 0;
        RoomMgr.left = false;
        MonoSingleton<RPCInRoom>.Instance.SendPlayerNodeToOthers();
        if (this.enterRoomEnd != null) { this.enterRoomEnd(true); this.enterRoomEnd = null; }
        this.cacheRooms.Clear();
        EventManager.RemoveEventListener(NetworkEvent.OnConnectedToServer, this.EnterRoomSuccess);
        EventManager.RemoveEventListener(NetworkEvent.OnFailedToConnect, this.EnterRoomFailed);
    }
    /// <summary>
    /// 進入房間失敗
    /// </summary>
    void EnterRoomFailed(object sender, InfoEventArgs info) {
        // The first event datum is read as a NetworkConnectionError for the log; the forced-exit
        // callback is dropped because no room was entered.
        Debug.LogWarning((NetworkConnectionError)info.datas[0]);
        if (this.enterRoomEnd != null) { this.enterRoomEnd(false); this.enterRoomEnd = null; }
        this.forceExitRoom = null;
        EventManager.RemoveEventListener(NetworkEvent.OnConnectedToServer, this.EnterRoomSuccess);
        EventManager.RemoveEventListener(NetworkEvent.OnFailedToConnect, this.EnterRoomFailed);
    }
    /// <summary>
	/// 退出房間
	/// </summary>
    public void ExitRoom() {
        // state is set to -1 before disconnecting, so any disconnect handling that reaches
        // DisconnectedFromServer returns early instead of treating this as a dropped connection.
        RoomMgr.state = -1;
        this.CleanRooms();
        ConnectManager.Instance.Disconnect();//且在反初始化網絡時會清除網絡交互信息
        RPCInRoom rpcInRoom = MonoSingleton<RPCInRoom>.Instance;
        rpcInRoom.refreshPlayers = null;
        rpcInRoom.tryReceiveGift = null;
        rpcInRoom.CleanPlayerNodes();
    }
    #endregion

    #region 創建房間
    /// <summary>
    /// 創建房間(mode:1 2 3，數字1相當於1vs1)
    /// </summary>
    public void CreateRoom(string name, System.Action<bool> callback, int mode = 1) {
        // extraMsg is the save's mType and the built-in version joined by '+', the form that
        // CheckRoomVersion expects.
        RoomMgr.mode = mode;
        this.createRoomEnd = callback;
        string extra = string.Format(
            "{0}+{1}", (int)DataManager.I.currData.mType, "2.2.7");
        UDPSearch.Instance.extraMsg = extra;
        Debug.LogWarning("[Info] 創建房間, extraMsg:[" + extra + "]");
        EventManager.AddEventListener(NetworkEvent.OnServerInitialized, this.ServerInitialized);
        ConnectManager cnMgr = ConnectManager.Instance;
        cnMgr.SetGameRoomMsg(name, string.Empty);
        // The host counts as one player, so it accepts 2*mode-1 connections: mode 1 allows 1 more
        // player, mode 3 allows 5. A false return from InitializeServer reports failure at once;
        // success arrives later through ServerInitialized.
        if (!cnMgr.InitializeServer(string.Empty, 2 * mode - 1, false)) { this.HandleCreateRoom(false); }
    }
    /// <summary>
    /// 創建房間成功
    /// </summary>
    void HandleCreateRoom(bool success) {
        // The host takes the left team and state 0 and adds its own node only to its local list;
        // clients learn of it when the host forwards the list to them. The listener is removed
        // whether or not a callback was waiting.
        if (this.createRoomEnd != null) {
            if (success) {
                RoomMgr.state = 0;
                RoomMgr.left = true;
                MonoSingleton<RPCInRoom>.Instance.AddThisPlayerNode();
            }
            this.createRoomEnd(success);
            this.createRoomEnd = null;
        }
        EventManager.RemoveEventListener(NetworkEvent.OnServerInitialized, this.ServerInitialized);
    }
    /// <summary>
    /// 服務器啟動成功
    /// </summary>
    void ServerInitialized(object sender, InfoEventArgs info) {
        this.HandleCreateRoom(true);
    }
    #endregion

    #region 玩家狀態
    /// <summary>
    /// 設置玩家狀態
    /// </summary>
    public void SetState(int _state, bool sendToOther = true) {
        // Updates the shared state; when sendToOther is true, SendPlayerNodeToOthers also
        // refreshes this player's own list entry and announces the new state.
        RoomMgr.state = _state;
        if (sendToOther) {
            MonoSingleton<RPCInRoom>.Instance.SendPlayerNodeToOthers();
        }
    }
    #endregion
}
