// Stands in for Unity's legacy networking between processes of this machine: the server listens on 127.0.0.1
// (TCP), clients connect with its password, and RPCs pass through the server, which runs, relays and buffers them
// as the engine does. Messages are read at the start of each frame, on the thread that runs the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }
    public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
    public enum NetworkConnectionError
    {
        CreateSocketOrThreadFailure = -2, AlreadyConnectedToAnotherServer = -1, NoError = 0, ConnectionFailed = 15,
        AlreadyConnectedToServer = 16, TooManyConnectedPlayers = 18, InvalidPassword = 23
    }
    public enum NetworkDisconnection { Disconnected = 19 }
    public enum MasterServerEvent { }

    public struct NetworkPlayer
    {
        internal int index;
        internal NetworkPlayer(int index) { this.index = index; }
        /// <summary>The address this peer knows for that player: its own, its server's, or on the server a client's.</summary>
        public string ipAddress { get { IPEndPoint ep = Network.EndPointOf(index); return ep == null ? string.Empty : ep.Address.ToString(); } }
        public int port { get { IPEndPoint ep = Network.EndPointOf(index); return ep == null ? 0 : ep.Port; } }
        public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
        public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
        public override bool Equals(object o) { return o is NetworkPlayer p && p.index == index; }
        public override int GetHashCode() { return index.GetHashCode(); }
        public override string ToString() { return index.ToString(); }
    }

    public struct NetworkViewID
    {
        internal int id;
        internal NetworkViewID(int id) { this.id = id; }
        public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
        public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
        public override bool Equals(object o) { return o is NetworkViewID v && v.id == id; }
        public override int GetHashCode() { return id; }
        public override string ToString() { return "AllocatedID: " + id; }
    }

    public sealed class HostData { }

    public static class Network
    {
        static NetworkPeerType _peerType;
        static int nextViewId;
        /// <summary>This peer's player index: 0 on the server, the one the server gave on a client.</summary>
        static int playerIndex;
        static int lastPlayerIndex;
        static TcpListener listener;
        /// <summary>A client's link to its server, and its connect while under way.</summary>
        static NetworkPeer server;
        static Task connecting;
        static string helloPassword;
        /// <summary>The server's links to its clients, those still to send their password included.</summary>
        static readonly List<NetworkPeer> clients = new List<NetworkPeer>();
        /// <summary>Buffered RPCs the server replays to each player who joins later, with their senders.</summary>
        static readonly List<KeyValuePair<int, byte[]>> buffered = new List<KeyValuePair<int, byte[]>>();
        static readonly List<Action> pending = new List<Action>();
        static DateTime lastFrame;

        public static NetworkPlayer player { get { return new NetworkPlayer(playerIndex); } }
        public static bool isServer { get { return _peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return _peerType == NetworkPeerType.Client; } }
        public static NetworkPeerType peerType { get { return _peerType; } }
        /// <summary>On the server its joined clients; on a client its server.</summary>
        public static NetworkPlayer[] connections
        {
            get
            {
                if (isClient) return new[] { new NetworkPlayer(0) };
                return clients.Where(c => c.joined).Select(c => new NetworkPlayer(c.index)).ToArray();
            }
        }
        public static string incomingPassword { get; set; } = "";
        public static int maxConnections { get; set; }

        public static void InitializeSecurity() { }

        /// <summary>Listens on 127.0.0.1 at that port (0: one the system gives); OnServerInitialized reaches every live script next frame.</summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (_peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            try
            {
                listener = new TcpListener(IPAddress.Loopback, listenPort);
                listener.Start();
            }
            catch (SocketException)
            {
                listener = null;
                return NetworkConnectionError.CreateSocketOrThreadFailure;
            }
            _peerType = NetworkPeerType.Server;
            maxConnections = connections;
            playerIndex = 0;
            lastPlayerIndex = 0;
            pending.Add(() => Broadcast("OnServerInitialized", null));
            return NetworkConnectionError.NoError;
        }

        /// <summary>Connects to a server on this machine; OnConnectedToServer or OnFailedToConnect follows in a later frame.</summary>
        public static NetworkConnectionError Connect(string ip, int remotePort, string password)
        {
            if (_peerType == NetworkPeerType.Server) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            if (_peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
            IPAddress address;
            if (!IPAddress.TryParse(ip, out address)) return ConnectAny();
            _peerType = NetworkPeerType.Connecting;
            server = new NetworkPeer(new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp));
            connecting = server.socket.ConnectAsync(address, remotePort);
            helloPassword = password ?? string.Empty;
            return NetworkConnectionError.NoError;
        }

        public static NetworkConnectionError Connect(string guid, string password) { return ConnectAny(); }
        public static NetworkConnectionError Connect(HostData hostData, string password) { return ConnectAny(); }

        /// <summary>No master server runs here to find a host by GUID or host data: the connection fails next frame.</summary>
        static NetworkConnectionError ConnectAny()
        {
            if (_peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToServer;
            pending.Add(() => Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
            return NetworkConnectionError.NoError;
        }

        /// <summary>Closes every link; this peer gets OnDisconnectedFromServer, the far ends see the link close.</summary>
        public static void Disconnect() { Disconnect(200); }
        public static void Disconnect(int timeout)
        {
            if (_peerType == NetworkPeerType.Disconnected) return;
            Close();
            Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        static void Close()
        {
            if (listener != null) listener.Stop();
            listener = null;
            if (server != null) server.Close();
            server = null;
            connecting = null;
            foreach (NetworkPeer c in clients) c.Close();
            clients.Clear();
            buffered.Clear();
            _peerType = NetworkPeerType.Disconnected;
            playerIndex = 0;
        }

        public static NetworkViewID AllocateViewID() { return new NetworkViewID(++nextViewId); }

        /// <summary>Forgets the buffered RPCs that player sent, so later joiners don't get them.</summary>
        public static void RemoveRPCs(NetworkPlayer playerToRemove)
        {
            buffered.RemoveAll(b => b.Key == playerToRemove.index);
        }

        /// <summary>The end point this peer knows for a player index, or null.</summary>
        internal static IPEndPoint EndPointOf(int index)
        {
            if (isServer)
            {
                if (index == 0) return (IPEndPoint)listener.LocalEndpoint;
                NetworkPeer c = clients.FirstOrDefault(p => p.joined && p.index == index);
                return c == null ? null : c.remote;
            }
            if (isClient)
            {
                if (index == playerIndex) return server.local;
                if (index == 0) return server.remote;
            }
            return null;
        }

        static void Broadcast(string message, object arg)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.live && go.activeInHierarchy) Engine.Send(go, message, arg);
        }

        /// <summary>At the start of each frame: what was set to happen next frame, then the messages that have come.</summary>
        internal static void RunPending()
        {
            if (pending.Count > 0)
            {
                var todo = pending.ToArray();
                pending.Clear();
                foreach (Action a in todo) a();
            }
            Pace();
            if (isServer) PollServer();
            else if (server != null) PollClient();
        }

        /// <summary>
        /// While linked to another peer (or connecting to one), a frame waits for messages (or the connection) up
        /// to the engine's frame time, so two hosts run at the game's pace side by side.
        /// </summary>
        static void Pace()
        {
            var links = clients.Where(c => c.joined).Select(c => c.socket).ToList();
            if (server != null && connecting == null) links.Add(server.socket);
            int wait = (int)(lastFrame.AddSeconds(Engine.Step) - DateTime.UtcNow).TotalMilliseconds;
            if (connecting != null && wait > 0) Task.WaitAny(new[] { connecting }, wait);
            else if (links.Count > 0 && wait > 0) Socket.Select(links, null, null, wait * 1000);
            lastFrame = DateTime.UtcNow;
        }

        static void PollServer()
        {
            while (listener != null && listener.Pending()) clients.Add(new NetworkPeer(listener.AcceptSocket()));
            foreach (NetworkPeer c in clients.ToArray())
            {
                var messages = new List<byte[]>();
                bool open = c.Read(messages);
                foreach (byte[] m in messages)
                {
                    if (!clients.Contains(c)) return;
                    if (c.joined) ServerRpc(c, m);
                    else Join(c, m);
                }
                if (open || !clients.Contains(c)) continue;
                c.Close();
                if (c.joined) Broadcast("OnPlayerDisconnected", new NetworkPlayer(c.index));
                clients.Remove(c);
            }
        }

        /// <summary>A new link's hello: refused on a wrong password or a full server, else welcomed with its player index and the buffered RPCs.</summary>
        static void Join(NetworkPeer c, byte[] m)
        {
            var r = new BinaryReader(new MemoryStream(m));
            NetworkConnectionError refusal = NetworkConnectionError.NoError;
            if (r.ReadByte() != NetworkPeer.Hello || r.ReadString() != incomingPassword) refusal = NetworkConnectionError.InvalidPassword;
            else if (clients.Count(p => p.joined) >= maxConnections) refusal = NetworkConnectionError.TooManyConnectedPlayers;
            if (refusal != NetworkConnectionError.NoError)
            {
                c.Send(NetworkPeer.Make(NetworkPeer.Refused, w => w.Write((int)refusal)));
                c.Close();
                clients.Remove(c);
                return;
            }
            c.index = ++lastPlayerIndex;
            c.joined = true;
            c.Send(NetworkPeer.Make(NetworkPeer.Welcome, w => w.Write(c.index)));
            foreach (var b in buffered) c.Send(b.Value);
            Broadcast("OnPlayerConnected", new NetworkPlayer(c.index));
        }

        /// <summary>An RPC from a client: passed on to its target, or run here and relayed to the other clients as its mode says.</summary>
        static void ServerRpc(NetworkPeer from, byte[] m)
        {
            NetworkViewID id;
            string name;
            int route;
            object[] args = ReadRpc(m, out id, out name, out route);
            if (route > 0)
            {
                NetworkPeer to = clients.FirstOrDefault(p => p.joined && p.index == route);
                if (to != null) to.Send(m);
                return;
            }
            if (route < 0)
            {
                RPCMode mode = (RPCMode)(-1 - route);
                if (mode != RPCMode.Server)
                    foreach (NetworkPeer c in clients.Where(p => p.joined && p != from).ToArray()) c.Send(m);
                if (mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered) buffered.Add(new KeyValuePair<int, byte[]>(from.index, m));
            }
            Deliver(id, name, args);
        }

        static void PollClient()
        {
            if (connecting != null)
            {
                if (!connecting.IsCompleted) return;
                bool failed = connecting.Exception != null || !server.socket.Connected;
                connecting = null;
                if (failed)
                {
                    FailConnect(NetworkConnectionError.ConnectionFailed);
                    return;
                }
                server.Bound();
                server.Send(NetworkPeer.Make(NetworkPeer.Hello, w => w.Write(helloPassword)));
            }
            NetworkPeer link = server;
            var messages = new List<byte[]>();
            bool open = link.Read(messages);
            foreach (byte[] m in messages)
            {
                if (server != link) return;
                if (m[0] == NetworkPeer.Welcome)
                {
                    playerIndex = BitConverter.ToInt32(m, 1);
                    _peerType = NetworkPeerType.Client;
                    Broadcast("OnConnectedToServer", null);
                }
                else if (m[0] == NetworkPeer.Refused)
                {
                    FailConnect((NetworkConnectionError)BitConverter.ToInt32(m, 1));
                    return;
                }
                else
                {
                    NetworkViewID id;
                    string name;
                    int route;
                    object[] args = ReadRpc(m, out id, out name, out route);
                    Deliver(id, name, args);
                }
            }
            if (open || server != link) return;
            if (_peerType == NetworkPeerType.Connecting)
            {
                FailConnect(NetworkConnectionError.ConnectionFailed);
                return;
            }
            // The scripts are told while this peer is still a client, as a lost connection finds them.
            Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
            Close();
        }

        static void FailConnect(NetworkConnectionError error)
        {
            Close();
            Broadcast("OnFailedToConnect", error);
        }

        static object[] ReadRpc(byte[] m, out NetworkViewID id, out string name, out int route)
        {
            var r = new BinaryReader(new MemoryStream(m));
            r.ReadByte();
            id = new NetworkViewID(r.ReadInt32());
            name = r.ReadString();
            route = r.ReadInt32();
            return (object[])NetworkPeer.ReadArg(r);
        }

        /// <summary>
        /// Sends an RPC as the engine does (to the server, which relays; from the server, to the clients),
        /// then runs it here for All, and for Server on the server. Not connected, All runs here alone.
        /// </summary>
        internal static void Send(NetworkViewID id, string name, RPCMode mode, object[] args)
        {
            if (isServer && mode != RPCMode.Server)
            {
                byte[] m = NetworkPeer.MakeRpc(id, name, -1 - (int)mode, args);
                foreach (NetworkPeer c in clients.Where(p => p.joined).ToArray()) c.Send(m);
                if (mode == RPCMode.OthersBuffered || mode == RPCMode.AllBuffered) buffered.Add(new KeyValuePair<int, byte[]>(0, m));
            }
            if (isClient) server.Send(NetworkPeer.MakeRpc(id, name, -1 - (int)mode, args));
            if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && isServer)) Deliver(id, name, args);
        }

        /// <summary>Sends an RPC to one player (through the server from a client); to this player it runs here.</summary>
        internal static void Send(NetworkViewID id, string name, NetworkPlayer target, object[] args)
        {
            if (target.index == playerIndex)
            {
                Deliver(id, name, args);
                return;
            }
            byte[] m = NetworkPeer.MakeRpc(id, name, target.index, args);
            if (isClient) server.Send(m);
            NetworkPeer to = clients.FirstOrDefault(p => p.joined && p.index == target.index);
            if (isServer && to != null) to.Send(m);
        }

        internal static void Reset()
        {
            Close();
            nextViewId = 0;
            incomingPassword = "";
            pending.Clear();
        }

        /// <summary>Runs an [RPC] method by name on every script of every live object whose NetworkView has that view ID.</summary>
        internal static void Deliver(NetworkViewID id, string name, object[] args)
        {
            args = args ?? new object[0];
            foreach (GameObject go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.live) continue;
                NetworkView nv = go.GetComponent<NetworkView>();
                if (nv == null || nv.viewID != id) continue;
                foreach (Component c in go.components.ToArray())
                {
                    if (c.destroyed || !(c is MonoBehaviour)) continue;
                    MethodInfo m = Engine.FindMethod(c.GetType(), name, args.Length);
                    if (m == null || m.GetCustomAttribute<RPC>() == null) continue;
                    Engine.Invoke(m, c, args);
                }
            }
        }
    }

    public class NetworkView : Behaviour
    {
        [SerializeField] NetworkViewID m_ViewID;
        public NetworkViewID viewID { get { return m_ViewID; } set { m_ViewID = value; } }

        public void RPC(string name, RPCMode mode, params object[] args) { Network.Send(m_ViewID, name, mode, args); }
        public void RPC(string name, NetworkPlayer target, params object[] args) { Network.Send(m_ViewID, name, target, args); }
    }
}
