/*
 * The first step runs a scripted scene. After the dialog the NPC steps up, passes through any door
 * ahead of it and is hidden. The player follows, a door transfer is forced, and once the transfer
 * ends the player walks on and the k10029 NPC's dialog opens. The steps chain through move and
 * door callbacks plus a coroutine, and control stays blocked until Procedure07. The second step
 * gives the spoken-to NPC the next main mission with an AcceptM sign.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Mission_M_35_1 : Mission
{
    private NPCBase kaisi;
    private PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        BattleMissionParam bmp = (BattleMissionParam)mp;
        kaisi = bmp.npc;
        kaisi.RemoveTaskSign();

        Procedure01();
    }

    /// <summary>
    /// 轉頭
    /// </summary>
    private void Procedure01()
    {
        kaisi.TowardToRole(player);

        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    /// <summary>
    /// 往上走一格
    /// </summary>
    private void Procedure02()
    {
        MoveCtrlNode node = new MoveCtrlNode();
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1, 0.1f));
        kaisi.StartMove(node, Procedure03);
    }

    /// <summary>
    /// 進入房間內，包含門開動畫及刪除觸發者
    /// </summary>
    private void Procedure03()
    {
        int forwardX = 0;
        int forwardY = 0;
        kaisi.GetForwardPoint(out forwardX, out forwardY);
        DoorControl door = DoorManager.Instance.GetDoorCtrlInPoint(forwardX, forwardY);
        // With a door ahead: the door opens, the NPC is hidden, the door closes, then Procedure04
        // runs. Without one, the NPC is hidden and Procedure04 runs at once.
        if (door != null)
        {
            door.Play(true, false, () =>
            {
                kaisi.gameObject.SetActive(false);
                door.Play(false, false, () =>
                {
                    Procedure04();
                });
            });
        }
        else
        {
            kaisi.gameObject.SetActive(false);
            Procedure04();
        }
    }

    /// <summary>
    /// 進入房間內(同一個X軸)
    /// </summary>
    private void Procedure04()
    {
        // 併行：自動進入玩家的房間
        // 位移
        MoveCtrlNode node = new MoveCtrlNode();
        // When columns differ, the player moves left by player.tX - kaisi.tX, then up one; in the
        // same column the player moves up two. For example, player tX 5 and NPC tX 3 give a left
        // move of 2.
        if (player.tX != kaisi.tX)
        {
            node.moveDatas.Add(new MoveCtrlData(
                RoleDir.left, player.tX - kaisi.tX, 0.1f));
            node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 1, 0.1f));
        }
        else
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 2, 0.1f));
        }
        player.StartMove(node, Procedure05);
    }
    
    /// <summary>
    /// 創建 ucie 到房間內
    /// </summary>
    private void Procedure05()
    {
        // The NPC's area becomes the room, and k10029 is set active and battle-ready in the same
        // room for the next main mission.
        NPCLoadData ld = kaisi.loadData;
        ld.areaType = GameAreaType.FI_T1_H1_L1;
        ld.battleState = NPCBattleState.DoNotBattle;

        ld = DataManager.I.currData.GetTaskNPCLoadData("k10029");
        ld.areaType = GameAreaType.FI_T1_H1_L1;
        ld.loadState = LoadState.LoadAndActive;
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;

        // ※讓這次的if一定成立，一次性傳點
        MapManager.Instance.CheckNodeTransfer(EffectNode.NodeType.NT_Door, true);

        // The coroutine polls player.bTransfer each frame and continues when it turns false. If
        // the flag is already false, Procedure06 runs immediately.
        StartCoroutine(WaitTransfer());
    }

    /// <summary>
    /// 等待傳點
    /// </summary>
    private IEnumerator WaitTransfer()
    {
        while (player.bTransfer)
        {
            yield return null;
        }

        Procedure06();
    }

    /// <summary>
    /// 往上走動後面向右(依照地圖調整)
    /// </summary>
    private void Procedure06()
    {
        MoveCtrlNode node = new MoveCtrlNode();
        node.moveDatas.Add(new MoveCtrlData(RoleDir.up, 3, 0.1f));
        node.moveDatas.Add(new MoveCtrlData(RoleDir.right, 0, 0.1f));
        player.StartMove(node, Procedure07);
    }

    /// <summary>
    /// 開啟對話介面
    /// 流程執行完畢
    /// </summary>
    private void Procedure07()
    {
        // Completion and control come back before the k10029 dialog opens; that dialog's callback
        // does nothing.
        SetState(Mission.StateComplete);
        GameUIControl.Instance.AllowControl();

        NPCBase eve = RoleManager.Instance.GetNPCByNameKey("k10029");
        MonoSingleton<UIDialogMenu>.Instance.Open(eve, (bool isDef)=>
            {
            });
    }
}

public class Mission_M_35_2 : Mission
{
    private NPCBase caesar;
    private PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        BattleMissionParam bmp = (BattleMissionParam)mp;
        // Unlike the other steps, this one does not clear the NPC's task sign before adding
        // AcceptM.
        caesar = bmp.npc;

        Procedure01();
    }

    private void Procedure01()
    {
        caesar.TowardToRole(player);

        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    private void Procedure02()
    {
        // ＊凱撒
        NPCLoadData ld = caesar.loadData;
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        caesar.AddTaskSign(TaskSignType.AcceptM);
        SetState(Mission.StateComplete);

        GameUIControl.Instance.AllowControl();
    }
}
