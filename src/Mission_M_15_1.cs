/// <summary>
/// After the pick-up dialog with the NPC from the BattleMissionParam, "k10012" is kept loaded but
/// set not to battle. The next main mission is attached through MapManager to a task object in the
/// TM_Wood map and WO_T3 area instead of to an NPC.
/// </summary>
public class Mission_M_15_1 : Mission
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

        MapManager.Instance.ActiveTaskMutObj(MapAreaType.TM_Wood, GameAreaType.WO_T3, GetNextMainMissionId());

        SetState(3);
        GameUIControl.Instance.AllowControl();
    }
}
