/*
 * Runs one Unity legacy-networking session as either host or client, tracking a connection state
 * and a roster of peers (id, port, IP) that every peer keeps. A host starts through
 * InitializeServer and a client through a Connect overload. The engine then calls the network
 * event handlers, which update the state and pass each event on through EventManager under a
 * Message code. The host sends the existing roster and the room data to each newcomer by RPC. Room
 * name and description must be set with SetGameRoomMsg before connecting, because it ignores calls
 * at any other time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(NetworkView))]
[RequireComponent(typeof(UDPSearch))]
[RequireComponent(typeof(SyncManager))]
public class ConnectManager : MonoBehaviour
{
    /// <summary>
    /// LostConnection is entered only when a client drops without calling Disconnect; the next
    /// successful connect or server start from that state clears the roster and reports a
    /// reconnect.
    /// </summary>
    enum ConnectState
    {
        Disconnected,
        Connecting,
        Connected,
        LostConnection,
    }

    /// <summary>
    /// Set false in Start and passed to every InitializeServer call.
    /// </summary>
    bool bUseNat;
    bool bUseSecurity;
    string mPassword;

    /// <summary>
    /// This peer's own player id, parsed from the string form of Network.player on each connect or
    /// server start.
    /// </summary>
    int rcID;
    ConnectState contState;
    /// <summary>
    /// Roster shared by all peers, filled through the AddPlayerToList RPC and trimmed through
    /// RemovePlayerFromList.
    /// </summary>
    List<ConnectNode> nodesList;

    #region Property Field
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; UDPSearch reads the room data through it.
    /// </summary>
    public static ConnectManager Instance { get; private set; }
    /// <summary>
    /// Counts the host as well: InitializeServer with 4 connections gives 5.
    /// </summary>
    public int maxPlayerNum { get; private set; }
    public int currPlayerNum { get; private set; }
    public bool isLostConnection { get { return contState == ConnectState.LostConnection; } }

    public string roomName { get; private set; }
    public string roomDescribe { get; private set; }
    public bool bUsePW { get; private set; }
    #endregion

    #region Unity Event
    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        // Keeps the session object alive across scene loads.
        DontDestroyOnLoad(gameObject);

        bUseNat = false;
        mPassword = string.Empty;
        contState = ConnectState.Disconnected;
        nodesList = new List<ConnectNode>();
    }

    void OnDestroy()
    {
        Instance = null;
        Disconnect();
    }

    #endregion

    #region Net Interface

    /// <summary>
    /// Acts only while Network.peerType is Disconnected, and returns false otherwise. A true result
    /// only means Unity accepted the start; the state stays Connecting until OnServerInitialized.
    /// </summary>
    public bool InitializeServer(string password, int connections, bool useSecurity)
    {
        if (Network.peerType == NetworkPeerType.Disconnected)
        {
            // An empty password means no password; this flag is what UDP search replies advertise.
            bUsePW = password != string.Empty;
            Network.incomingPassword = password;

            bUseSecurity = useSecurity;
            if (useSecurity)
            {
                // Called before InitializeServer so the server starts with security enabled.
                Network.InitializeSecurity();
            }

            // connections is the number of remote clients allowed, not counting the host.
            NetworkConnectionError error = Network.InitializeServer(connections, 0, bUseNat);
            if (error == NetworkConnectionError.NoError)
            {
                mPassword = password;
                maxPlayerNum = connections + 1;
                currPlayerNum = 1;

                contState = ConnectState.Connecting;
                return true;
            }
            else
            {
                Debug.LogWarning("服务器初始化出错，错误是：" + error);
                return false;
            }
        }
        return false;
    }

    /// <summary>
    /// Each Connect overload stores the password and marks Connecting at once; the outcome arrives
    /// later through OnConnectedToServer or OnFailedToConnect.
    /// </summary>
    public void Connect(string IP, int remotePort, string password)
    {
        mPassword = password;
        Network.Connect(IP, remotePort, password);

        contState = ConnectState.Connecting;
    }

    public void Connect(string GUID, string password)
    {
        mPassword = password;
        Network.Connect(GUID, password);

        contState = ConnectState.Connecting;
    }

    public void Connect(HostData hostData, string password)
    {
        mPassword = password;
        Network.Connect(hostData, password);

        contState = ConnectState.Connecting;
    }

    /// <summary>
    /// Setting Disconnected before Network.Disconnect makes the resulting OnDisconnectedFromServer
    /// skip the LostConnection branch.
    /// </summary>
    public void Disconnect()
    {
        roomName = string.Empty;
        roomDescribe = string.Empty;
        contState = ConnectState.Disconnected;
        Network.Disconnect();
    }

    /// <summary>
    /// Has effect only while disconnected; on a client these values are replaced later by
    /// SyncSomeMsg from the host.
    /// </summary>
    public void SetGameRoomMsg(string name, string describe)
    {
        if (contState == ConnectState.Disconnected)
        {
            roomName = name;
            roomDescribe = describe;
        }
    }

    #endregion

    #region Network Event

    void OnConnectedToServer()
    {
        // Parses the player's string form as an int; the result is this peer's roster id.
        rcID = Convert.ToInt32(Network.player.ToString());

        bool needRC = false;
        if (isLostConnection)
        {
            nodesList.Clear();
            needRC = true;
        }
        contState = ConnectState.Connected;

        // needRC goes to listeners as event data and is true only when this connect follows a lost
        // connection.
        EventManager.TriggerEvent((int)Message.ClientConnected, this, needRC);
    }

    /// <summary>
    /// Only a client that did not ask to disconnect enters LostConnection; its roster is kept and
    /// sorted by ascending player id.
    /// </summary>
    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        if (Network.isClient && contState != ConnectState.Disconnected)
        {
            contState = ConnectState.LostConnection;
            nodesList.Sort(ComparePlayer);
        }
        EventManager.TriggerEvent((int)Message.ClientDisconnectedFromServer, this, info);
    }

    void OnFailedToConnect(NetworkConnectionError error)
    {
        contState = ConnectState.Disconnected;
        EventManager.TriggerEvent((int)Message.ClientFailedToConnect, this, error);
    }

    /// <summary>
    /// Host side. It first replays each roster entry to the newcomer alone, then broadcasts the
    /// newcomer to all peers, the host included. Example: with the host (0) and client 1 listed,
    /// client 2 receives 0 and 1, then every peer adds 2.
    /// </summary>
    void OnPlayerConnected(NetworkPlayer player)
    {
        foreach (ConnectNode node in nodesList)
        {
            networkView.RPC("AddPlayerToList", player, node.playerID, node.playerPort, node.playerIP);
        }

        int pID = Convert.ToInt32(player.ToString());
        networkView.RPC("AddPlayerToList", RPCMode.All, pID, player.port, player.ipAddress);
        // Remote connections plus the host: two connections give 3.
        currPlayerNum = Network.connections.Length + 1;
        // Sent only to the newcomer, so its counts and room data match the host at join time.
        networkView.RPC("SyncSomeMsg", player, currPlayerNum, maxPlayerNum, bUseSecurity, roomName, roomDescribe);

        EventManager.TriggerEvent((int)Message.ServerPlayerConnected, this, player);
    }

    void OnPlayerDisconnected(NetworkPlayer player)
    {
        int pID = Convert.ToInt32(player.ToString());
        networkView.RPC("RemovePlayerFromList", RPCMode.All, pID);

        // Drops the buffered RPCs sent by the leaving player.
        Network.RemoveRPCs(player);
        currPlayerNum = Network.connections.Length;

        EventManager.TriggerEvent((int)Message.ServerPlayerDisconnected, this, player);
    }

    void OnServerInitialized()
    {
        rcID = Convert.ToInt32(Network.player.ToString());

        bool needRC = false;
        if (isLostConnection)
        {
            nodesList.Clear();
            needRC = true;
        }
        contState = ConnectState.Connected;
        // The host enters itself in the roster with id 0.
        nodesList.Add(new ConnectNode(0, Network.player.port, Network.player.ipAddress));

        EventManager.TriggerEvent((int)Message.ServerInitialized, this, needRC);
    }

    void OnFailedToConnectToMasterServer(NetworkConnectionError info)
    {
        EventManager.TriggerEvent((int)Message.MasterServerFailedToConnect, this, info);
    }

    void OnMasterServerEvent(MasterServerEvent msEvent)
    {
        EventManager.TriggerEvent((int)Message.MasterServerEvent, this, msEvent);
    }

    #endregion

    IEnumerator HandleReConnect()
    {
        yield return null;

        int count = 1;

        while (true)
        {
            ConnectNode node = nodesList[count];

            if (node.playerID == rcID)
            {
                Network.incomingPassword = mPassword;
                if (bUseSecurity)
                {
                    Network.InitializeSecurity();
                }
                Network.InitializeServer(maxPlayerNum - 1, node.playerPort, bUseNat);
            }
            else
            {
                Network.Connect(node.playerIP, node.playerPort, mPassword);
            }

            ++count;
            if (count >= nodesList.Count)
                break;
            
            yield return new WaitForSeconds(10);
        }

    }

    #region RPC

    [RPC]
    void AddPlayerToList(int id, int port, string ip)
    {
        nodesList.Add(new ConnectNode(id, port, ip));
    }

    /// <summary>
    /// Removes only the first entry with the id; the break is required because continuing a foreach
    /// after Remove would throw.
    /// </summary>
    [RPC]
    void RemovePlayerFromList(int id)
    {
        foreach (ConnectNode node in nodesList)
        {
            if (node.playerID == id)
            {
                nodesList.Remove(node);
                break;
            }
        }
    }

    /// <summary>
    /// Client-side copy of the host's counts, security flag and room data.
    /// </summary>
    [RPC]
    void SyncSomeMsg(int currNum, int maxNum, bool useSecurity, string rName, string rDescribe)
    {
        currPlayerNum = currNum;
        maxPlayerNum = maxNum;
        bUseSecurity = useSecurity;
        roomName = rName;
        roomDescribe = rDescribe;
    }

    #endregion

    /// <summary>
    /// Orders by ascending playerID: ids 3 and 1 return 1, equal ids return 0.
    /// </summary>
    int ComparePlayer(ConnectNode node1, ConnectNode node2)
    {
        if (node1.playerID > node2.playerID)
        {
            return 1;
        }
        else if (node1.playerID == node2.playerID)
        {
            return 0;
        }
        else
        {
            return -1;
        }
    }
}


/// <summary>
/// Roster entry whose values are fixed at construction.
/// </summary>
class ConnectNode
{
    public ConnectNode(int id, int port, string ip)
    {
        playerID = id;
        playerPort = port;
        playerIP = ip;
    }

    public int playerID { get; private set; }
    public int playerPort { get; private set; }
    public string playerIP { get; private set; }
}
