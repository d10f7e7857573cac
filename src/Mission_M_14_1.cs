/// <summary>
/// After a pick-up dialog with the NPC from the BattleMissionParam, the story moves on to "k10012".
/// "k10011" stays loaded but stops battling. "k10012" is set to battle and send the next main
/// mission, placed in the area numbered nextAreaID and given a FinishM sign.
/// </summary>
public class Mission_M_14_1 : Mission
{
    NPCBase colline;

    PlayerControl player;

    int nextAreaID = 45;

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
        NPCLoadData loadData = DataManager.I.currData.GetTaskNPCLoadData("k10011");
        loadData.loadState = LoadState.LoadAndActive;
        loadData.battleState = NPCBattleState.DoNotBattle;

        loadData = DataManager.I.currData.GetTaskNPCLoadData("k10012");
        loadData.loadState = LoadState.LoadAndActive;
        loadData.battleState = NPCBattleState.BattleAndSendMissionParam;
        loadData.missionId = GetNextMainMissionId();
        // The int field is cast straight to the enum, so it must match a defined GameAreaType
        // value.
        loadData.areaType = (GameAreaType)nextAreaID;
        loadData.taskSignType = TaskSignType.FinishM;

        SetState(3);
        GameUIControl.Instance.AllowControl();
    }
}
