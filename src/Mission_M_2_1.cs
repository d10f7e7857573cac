/// <summary>
/// After the first pick-up dialog with the NPC from the BattleMissionParam, the NPC found under
/// "k10004" is placed left of it and walks in. A second dialog then plays between the two. Finally
/// "k10003" is set to battle and send the next main mission, and "k10004" is stored at its final
/// tile.
/// </summary>
public class Mission_M_2_1 : Mission
{
    NPCBase assistant;
    NPCBase rival;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        this.player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // The passed NPC is used directly as the assistant, while the rival must be looked up by
        // key before Procedure01 runs.
        this.assistant = (mp as BattleMissionParam).npc;

        FindNPCInCurrArea(npc =>
            {
                rival = npc;
            }, "k10004", Procedure01);
    }

    void Procedure01()
    {
        this.assistant.TowardToRole(this.player);

        UIDialogMenu.Instance.Open(pickUpDialogIds[0], Procedure02);
    }

    void Procedure02()
    {
        // The rival starts 9 columns left of the assistant and one row off. For an assistant at
        // (20, 10), it appears at (11, 9). It walks 9 right to column 20 if the player is left of
        // the assistant, or 8 right to column 19 and then one up otherwise.
        rival.SetRolePoint(assistant.tX - 9, assistant.tY - 1);
        rival.gameObject.SetActive(true);

        MoveCtrlNode node = new MoveCtrlNode();
        if (this.player.tX < this.assistant.tX)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 9));
        }
        else
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 8));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1));
        }

        rival.StartMove(node, Procedure03);
    }

    void Procedure03()
    {
        this.assistant.TowardToRole(this.rival);
        rival.TowardToRole(this.assistant);

        UIDialogMenu.Instance.Open(pickUpDialogIds[1], Procedure04);
    }

    void Procedure04()
    {
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10003");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.missionId = GetNextMainMissionId();

        data = DataManager.I.currData.GetTaskNPCLoadData("k10004");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.DoNotBattle;
        // Position and facing are copied with usePositionSettings on, so "k10004" loads where this
        // scene left it.
        data.x = this.rival.tX;
        data.y = this.rival.tY;
        data.dir = this.rival.roleDir;
        data.usePositionSettings = true;

        SetState(3);
        GameUIControl.Instance.AllowControl();
        UIDialogMenu.Instance.Open(this.assistant, x => { });
    }
}
