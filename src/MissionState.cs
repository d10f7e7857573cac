/// <summary>
/// Mission states on Mission.state's scale (Locked 0, UnLocked 1, PickUped 2, Finished 3, Awarded 4),
/// compared with that int directly: a mission below taken has not been accepted yet.
/// </summary>
public static class MissionState
{
    public const int taken = 2;
    public const int Active = 2;
    public const int canFinish = 3;
    public const int finished = 4;
}
