/// <summary>
/// Who controls a synced object.
/// </summary>
public enum SyncCtrlType
{
    CtrlByServer,
}
