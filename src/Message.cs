/// <summary>
/// Network events raised through EventManager as (int) keys.
/// </summary>
public enum Message
{
    ClientConnected,
    ClientDisconnectedFromServer,
    ClientFailedToConnect,
    ServerPlayerConnected,
    ServerPlayerDisconnected,
    ServerInitialized,
    MasterServerFailedToConnect,
    MasterServerEvent,
    ShowObjectCreated,
}
