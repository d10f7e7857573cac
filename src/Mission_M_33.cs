/*
 * Three main-quest steps, each started by talking to the NPC in a BattleMissionParam. Each blocks
 * control, turns the NPC to the player, plays the pickup dialog, then rewrites NPC load data and
 * completes. The middle step adds a story battle with two callbacks: Procedure03, which walks the
 * NPC away and hides it, and one that restores the ContinueM sign. The first step readies a battle
 * NPC in FI_T1_H3_L1, and the middle one points k10027 at the next main mission.
 */
using UnityEngine;

public class Mission_M_33_1 : Mission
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
    /// 開始處理遊戲資料
    /// </summary>
    private void Procedure02()
    {
        // ＊迪凡
        NPCLoadData ld = dives.loadData;
        ld.battleState = NPCBattleState.DoNotBattle;

        // ＊黛比呂
        ld = DataManager.I.currData.GetTaskNPCLoadData("k10007");
        // The NPC is placed in FI_T1_H3_L1 and made battle-ready for the next main mission.
        ld.areaType = GameAreaType.FI_T1_H3_L1;
        ld.loadState = LoadState.LoadAndActive;
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.taskSignType = TaskSignType.ContinueM;

        SetState(Mission.StateComplete);
        GameUIControl.Instance.AllowControl();
    }
}

/// <summary>
/// 與掌車戰鬥
/// </summary>
public class Mission_M_33_2 : Mission
{
    private NPCBase darkelu;
    private PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        BattleMissionParam bmp = (BattleMissionParam)mp;
        darkelu = bmp.npc;
        darkelu.RemoveTaskSign();

        Procedure01();
    }

    /// <summary>
    /// 轉頭
    /// </summary>
    private void Procedure01()
    {
        darkelu.TowardToRole(player);

        MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
    }
    
    /// <summary>
    /// 開始打架，贏了送出任務id
    /// </summary>
    private void Procedure02()
    {
        // Captured before the battle so the fallback below can still reach the NPC's load data.
        NPCLoadData ld = darkelu.loadData;

        StartStroyBattle(Procedure03, () =>
            {
                // If the NPC object is gone, the sign is written to its load data instead.
                if (darkelu != null)
                {
                    darkelu.AddTaskSign(TaskSignType.ContinueM);
                }
                else
                {
                    ld.taskSignType = TaskSignType.ContinueM;
                }
            }, true);
    }

    /// <summary>
    /// 朝 (前)離開
    /// </summary>
    private void Procedure03()
    {
        MoveCtrlNode node = new MoveCtrlNode();

        // ※配合地圖調整(1)
        if (player.tY < darkelu.tY)
        {
            node.moveDatas.Add(new MoveCtrlData(RoleDir.left, 1, 0.1f));
        }
        const int Step = 2;
        node.moveDatas.Add(new MoveCtrlData(RoleDir.down, Step, 0.1f));

        darkelu.StartMove(node, Procedure04);
    }

    /// <summary>
    /// 進行資料處理
    /// </summary>
    private void Procedure04()
    {
        // The NPC is hidden and set to DoNotLoad, and it no longer battles.
        darkelu.gameObject.SetActive(false);
        NPCLoadData dd =  darkelu.loadData;
        dd.loadState = LoadState.DoNotLoad;
        dd.battleState = NPCBattleState.DoNotBattle;
        // ＊迪凡
        NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData("k10027");
        // The k10027 NPC becomes the holder of the next main mission, shown with a FinishM sign.
        ld.missionId = GetNextMainMissionId();
        ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.taskSignType = TaskSignType.FinishM;

        SetState(Mission.StateComplete);

        GameUIControl.Instance.AllowControl();
    }
}

public class Mission_M_33_3 : Mission
{
    private NPCBase dives;
    private PlayerControl player;

    public override void HandleParam(MissionParam mp)
    {
        player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        // Same cast rule: the param must be a BattleMissionParam.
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
