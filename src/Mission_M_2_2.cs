/*
 * Runs in two entries chosen by the mission step. At step 0, the NPC from the BattleMissionParam
 * is the assistant. After a dialog, the step becomes 1, "k10004" is pointed back at this mission
 * through hashId, and the player steps into the fight. At step 1, the passed NPC is the rival and
 * the fight starts at once. Both paths then play the battle tutorial, a second dialog and the
 * rival's exit walk, and finally give the next main mission to "k10003".
 */
using System.Collections.Generic;

public class Mission_M_2_2 : Mission
{
    NPCBase assistant;
    NPCBase rival;
    PlayerControl player;
    GameData gameData;

    public override void HandleParam(MissionParam mp)
    {
        this.player = PlayerControl.Instance;
        this.gameData = DataManager.I.currData;
        GameUIControl.Instance.NotAllowControl();

        // The step decides which NPC arrives in mp and which one must be searched for. Any other
        // step value runs neither branch and leaves input locked.
        if (GetCurentStep() == 0)
        {
            this.assistant = (mp as BattleMissionParam).npc;

            FindNPCInCurrArea(npc =>
            {
                rival = npc;
            }, "k10004", Procedure01);

            // Step 0 builds the restricted list with null as the first argument; step 1 passes { 0
            // } for both arguments.
            List<GameAreaType> areas = TransferManager.Instance.GetGameAreas(null, new int[] { 0 });
            MapManager.Instance.ResetRestrictArea(areas);
        }
        else if (GetCurentStep() == 1)
        {
            this.rival = (mp as BattleMissionParam).npc;

            FindNPCInCurrArea(npc =>
            {
                assistant = npc;
            }, "k10003", ProcedureFight);

            List<GameAreaType> areas = TransferManager.Instance.GetGameAreas(new int[] { 0 }, new int[] { 0 });
            MapManager.Instance.ResetRestrictArea(areas);
        }
    }

    void Procedure01()
    {
        this.assistant.TowardToRole(this.player);

        UIDialogMenu.Instance.Open(pickUpDialogIds[0], Procedure02);
    }

    void Procedure02()
    {
        SetStep(1, true);

        NPCLoadData data = this.gameData.GetTaskNPCLoadData("k10004");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        // The rival's missionId is this mission's own hashId rather than the next main mission.
        // This matches the step-1 branch, which expects the rival as mp's npc.
        data.missionId = hashId;

        data = this.gameData.GetTaskNPCLoadData("k10003");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.DoNotBattle;


        MoveCtrlNode node = new MoveCtrlNode();
        node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1));
        player.StartMove(node, ProcedureFight);
    }

    void ProcedureFight()
    {
        this.rival.TowardToRole(this.player);
        this.player.TowardToRole(this.rival);

        // Procedure03 is the tutorial's follow-up and turns the rival's battling off before the
        // second dialog.
        BattleTutorial.Instance.Play(BattleTutorial.Mode.Normal, Procedure03);
    }

    void Procedure03()
    {
        NPCLoadData data = this.gameData.GetTaskNPCLoadData("k10004");
        data.battleState = NPCBattleState.DoNotBattle;

        Procedure04();
    }

    void Procedure04()
    {
        this.rival.TowardToRole(this.assistant);
        this.assistant.TowardToRole(this.rival);

        UIDialogMenu.Instance.Open(pickUpDialogIds[1], Procedure05);
    }

    void Procedure05()
    {
        MoveCtrlNode node = new MoveCtrlNode();

        // The exit path depends on where the rival and player stand. A rival left of the assistant
        // goes left 1, down 1, left 7 when the player has a smaller tY, and otherwise down 1, left
        // 8. A rival not left of the assistant goes down 1, left 9 when the player is to its left,
        // and otherwise straight left 9.
        if (this.rival.tX < this.assistant.tX)
        {
            if(this.player.tY < this.rival.tY)
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1));
                node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1));
                node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 7));
            }
            else
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1));
                node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 8));
            }
        }
        else
        {
            if(this.player.tX < this.rival.tX)
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1));
                node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 9));
            }
            else
            {
                node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 9));
            }
        }

        this.rival.StartMove(node, Procedure05X);
    }

    void Procedure05X()
    {
        MoveCtrlNode node = new MoveCtrlNode();

        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 1));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 0));

        // The player steps right once after the rival's walk ends; Procedure06 then hides the
        // rival.
        player.StartMove(node, Procedure06);
    }

    void Procedure06()
    {
        rival.gameObject.SetActive(false);

        NPCLoadData data = this.gameData.GetTaskNPCLoadData("k10004");
        data.loadState = LoadState.DoNotLoad;
        // Clearing usePositionSettings drops the tile stored for "k10004" in Mission_M_2_1, while
        // the entry is also set to DoNotLoad.
        data.usePositionSettings = false;

        data = this.gameData.GetTaskNPCLoadData("k10003");
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.missionId = GetNextMainMissionId();


        SetState(3);
        GameUIControl.Instance.AllowControl();

        UIDialogMenu.Instance.Open(this.assistant, x => { });
    }
}
