/*
 * Finds LAN game rooms over UDP alongside Unity networking. When a server starts it binds the
 * first free port of 8001 to 8003, and a background thread answers each SearchGame datagram with a
 * '#'-separated room record. A searching client sends SearchGame to those ports at the search
 * address while its own thread parses the replies into one SearchNode per IP and port. Only one
 * role's socket is open at a time, because creating either socket first closes both.
 */
using UnityEngine;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Collections;
using System.Collections.Generic;

public class UDPSearch : MonoBehaviour
{
    public static UDPSearch Instance { get; private set; }
    /// <summary>
    /// Returns a copy, so callers can iterate while replies keep arriving.
    /// </summary>
    public SearchNode[] searchNodeArr { get { return searchNodeList.ToArray(); } }
    /// <summary>
    /// Sent as the last field of every search reply.
    /// </summary>
    public string extraMsg { private get; set; }

    Thread recThread;
    UdpClient cliClient;
    UdpClient serClient;
    /// <summary>
    /// With stPort 8001 and maxServerNum 3, servers and searches use ports 8001, 8002 and 8003.
    /// </summary>
    int stPort, maxServerNum;

    int contPort;
    string contIP;
    IPAddress searchIPAddress;
    List<SearchNode> searchNodeList;

    #region Unity Event

    void Awake()
    {
        Instance = this;
        stPort = 8001;
        maxServerNum = 3;
        extraMsg = string.Empty;
        searchNodeList = new List<SearchNode>();
    }

    void Start()
    {
        EventManager.AddEventListener((int)Message.ServerInitialized, HandleServerInited);

        // The GAME_UDP_ADDRESS environment variable overrides the target; without it, searches go
        // to the broadcast address 255.255.255.255.
        searchIPAddress = IPAddress.Parse(Environment.GetEnvironmentVariable("GAME_UDP_ADDRESS") ?? IPAddress.Broadcast.ToString());
    }

    void OnDestroy()
    {
        Instance = null;
        ClearUDPClient();
    }

    #endregion

    #region Task Handle

    /// <summary>
    /// Clears earlier results; new ones fill in asynchronously as replies arrive.
    /// </summary>
    public void SearchOfGame()
    {
        searchNodeList.Clear();
        StartCoroutine(HandleSearch("SearchGame"));
    }

    /// <summary>
    /// Sends one datagram to each candidate port, one frame apart.
    /// </summary>
    IEnumerator HandleSearch(string msg)
    {
        if (cliClient == null)
        {
            yield return StartCoroutine(CreateCliClient());
        }

        int mPort = stPort;
        byte[] sendByte = Encoding.UTF8.GetBytes(msg);

        for (int i = 0; i < maxServerNum; ++i)
        {
            IPEndPoint iep = new IPEndPoint(searchIPAddress, mPort);
            cliClient.Send(sendByte, sendByte.Length, iep);
            mPort++;
            yield return null;
        }
    }

    void HandleServerInited(object sender, InfoEventArgs info)
    {
        // The server advertises its own Unity game address, not the UDP port.
        contIP = Network.player.ipAddress;
        contPort = Network.player.port;

        if (serClient == null)
        {
            StartCoroutine(CreateSerClient());
        }
    }

    void CreateThread(ThreadStart tStart)
    {
        recThread = new Thread(tStart);
        // A background thread does not keep the process alive on exit.
        recThread.IsBackground = true;
        recThread.Start();
    }

    #endregion

    #region IEnumerator Method

    IEnumerator CreateCliClient()
    {
        if (serClient != null)
        {
            ClearUDPClient();
            yield return new WaitForSeconds(0.1f);
        }

        // Port 0 lets the system pick a free local port for replies.
        cliClient = new UdpClient(0);
        cliClient.EnableBroadcast = true;

        CreateThread(ClientReceiveData);
    }

    IEnumerator CreateSerClient()
    {
        if (cliClient != null)
        {
            ClearUDPClient();
            yield return new WaitForSeconds(0.1f);
        }

        if (HandleCreateSerClient())
        {
            CreateThread(ServerReceiveData);
        }
        else
        {
            Debug.LogWarning("UdpClient对象创建失败，游戏不可能被搜索到。");
        }
    }

    /// <summary>
    /// Tries the ports in order, so a taken 8001 moves on to 8002; returns false only when all are
    /// taken.
    /// </summary>
    bool HandleCreateSerClient()
    {
        int mPort = stPort;
        for (int i = 0; i < maxServerNum; ++i)
        {
            try
            {
                serClient = new UdpClient(mPort);
            }
            catch
            {
                serClient = null;
                Debug.LogWarning("端口" + mPort + "已被使用。");
            }

            mPort++;

            if (serClient != null)
            {
                serClient.Ttl = 50;
                return true;
            }
        }
        return false;
    }

    #endregion

    /// <summary>
    /// Blocks on Receive in a loop. A reply with a bad number skips only that datagram, while any
    /// other exception ends the thread, including the one raised when ClearUDPClient closes the
    /// socket.
    /// </summary>
    void ClientReceiveData()
    {
        while (true)
        {
            try
            {
                IPEndPoint iep = null;
                byte[] recBytes = cliClient.Receive(ref iep);
                string recData = Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);

                string[] recStrArr = recData.Split('#');

                // Fields are: tag, IP, port, name, description, password flag, max, current,
                // extra. A '#' inside a room name or description shifts the fields after it.
                if (recStrArr.Length >= 9 && recStrArr[0] == "SearchReturn")
                {
                    string ip = recStrArr[1];
                    int port = Convert.ToInt32(recStrArr[2]);

                    if (ReceiveMsgCheck(ip, port))
                    {
                        SearchNode node = new SearchNode();

                        node.IP = ip;
                        node.port = port;
                        node.roomName = recStrArr[3];
                        node.roomDescribe = recStrArr[4];
                        // Matches the "True" text that bool formatting produces on the server.
                        node.bUsePW = recStrArr[5] == "True" ? true : false;
                        node.maxNum = Convert.ToInt32(recStrArr[6]);
                        node.currNum = Convert.ToInt32(recStrArr[7]);
                        node.extraMsg = recStrArr[8];

                        if (string.IsNullOrEmpty(node.extraMsg))
                        {
                            Debug.LogWarning("[Error] 客戶端接收房間信息失敗, extraMsg == string.Empty");
                        }
                        else
                        {
                            Debug.LogWarning("[Info] 客戶端接收到房間信息, extraMsg:[" + node.extraMsg + "]");
                        }

                        searchNodeList.Add(node);
                    }
                }
            }
            catch (FormatException) { continue; }
            catch (OverflowException) { continue; }
            catch 
            { 
                break;
            }
        }
    }

    /// <summary>
    /// Rejects a reply whose IP and port are already listed, so repeated replies add one entry.
    /// </summary>
    bool ReceiveMsgCheck(string ip, int port)
    {
        foreach (SearchNode node in searchNodeList)
        {
            if (node.IP == ip && node.port == port)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Answers only the exact SearchGame text, replying to the sender's endpoint.
    /// </summary>
    void ServerReceiveData()
    {
        while (true)
        {
            try
            {
                IPEndPoint iep = null;
                byte[] recBytes = serClient.Receive(ref iep);
                string recData = Encoding.UTF8.GetString(recBytes, 0, recBytes.Length);
                if (recData == "SearchGame")
                {
                    ConnectManager cm = ConnectManager.Instance;
                    StringBuilder sb = new StringBuilder();
                    // {ip}#{port}#{name}#{describe}#{pw}
                    sb.AppendFormat("SearchReturn#{0}#{1}#{2}#{3}#{4}#{5}#{6}#{7}",
                        contIP, contPort, cm.roomName, cm.roomDescribe, cm.bUsePW, cm.maxPlayerNum, cm.currPlayerNum, extraMsg);
                    Debug.LogWarning("[Info] 服務器發送房間信息, extraMsg:[" + extraMsg + "]");

                    byte[] sendBytes = Encoding.UTF8.GetBytes(sb.ToString());
                    serClient.Send(sendBytes, sendBytes.Length, iep);
                }
            }
            catch 
            { 
                break;
            }
        }
    }

    /// <summary>
    /// Closing a socket makes its blocking Receive throw, which ends that receive thread.
    /// </summary>
    void ClearUDPClient()
    {
        if (cliClient != null)
        {
            cliClient.Close();
            cliClient = null;
        }
        if (serClient != null)
        {
            serClient.Close();
            serClient = null;
        }
    }

    /// <summary>
    /// Also stops pending search coroutines, so no more queries are sent.
    /// </summary>
    public void CloseSearch()
    {
        ClearUDPClient();
        searchNodeList.Clear();

        StopAllCoroutines();
    }
}


public class SearchNode
{
    public string IP;
    public int port;
    public string roomName;
    public string roomDescribe;
    public bool bUsePW;
    public int maxNum;
    public int currNum;
    public string extraMsg;
}
