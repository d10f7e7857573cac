/// <summary>
/// Locks input, turns the NPC from the BattleMissionParam toward the player and opens the pick-up
/// dialog with Procedure02 as its continuation. Procedure02 sets the "k10011" load data to battle
/// and send the next main mission, gives the NPC an AcceptM sign, sets state 3 and releases input.
/// </summary>
public class Mission_M_13_2 : Mission
{
    NPCBase colline;

    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        this.player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        this.colline = (mp as BattleMissionParam).npc;

        Procedure01();

        this.colline.RemoveTaskSign();
    }

    void Procedure01()
    {
        this.colline.TowardToRole(this.player);
        UIDialogMenu.Instance.Open(pickUpDialogId, Procedure02);
    }

    void Procedure02()
    {
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10011");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.missionId = GetNextMainMissionId();

        this.colline.AddTaskSign(TaskSignType.AcceptM);

        SetState(3);
        GameUIControl.Instance.AllowControl();
    }
}
