/// <summary>
/// Room states passed to RoomMgr.SetState(int, bool): Enter is the state of a player in a room and not
/// ready (the other states are written as literals by RoomMgr: -1 out of a room, 1 ready, 2/3 busy, 4 in battle).
/// </summary>
public static class RoomStateType
{
    public const int Enter = 0;
}
