/// <summary>
/// Mission states on Mission.state's scale (Locked 0, UnLocked 1, PickUped 2, Finished 3, Awarded 4),
/// compared with that int directly. An NPC offers the missions that are Active (unlocked, can be
/// accepted), canFinish (taken, in progress) or finished (objective done, to hand in): the three
/// states UIDialogMenu plays a dialogue for; a mission below taken has not been accepted yet.
/// </summary>
public static class MissionState
{
    public const int Active = 1;
    public const int taken = 2;
    public const int canFinish = 2;
    public const int finished = 3;
}
