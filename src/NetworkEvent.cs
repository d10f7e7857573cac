/// <summary>
/// EventManager keys for the network callbacks: the same boxed ints ConnectManager triggers with
/// (int)Message values, so listeners added with these constants match.
/// </summary>
public static class NetworkEvent
{
    public const int OnConnectedToServer = (int)Message.ClientConnected;
    public const int OnFailedToConnect = (int)Message.ClientFailedToConnect;
    public const int OnServerInitialized = (int)Message.ServerInitialized;
}
