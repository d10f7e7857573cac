/*
 * Plays a scene in which the NPC found under "k10001" in the current area reacts with an
 * exclamation mark, walks to the player, talks and walks back along the same path. Afterwards
 * "k10003" is placed in WO_T1 and "k10004" is loaded inactive in the area numbered nextAreaID.
 * Then state 3 is set, input is released and area restriction is switched on.
 */
using System.Collections.Generic;

public class Mission_M_1_1 : Mission
{
    NPCBase sister;
    PlayerControl player;
    /// <summary>
    /// Kept between Procedure02 and Procedure04 so the return walk can reuse the outbound path;
    /// cleared once the return walk has been started.
    /// </summary>
    MoveCtrlNode node;

    int nextAreaID = 15;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();
        
        FindNPCInCurrArea(npc=>
            {
                sister = npc;
            }, "k10001", Procedure01);
    }

    void Procedure01()
    {
        this.sister.TowardToRole(this.player);
        
        MapManager.Instance.GetExcalmatoryMark().Play(this.sister, Procedure02);
    }

    void Procedure02()
    {
        this.node = new MoveCtrlNode();

        // Step counts are the row and column differences, with one column held back so the NPC
        // stops beside the player. With the NPC at tX 3 and the player at tX 8, this gives 4 steps
        // right.
        this.node.moveDatas.Add(new MoveCtrlData(RoleDir.up, player.tY - sister.tY));
        this.node.moveDatas.Add(new MoveCtrlData(RoleDir.right, player.tX - sister.tX - 1));

        this.sister.StartMove(this.node, Procedure03);
    }

    void Procedure03()
    {
        this.sister.TowardToRole(this.player);
        this.player.TowardToRole(this.sister);

        UIDialogMenu.Instance.Open(pickUpDialogId, Procedure04);
    }

    void Procedure04()
    {
        // The same node is reversed and replayed, which is why it had to be stored in a field
        // rather than a local.
        this.node.Reverse();
        this.sister.StartMove(this.node, Procedure05);

        this.node = null;
    }

    void Procedure05()
    {
        this.sister.SetDirection(RoleDir.down);

        GameData gameData = DataManager.I.currData;

        NPCLoadData data = gameData.GetTaskNPCLoadData("k10003");
        data.loadState = LoadState.LoadAndActive;
        data.areaType = GameAreaType.WO_T1;

        data = gameData.GetTaskNPCLoadData("k10004");
        data.areaType = (GameAreaType)nextAreaID;
        data.loadState = LoadState.LoadAndInactive;

        SetState(3);
        GameUIControl.Instance.AllowControl();

        // 设置不可到达区域
        List<GameAreaType> areas = TransferManager.Instance.GetGameAreas(new int[] { 0 }, new int[] { 0 });
        // The single-index lists build the restricted set, and UseRestrict(true) then turns
        // restriction on.
        MapManager.Instance.ResetRestrictArea(areas);
        MapManager.Instance.UseRestrict(true);
    }
}
