/// <summary>
/// Has two passes keyed on the mission step. On the first pass (step below 1), the camera pans to
/// the NPC found under "k10003", which walks off, is hidden and moved to WO_F1_A1. The step
/// advances but the mission is not finished. On a later pass outside WO_T1, the player walks up to
/// that NPC and talks. The NPC is then set to battle and send the next main mission, state 3 is set
/// and its dialog menu opens.
/// </summary>
public class Mission_M_1_2 : Mission
{
    NPCBase assistant;
    PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        // The step is read once and captured by the callback below, so the branch taken is fixed
        // before the NPC search starts.
        int st = GetCurentStep();
        if (st > 0 && TransferManager.Instance.currGameArea == GameAreaType.WO_T1)
        {
            // With the step already advanced and the player in WO_T1, the scene is skipped:
            // storying is cleared and input is never locked.
            Mission.storying = null;
            return;
        }

        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        FindNPCInCurrArea(npc =>
            {
                assistant = npc;
            }, "k10003", () =>
                {
                    if (st < 1)
                    {
                        ProcedureN0();
                    }
                    else
                    {
                        Procedure00();
                    }
                }
        );
    }

    void ProcedureN0()
    {
        MapCameraControl.Instance.Come(this.assistant.tX, this.assistant.tY, ProcedureN1);
    }

    void ProcedureN1()
    {
        MoveCtrlNode node = new MoveCtrlNode();
        node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 0, 1.3f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 0, 1.3f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 0, 1.3f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 6, 1.3f));

        this.assistant.StartMove(node, ProcedureN2);
    }

    void ProcedureN2()
    {
        this.assistant.transform.gameObject.SetActive(false);
        MapCameraControl.Instance.Back(() =>
        {
            // Only the step advances and no state is set, so a later HandleParam call reads a step
            // of at least 1 and takes the Procedure00 branch.
            SetStep(GetCurentStep() + 1, false);
            // The NPC's load data is moved to WO_F1_A1 while its object was just deactivated in
            // the current area.
            this.assistant.loadData.areaType = GameAreaType.WO_F1_A1;
            
            Mission.storying = null;
            GameUIControl.Instance.AllowControl();
        });
    }

    void Procedure00()
    {
        MoveCtrlNode node = new MoveCtrlNode();

        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 5));

        this.player.StartMove(node, Procedure01);
    }

    void Procedure01()
    {
        MapManager.Instance.GetExcalmatoryMark().Play(this.player, Procedure02);
    }

    void Procedure02()
    {
        MoveCtrlNode node = new MoveCtrlNode();

        // The step count is the column gap to the NPC: player tX 10 and NPC tX 14 gives 4 steps
        // right.
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, this.assistant.tX - this.player.tX));

        this.player.StartMove(node, Procedure03);
    }

    void Procedure03()
    {
        this.player.TowardToRole(this.assistant);

        UIDialogMenu.Instance.Open(pickUpDialogId, Procedure04);
    }

    void Procedure04()
    {
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10003");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.missionId = GetNextMainMissionId();

        SetState(3);
        GameUIControl.Instance.AllowControl();

        // The NPC's dialog menu opens right after input is released, when its load data already
        // points at the next mission.
        UIDialogMenu.Instance.Open(this.assistant);
    }
}
