/*
 * Two main-quest steps, each started by talking to the NPC in a BattleMissionParam. Control is
 * blocked, the NPC faces the player and the pickup dialog plays; then load data changes and the
 * mission completes. The first step reactivates the k10028 NPC in the scene and gives it the next
 * main mission with a FinishM sign. The second gives the next main mission to the NPC spoken to,
 * marked AcceptM.
 */
using UnityEngine;

public class Mission_M_34_1 : Mission
{
    private NPCBase dives;
    private PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        BattleMissionParam bmp = (BattleMissionParam)mp;
        dives = bmp.npc;
        dives.RemoveTaskSign();

        Procedure01();
    }

    /// <summary>
    /// 轉頭
    /// </summary>
    private void Procedure01()
    {
        dives.TowardToRole(player);
        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    /// <summary>
    /// （雪理）進行 NPC 中轉移的步驟
    /// </summary>
    private void Procedure02()
    {
        // ＊雪理
        NPCLoadData ld = dives.loadData;
        ld.battleState = NPCBattleState.DoNotBattle;

        // ＊凱西
        NPCBase kaisi = RoleManager.Instance.GetNPCByNameKey("k10028");
        kaisi.gameObject.SetActive(true);
        ld = kaisi.loadData;
        ld.loadState = LoadState.LoadAndActive;
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        kaisi.AddTaskSign(TaskSignType.FinishM);

        SetState(Mission.StateComplete);

        GameUIControl.Instance.AllowControl();
    }
}

public class Mission_M_34_2 : Mission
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

    private void Procedure01()
    {
        kaisi.TowardToRole(player);

        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    private void Procedure02()
    {
        // ＊凱西
        NPCLoadData ld = kaisi.loadData;
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        kaisi.AddTaskSign(TaskSignType.AcceptM);
        SetState(Mission.StateComplete);

        GameUIControl.Instance.AllowControl();
    }
}
