using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Main UI of the LanSys scene: the main page (create a room, search for rooms, leave), the room page
/// (the player list with ready, look-up and gift), and the creature page that lists a looked-up
/// party, or this player's own party with its bag items or as gift choices.
/// </summary>
public class UILanSystem : UISingleton<UILanSystem>
{
    /// <summary>
    /// Real seconds between the search request and reading the answers, which UDPSearch collects on its
    /// own thread as they come over the network.
    /// </summary>
    const float searchWait = 1f;

    [SerializeField]
    GameObject mainPage;
    [SerializeField]
    GameObject btnCreate;
    [SerializeField]
    GameObject btnSearch;
    [SerializeField]
    GameObject btnBack;
    [SerializeField]
    UIGrid searchGrid;
    [SerializeField]
    GameObject searchPrefab;

    [SerializeField]
    GameObject roomPage;
    [SerializeField]
    UILabel labRoomName;
    [SerializeField]
    GameObject btnExitRoom;
    [SerializeField]
    UIGrid playerGrid;
    [SerializeField]
    GameObject playerPrefab;

    [SerializeField]
    GameObject pkmPage;
    [SerializeField]
    UILabel labPkmTitle;
    [SerializeField]
    GameObject btnClosePkm;
    [SerializeField]
    UIGrid pkmGrid;
    [SerializeField]
    GameObject pkmPrefab;
    [SerializeField]
    UIGrid itemGrid;
    [SerializeField]
    GameObject itemPrefab;

    List<UISearchNode> searchNodes = new List<UISearchNode>();
    List<UIPlayerNode> playerNodes = new List<UIPlayerNode>();
    List<UIPkmNode> pkmNodes = new List<UIPkmNode>();
    List<UIItemNode> itemNodes = new List<UIItemNode>();

    /// <summary>The player the open gift page sends to.</summary>
    NetworkPlayer giftTarget;

    void Awake()
    {
        UIEventListener.Get(this.btnCreate).onClick = this.ClickBtnCreate;
        UIEventListener.Get(this.btnSearch).onClick = this.ClickBtnSearch;
        UIEventListener.Get(this.btnBack).onClick = this.ClickBtnBack;
        UIEventListener.Get(this.btnExitRoom).onClick = this.ClickBtnExitRoom;
        UIEventListener.Get(this.btnClosePkm).onClick = this.ClickBtnClosePkm;
    }

    void Start()
    {
        this.ShowMainPage();
    }

    new void OnDestroy()
    {
        RPCInRoom rpcInRoom = MonoSingleton<RPCInRoom>.Instance;
        if (rpcInRoom != null)
        {
            rpcInRoom.refreshPlayers = null;
            rpcInRoom.tryReceiveGift = null;
        }
        _instance = null;
    }

    #region Pages

    void ShowMainPage()
    {
        this.root.SetActive(true);
        this.mainPage.SetActive(true);
        this.roomPage.SetActive(false);
        this.pkmPage.SetActive(false);
        this.RefreshSearchList();
    }

    void ShowRoomPage()
    {
        this.root.SetActive(true);
        this.mainPage.SetActive(false);
        this.roomPage.SetActive(true);
        this.pkmPage.SetActive(false);

        RPCInRoom rpcInRoom = MonoSingleton<RPCInRoom>.Instance;
        rpcInRoom.refreshPlayers = this.RefreshPlayers;
        rpcInRoom.tryReceiveGift = this.TryReceiveGift;

        this.RefreshPlayers(rpcInRoom.GetPlayerNodes());
    }

    void RefreshSearchList()
    {
        List<CacheRoom> rooms = MonoSingleton<RoomMgr>.Instance.GetRooms();
        this.ModifyListSize(rooms.Count, this.searchNodes, this.searchGrid.gameObject, this.searchPrefab, null, null, true);
        for (int i = 0, max = rooms.Count; i < max; ++i)
        {
            CacheRoom room = rooms[i];
            this.searchNodes[i].UpdatePanel(null, room.roomName, room.currNum >= room.maxNum);
        }
        this.searchGrid.Reposition();
    }

    void RefreshPlayers(List<PlayerNode> players)
    {
        // A joining player learns the room's name from the host after the page is up.
        this.labRoomName.text = ConnectManager.Instance.roomName;
        this.ModifyListSize(players.Count, this.playerNodes, this.playerGrid.gameObject, this.playerPrefab, null, null, true);
        for (int i = 0, max = players.Count; i < max; ++i)
        {
            PlayerNode p = players[i];
            // State 1 is a player who is ready for battle.
            this.playerNodes[i].UpdatePanel(p.id, null, p.nick, p.pkmNum, p.state == 1);
        }
        this.playerGrid.Reposition();
    }

    /// <summary>
    /// Fills the creature page: each row gets the reset and gift buttons as asked; this player's own
    /// party also lists the bag items that can be used on it.
    /// </summary>
    void ShowPkmPage(string title, List<PkmNode> pkms, bool reset, bool gift, bool items)
    {
        this.pkmPage.SetActive(true);
        this.labPkmTitle.text = title;

        this.ModifyListSize(pkms.Count, this.pkmNodes, this.pkmGrid.gameObject, this.pkmPrefab, null, null, true);
        for (int i = 0, max = pkms.Count; i < max; ++i)
        {
            PkmNode pkm = pkms[i];
            string name = DaldedorMgr.Instance.GetDaldedorDataInDB(pkm.id).GetName();
            this.pkmNodes[i].UpdatePanel(null, i + 1, name, pkm.curLv, pkm.curHp, pkm.maxHp, null, reset, gift);
        }
        this.pkmGrid.Reposition();

        List<ItemData> itemDatas = new List<ItemData>();
        if (items)
        {
            Item.GetItemsInBattle(false, out itemDatas);
        }
        this.ModifyListSize(itemDatas.Count, this.itemNodes, this.itemGrid.gameObject, this.itemPrefab, null, null, true);
        for (int i = 0, max = itemDatas.Count; i < max; ++i)
        {
            ItemData itemData = itemDatas[i];
            Item item = itemData.Get();
            this.itemNodes[i].UpdatePanel(itemData.hashId, null, item.GetName(), itemData.amount, item.GetDesc());
        }
        this.itemGrid.Reposition();
    }

    void ShowSelfPkmPage()
    {
        this.ShowPkmPage(DataManager.I.currData.playerName,
            MonoSingleton<RPCInRoom>.Instance.GetThisPkmNodes(), true, false, true);
    }

    #endregion

    #region Main page

    void ClickBtnCreate(GameObject go)
    {
        MonoSingleton<RoomMgr>.Instance.CreateRoom(DataManager.I.currData.playerName, (success) =>
        {
            if (success)
            {
                this.ShowRoomPage();
            }
        });
    }

    void ClickBtnSearch(GameObject go)
    {
        base.StopAllCoroutines();
        base.StartCoroutine(this.Search());
    }

    /// <summary>
    /// RoomMgr.SearchRooms caches the answers to the last request and sends a new one, so it is called
    /// again once the answers had time to come.
    /// </summary>
    IEnumerator Search()
    {
        RoomMgr roomMgr = MonoSingleton<RoomMgr>.Instance;
        roomMgr.CleanRooms();
        roomMgr.SearchRooms();
        float until = Time.realtimeSinceStartup + searchWait;
        while (Time.realtimeSinceStartup < until)
        {
            yield return null;
        }
        roomMgr.SearchRooms();
        this.RefreshSearchList();
    }

    void ClickBtnBack(GameObject go)
    {
        UDPSearch.Instance.CloseSearch();
        MonoSingleton<RoomMgr>.Instance.CleanRooms();
        LoadSceneManager.Instance.LoadSceneByName(SceneName.Play);
    }

    public void TryToJoinRoom(UISearchNode node)
    {
        int index = this.searchNodes.IndexOf(node);
        RoomMgr roomMgr = MonoSingleton<RoomMgr>.Instance;
        if (!roomMgr.CheckRoomVersion(index))
        {
            return;
        }
        RPCInRoom rpcInRoom = MonoSingleton<RPCInRoom>.Instance;
        rpcInRoom.refreshPlayers = this.RefreshPlayers;
        rpcInRoom.tryReceiveGift = this.TryReceiveGift;
        roomMgr.EnterRoom(index, (success) =>
        {
            if (success)
            {
                this.ShowRoomPage();
            }
            else
            {
                this.ShowMainPage();
            }
        }, this.ForceToMainPage);
    }

    #endregion

    #region Room page

    void ClickBtnExitRoom(GameObject go)
    {
        MonoSingleton<RoomMgr>.Instance.ExitRoom();
        this.ShowMainPage();
    }

    void ClickBtnClosePkm(GameObject go)
    {
        this.pkmPage.SetActive(false);
    }

    /// <summary>
    /// On the host: asks every player whether they are ready; a refusal comes back as the text to show.
    /// </summary>
    public void StartBattle()
    {
        MonoSingleton<RPCInRoom>.Instance.TryStartBattleOnServer((error) =>
        {
            UISingleton<UIConfirmationBox>.Instance.Show(error);
        });
    }

    /// <summary>
    /// On a client: switches between ready (1) and not ready, and tells the room.
    /// </summary>
    public void ReadyForBattle()
    {
        if (RoomMgr.state == 1)
        {
            MonoSingleton<RoomMgr>.Instance.SetState(RoomStateType.Enter, true);
            return;
        }
        string error;
        if (!MonoSingleton<RPCInRoom>.Instance.CanReadyForBattle(out error))
        {
            UISingleton<UIConfirmationBox>.Instance.Show(error);
            return;
        }
        MonoSingleton<RoomMgr>.Instance.SetState(1, true);
    }

    public void LookUpPlayer(UIPlayerNode node)
    {
        if (node.id == Network.player)
        {
            this.ShowSelfPkmPage();
            return;
        }
        PlayerNode player = MonoSingleton<RPCInRoom>.Instance.GetPlayerNode(node.id);
        string title = player == null ? string.Empty : player.nick;
        MonoSingleton<RPCInRoom>.Instance.TryGetPkmNodes(node.id, (success, pkms) =>
        {
            if (success)
            {
                this.ShowPkmPage(title, pkms, false, false, false);
            }
        });
    }

    public void OpenSendGiftPanel(UIPlayerNode node)
    {
        this.giftTarget = node.id;
        this.ShowPkmPage(DataManager.I.currData.playerName,
            MonoSingleton<RPCInRoom>.Instance.GetThisPkmNodes(), false, true, false);
    }

    public void SendPkmGift(UIPkmNode node)
    {
        int gift = this.pkmNodes.IndexOf(node);
        MonoSingleton<RPCInRoom>.Instance.TrySendGiftToOtherPlayer(this.giftTarget, gift, (success, error) =>
        {
            this.pkmPage.SetActive(false);
            if (success)
            {
                // Sends the new creature count to the room, and shows it on this player's row.
                MonoSingleton<RoomMgr>.Instance.SetState(RoomMgr.state, true);
                this.RefreshPlayers(MonoSingleton<RPCInRoom>.Instance.GetPlayerNodes());
            }
            else
            {
                UISingleton<UIConfirmationBox>.Instance.Show(error);
            }
        });
    }

    /// <summary>
    /// Another player offers a creature: the player is busy exchanging (2) until the box is answered.
    /// </summary>
    void TryReceiveGift(NetworkPlayer other, DaldedorData pkm)
    {
        RPCInRoom rpcInRoom = MonoSingleton<RPCInRoom>.Instance;
        RoomMgr roomMgr = MonoSingleton<RoomMgr>.Instance;
        roomMgr.SetState(2, true);
        PlayerNode sender = rpcInRoom.GetPlayerNode(other);
        string msg = string.Format(Localization.Get("k8338"),
            sender == null ? string.Empty : sender.nick, pkm.GetDatabase().GetName(), pkm.level);
        UISingleton<UIConfirmationBox>.Instance.Show(msg, () =>
        {
            rpcInRoom.TryReceiveGiftSuccess(other, pkm, () =>
            {
                roomMgr.SetState(RoomStateType.Enter, true);
                this.RefreshPlayers(rpcInRoom.GetPlayerNodes());
            });
        }, () =>
        {
            rpcInRoom.TryReceiveGiftFailed(other, 1);
        });
    }

    /// <summary>
    /// Uses a bag item on this player's party through the bag's target picker, as the backpack does.
    /// </summary>
    public void UseItem(UIItemNode node)
    {
        List<ItemData> itemDatas = DataManager.I.currData.GetItems(node.id);
        if (itemDatas.Count == 0)
        {
            return;
        }
        ItemData itemData = itemDatas[0];
        GameUIControl.Instance.LoadUIToPoolNP(GameUIType.Backpack_SelectPanel, (go) =>
        {
            go.GetComponent<Panel_Backpack_SelectPanel>().Show(itemData);
        });
    }

    /// <summary>
    /// Restores one of this player's creatures to full HP and PP and saves.
    /// </summary>
    public void ResetPkmHpAndPP(UIPkmNode node)
    {
        int index = this.pkmNodes.IndexOf(node);
        List<DaldedorData> pkms = DataManager.I.currData.GetDaldedors();
        if (index < 0 || index >= pkms.Count)
        {
            return;
        }
        pkms[index].ResetHpAndPP();
        DataManager.I.TrySaveGameData(() =>
        {
            if (this.pkmPage.activeSelf)
            {
                this.ShowSelfPkmPage();
            }
        });
    }

    #endregion

    #region After a LAN battle

    /// <summary>
    /// The connection to the room is gone: back to the main page.
    /// </summary>
    public void ForceToMainPage()
    {
        MonoSingleton<RoomMgr>.Instance.CleanRooms();
        this.ShowMainPage();
    }

    public void ReopenRoomPanel()
    {
        this.ShowRoomPage();
    }

    /// <summary>
    /// The battle takes the screen: the rows are cleared and the panel hidden. Every player in the room is
    /// now in battle (4), so a lost player ends the battle.
    /// </summary>
    public void CleanAndHide()
    {
        MonoSingleton<RoomMgr>.Instance.SetState(4, false);
        MonoSingleton<RPCInRoom>.Instance.AllPlayersInBattle();
        this.ModifyListSize(0, this.pkmNodes, this.pkmGrid.gameObject, this.pkmPrefab, null, null, true);
        this.ModifyListSize(0, this.itemNodes, this.itemGrid.gameObject, this.itemPrefab, null, null, true);
        this.pkmPage.SetActive(false);
        this.root.SetActive(false);
    }

    #endregion
}
