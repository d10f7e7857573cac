/*
 * A main-quest step. After the pickup dialog, the spoken-to NPC stops battling. A fire task area
 * is then activated in FI_T1, tied to the next main mission ID, and the mission completes with
 * control restored.
 */
using UnityEngine;

public class Mission_M_37_1 : Mission
{
    private NPCBase duke;
    private PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        BattleMissionParam bmp = (BattleMissionParam)mp;
        duke = bmp.npc;
        duke.RemoveTaskSign();
        Procedure01();
    }

    /// <summary>
    /// 轉頭
    /// </summary>
    private void Procedure01()
    {
        duke.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    /// <summary>
    /// 移除戰鬥NPC、創建探索區域
    /// </summary>
    private void Procedure02()
    {
        // 　＊移除戰鬥 NPC
        NPCLoadData ld = duke.loadData;
        ld.battleState = NPCBattleState.DoNotBattle;

        //　＊創建探索區域
        MapManager.Instance.ActiveTaskMutObj(MapAreaType.TM_Fire, GameAreaType.FI_T1, GetNextMainMissionId());

        SetState(Mission.StateComplete);
        GameUIControl.Instance.AllowControl();
    }
}
