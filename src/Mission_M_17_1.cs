/// <summary>
/// Talks to the NPC from the BattleMissionParam, has it step one tile aside and then records that
/// spot. "k10011" keeps the NPC's final tile and facing with usePositionSettings on and battling
/// off. "k10013" takes over the next main mission in the area numbered nextAreaID with a FinishM
/// sign.
/// </summary>
public class Mission_M_17_1 : Mission
{
    NPCBase colline;

    PlayerControl player;

    int nextAreaID = 59;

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
        UIDialogMenu.Instance.Open(pickUpDialogId, Procedure01X);
    }

    void Procedure01X()
    {
        MoveCtrlNode node = new MoveCtrlNode();

        // The NPC steps away from the player's side. With the player at tX 4 and the NPC at 6, it
        // steps one tile right to 7; an equal or greater player tX gives one step left instead.
        if(this.player.tX < this.colline.tX)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 1, 0.1f));
        }
        else
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
        }

        node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 0, 0.1f));

        this.colline.StartMove(node, Procedure02);
    }

    void Procedure02()
    {
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10011");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.DoNotBattle;
        // Saved after the move finishes, so the stored tile is where StartMove left the NPC, not
        // where it stood during the dialog.
        data.x = this.colline.tX;
        data.y = this.colline.tY;
        data.dir = this.colline.roleDir;
        data.usePositionSettings = true;

        data = DataManager.I.currData.GetTaskNPCLoadData("k10013");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.missionId = GetNextMainMissionId();
        data.areaType = (GameAreaType)nextAreaID;
        data.taskSignType = TaskSignType.FinishM;

        SetState(3);
        GameUIControl.Instance.AllowControl();
    }
}
