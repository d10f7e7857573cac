/*
 * After a pick-up dialog, the NPC from the BattleMissionParam walks ten columns right and is
 * hidden. "k10003" and "k10005" are then both moved to the area numbered nextAreaID and loaded
 * active. State 3 is set, input is released, and the save tutorial panel is loaded and played with
 * no callback.
 */
using System.Collections.Generic;

public class Mission_M_3_1 : Mission
{
    NPCBase assistant;
    PlayerControl player;

    int nextAreaID = 27;

    public override void HandleParam(MissionParam mp)
    {
        this.player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        this.assistant = (mp as BattleMissionParam).npc;

        Procedure01();

        // 设置不可到达区域
        List<GameAreaType> areas = TransferManager.Instance.GetGameAreas(new int[] { 0, 1, 2 }, new int[] { 0 });
        // This reset runs in HandleParam right after Procedure01 returns, so it does not wait for
        // the dialog or the walk.
        MapManager.Instance.ResetRestrictArea(areas);

        this.assistant.RemoveTaskSign();
    }

    void Procedure01()
    {
        this.assistant.TowardToRole(this.player);

        UIDialogMenu.Instance.Open(pickUpDialogId, Procedure02);
    }

    void Procedure02()
    {
        MoveCtrlNode node = new MoveCtrlNode();

        // A player to the right of the assistant adds one step down first, so the ten-step walk
        // right starts from another row.
        if (this.player.tX > this.assistant.tX)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.down, 1));
        }
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 10));

        assistant.StartMove(node, Procedure03);
    }

    void Procedure03()
    {
        NPCLoadData data = DataManager.I.currData.GetTaskNPCLoadData("k10003");
        data.loadState = LoadState.LoadAndActive;
        data.areaType = (GameAreaType)nextAreaID;

        data = DataManager.I.currData.GetTaskNPCLoadData("k10005");
        data.areaType = (GameAreaType)nextAreaID;
        data.loadState = LoadState.LoadAndActive;

        // The object in the current area is hidden, while its load data now places it in the next
        // area.
        this.assistant.gameObject.SetActive(false);

        SetState(3);
        GameUIControl.Instance.AllowControl();

        GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_tutorial_Save, (go) =>
        {
            go.GetComponent<Panel_tutorial_Save>().PlayTutorial(null);
        });
    }
}
