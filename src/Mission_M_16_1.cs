/// <summary>
/// Moves the main story from one NPC to another. After the pick-up dialog with the NPC from the
/// BattleMissionParam, "k10012" stays loaded with battling off. "k10011" is set to battle and send
/// the next main mission with a FinishM sign, then state 3 is set and input released.
/// </summary>
public class Mission_M_16_1 : Mission
{
    NPCBase anna;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        this.player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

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
        data.battleState = NPCBattleState.DoNotBattle;

        data = DataManager.I.currData.GetTaskNPCLoadData("k10011");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.missionId = GetNextMainMissionId();
        data.taskSignType = TaskSignType.FinishM;

        SetState(3);
        GameUIControl.Instance.AllowControl();
    }
}
