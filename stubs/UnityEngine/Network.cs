// Stands in for Unity's legacy networking inside one process: this peer may be the server; RPCs reach this peer only.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }
    public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2 }
    public enum NetworkConnectionError
    {
        AlreadyConnectedToAnotherServer = -1, NoError = 0, ConnectionFailed = 15, AlreadyConnectedToServer = 16
    }
    public enum NetworkDisconnection { Disconnected = 19 }
    public enum MasterServerEvent { }

    public struct NetworkPlayer
    {
        internal int index;
        internal NetworkPlayer(int index) { this.index = index; }
        public string ipAddress { get { return "127.0.0.1"; } }
        public int port { get { return Network.listenPort; } }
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
        public static NetworkViewID unassigned { get { return new NetworkViewID(0); } }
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
        internal static int listenPort;
        static readonly List<Action> pending = new List<Action>();

        public static NetworkPlayer player { get { return new NetworkPlayer(0); } }
        public static bool isServer { get { return _peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return _peerType == NetworkPeerType.Client; } }
        public static NetworkPeerType peerType { get { return _peerType; } }
        /// <summary>No other peer ever connects in one process.</summary>
        public static NetworkPlayer[] connections { get { return new NetworkPlayer[0]; } }
        public static string incomingPassword { get; set; } = "";
        public static int maxConnections { get; set; }

        public static void InitializeSecurity() { }

        /// <summary>Makes this peer the server; OnServerInitialized reaches every live script next frame.</summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (_peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            _peerType = NetworkPeerType.Server;
            maxConnections = connections;
            Network.listenPort = listenPort;
            pending.Add(() => Broadcast("OnServerInitialized", null));
            return NetworkConnectionError.NoError;
        }

        public static NetworkConnectionError Connect(string ip, int remotePort, string password) { return ConnectAny(); }
        public static NetworkConnectionError Connect(string guid, string password) { return ConnectAny(); }
        public static NetworkConnectionError Connect(HostData hostData, string password) { return ConnectAny(); }

        /// <summary>No server runs elsewhere in this process: a client's connection fails next frame.</summary>
        static NetworkConnectionError ConnectAny()
        {
            if (_peerType == NetworkPeerType.Server) return NetworkConnectionError.NoError;
            if (_peerType == NetworkPeerType.Client) return NetworkConnectionError.AlreadyConnectedToServer;
            pending.Add(() => Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect() { Disconnect(200); }
        public static void Disconnect(int timeout)
        {
            if (_peerType == NetworkPeerType.Disconnected) return;
            _peerType = NetworkPeerType.Disconnected;
            Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        public static NetworkViewID AllocateViewID() { return new NetworkViewID(++nextViewId); }
        public static void RemoveRPCs(NetworkPlayer playerToRemove) { }

        static void Broadcast(string message, object arg)
        {
            foreach (GameObject go in Engine.objects.ToArray())
                if (!go.destroyed && go.live && go.activeInHierarchy) Engine.Send(go, message, arg);
        }

        internal static void RunPending()
        {
            if (pending.Count == 0) return;
            var todo = pending.ToArray();
            pending.Clear();
            foreach (Action a in todo) a();
        }

        internal static void Reset()
        {
            _peerType = NetworkPeerType.Disconnected;
            nextViewId = 0;
            listenPort = 0;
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

        /// <summary>All and AllBuffered run here; Server runs here when this peer is the server; Others reach no one.</summary>
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            bool here = mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer);
            if (here) Network.Deliver(m_ViewID, name, args);
        }
        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (target == Network.player) Network.Deliver(m_ViewID, name, args);
        }
    }
}
