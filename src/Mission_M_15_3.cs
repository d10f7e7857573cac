/// <summary>
/// Turns the NPC from the BattleMissionParam toward the player and opens the pick-up dialog while
/// input is locked. Procedure02 then sets "k10012" to battle and send the next main mission, marks
/// the NPC with AcceptM, sets state 3 and restores input.
/// </summary>
public class Mission_M_15_3 : Mission
{
    NPCBase anna;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        this.player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // mp must be a BattleMissionParam; a different subtype makes the as-cast null and npc
        // access throws.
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
