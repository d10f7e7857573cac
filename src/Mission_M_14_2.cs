/// <summary>
/// Locks input, has the NPC from the BattleMissionParam face the player and opens the pick-up
/// dialog. Procedure02 then points "k10012" at the next main mission with battle-and-send, gives
/// the NPC an AcceptM sign, sets state 3 and unlocks input.
/// </summary>
public class Mission_M_14_2 : Mission
{
    NPCBase anna;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        this.player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // mp must be a BattleMissionParam; otherwise the as-cast yields null and reading npc
        // throws.
        this.anna = (mp as BattleMissionParam).npc;

        Procedure01();

        this.anna.RemoveTaskSign();
    }

    void Procedure01()
    {
        this.anna.TowardToRole(this.player);
        UIDialogMenu.Instance.Open(pickUpDialogId, Procedure02);
    }

    void Procedure02()
    {
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10012");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.missionId = GetNextMainMissionId();

        this.anna.AddTaskSign(TaskSignType.AcceptM);

        SetState(3);
        GameUIControl.Instance.AllowControl();
    }
}
