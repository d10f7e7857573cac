/*
 * Two main-quest steps with the same shape. HandleParam blocks player control, takes the NPC from
 * a BattleMissionParam and clears its task sign, and the NPC turns to face the player. After the
 * pickup dialog, Procedure02 updates NPC load data, marks the mission complete and restores
 * control. The first step hands the next main mission to a battle-ready NPC in FI_T1; the second
 * gives it to the NPC just spoken to.
 */
using UnityEngine;

public class Mission_M_32_1 : Mission
{
    private NPCBase xueli;
    private PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // Requires a BattleMissionParam; the direct cast throws on any other type.
        BattleMissionParam bmp = (BattleMissionParam)mp;
        xueli = bmp.npc;
        xueli.RemoveTaskSign();

        Procedure01();
    }

    private void Procedure01()
    {
        xueli.TowardToRole(player);

        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    private void Procedure02()
    {
        // ＊雪理
        NPCLoadData ld = xueli.loadData;
        ld.battleState = NPCBattleState.DoNotBattle;

        // ＊迪凡
        ld = DataManager.I.currData.GetTaskNPCLoadData("k10027");
        ld.areaType = GameAreaType.FI_T1;
        ld.loadState = LoadState.LoadAndActive;
        // This NPC is tagged to send the next main mission's param, which chains the quest onward.
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.taskSignType = TaskSignType.FinishM;

        // NPC
        ld = DataManager.I.currData.GetTaskNPCLoadData("k10028");
        ld.areaType = GameAreaType.FI_T1;
        ld.loadState = LoadState.LoadAndInactive;
        ld.battleState = NPCBattleState.DoNotBattle;

        // Completion is set only after all load data is written; control returns last.
        SetState(Mission.StateComplete);

        GameUIControl.Instance.AllowControl();
    }
}

public class Mission_M_32_2 : Mission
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

    private void Procedure01()
    {
        dives.TowardToRole(player);

        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }

    private void Procedure02()
    {
        // ＊迪凡
        NPCLoadData ld = dives.loadData;
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        dives.AddTaskSign(TaskSignType.AcceptM);
        SetState(Mission.StateComplete);

        GameUIControl.Instance.AllowControl();
    }
}
