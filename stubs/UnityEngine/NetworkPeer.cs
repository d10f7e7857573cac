// Stands in for the link under Unity's legacy networking: one TCP connection between two peers on this machine,
// read without blocking during frames, carrying length-prefixed messages (hello, welcome, refused, RPC).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace UnityEngine
{
    internal sealed class NetworkPeer
    {
        internal const byte Hello = 1, Welcome = 2, Refused = 3, Rpc = 4;

        internal readonly Socket socket;
        /// <summary>The player index the server gave this link's far end (the server itself is 0).</summary>
        internal int index;
        internal bool joined;
        internal IPEndPoint local, remote;
        readonly List<byte> received = new List<byte>();
        readonly byte[] chunk = new byte[8192];

        internal NetworkPeer(Socket socket)
        {
            this.socket = socket;
            socket.NoDelay = true;
            if (socket.Connected) Bound();
        }

        internal void Bound()
        {
            local = (IPEndPoint)socket.LocalEndPoint;
            remote = (IPEndPoint)socket.RemoteEndPoint;
        }

        internal void Send(byte[] message)
        {
            try
            {
                socket.Send(BitConverter.GetBytes(message.Length));
                socket.Send(message);
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        /// <summary>Adds the whole messages that have come; false once the far end has closed.</summary>
        internal bool Read(List<byte[]> messages)
        {
            bool open = true;
            try
            {
                while (socket.Available > 0)
                {
                    int n = socket.Receive(chunk);
                    for (int i = 0; i < n; i++) received.Add(chunk[i]);
                }
                if (socket.Poll(0, SelectMode.SelectRead) && socket.Available == 0) open = false;
            }
            catch (SocketException) { open = false; }
            catch (ObjectDisposedException) { open = false; }
            while (received.Count >= 4)
            {
                int len = BitConverter.ToInt32(received.GetRange(0, 4).ToArray(), 0);
                if (received.Count < 4 + len) break;
                messages.Add(received.GetRange(4, len).ToArray());
                received.RemoveRange(0, 4 + len);
            }
            return open;
        }

        internal void Close() { socket.Close(); }

        internal static byte[] Make(byte kind, Action<BinaryWriter> body)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(kind);
            body(w);
            w.Flush();
            return ms.ToArray();
        }

        /// <summary>An RPC: view, method, route (a player index, or -1 - mode) and arguments.</summary>
        internal static byte[] MakeRpc(NetworkViewID id, string name, int route, object[] args)
        {
            return Make(Rpc, w => { w.Write(id.id); w.Write(name); w.Write(route); WriteArg(w, args ?? new object[0]); });
        }

        static void WriteArg(BinaryWriter w, object a)
        {
            switch (a)
            {
                case int i: w.Write((byte)'i'); w.Write(i); break;
                case string s: w.Write((byte)'s'); w.Write(s); break;
                case bool b: w.Write((byte)'b'); w.Write(b); break;
                case Vector3 v: w.Write((byte)'v'); w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
                case NetworkPlayer p: w.Write((byte)'p'); w.Write(p.index); break;
                case NetworkViewID n: w.Write((byte)'n'); w.Write(n.id); break;
                case object[] arr:
                    w.Write((byte)'a');
                    w.Write(arr.Length);
                    foreach (object x in arr) WriteArg(w, x);
                    break;
                default: throw new ArgumentException("an RPC cannot carry " + (a == null ? "null" : a.GetType().Name));
            }
        }

        internal static object ReadArg(BinaryReader r)
        {
            switch ((char)r.ReadByte())
            {
                case 'i': return r.ReadInt32();
                case 's': return r.ReadString();
                case 'b': return r.ReadBoolean();
                case 'v': return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case 'p': return new NetworkPlayer(r.ReadInt32());
                case 'n': return new NetworkViewID(r.ReadInt32());
                default:
                    object[] arr = new object[r.ReadInt32()];
                    for (int i = 0; i < arr.Length; i++) arr[i] = ReadArg(r);
                    return arr;
            }
        }
    }
}
