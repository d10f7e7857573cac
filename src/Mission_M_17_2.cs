/*
 * Runs the story battle with the NPC from the BattleMissionParam and, once it is over, lays out
 * the next stretch of the game. Procedure02 starts the battle with Procedure04 as the follow-up
 * and a second callback that puts a FinishM sign on the NPC. Procedure04 rewrites many task NPC
 * load data entries and points "k10014" at the next main mission in the area numbered nextAreaID.
 * It then resets the restricted areas, may register a one-time prompt, sets state 3 and releases
 * input.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mission_M_17_2 : Mission
{
    NPCBase zoe;

    PlayerControl player;

    int nextAreaID = 200;

    public override void HandleParam(MissionParam mp)
    {
        this.player = PlayerControl.Instance;
        GameUIControl.Instance.NotAllowControl();

        this.zoe = (mp as BattleMissionParam).npc;

        Procedure01();

        this.zoe.RemoveTaskSign();
    }

    void Procedure01()
    {
        this.zoe.TowardToRole(this.player);
        UIDialogMenu.Instance.Open(pickUpDialogId, Procedure02);
    }

    void Procedure02()
    {
        // The load data is captured before the battle so the closure still holds it. If zoe is
        // null when the callback runs, the FinishM sign is written to this captured data instead
        // of to the NPC.
        NPCLoadData backupData = this.zoe.loadData;
        // Input locked in HandleParam stays locked through the battle and is only released at the
        // end of Procedure04.
        StartStroyBattle(Procedure04, () =>
            {
                if (this.zoe != null)
                {
                    this.zoe.AddTaskSign(TaskSignType.FinishM);
                }
                else
                {
                    backupData.taskSignType = TaskSignType.FinishM;
                }
            }, true);
    }

    void Procedure04()
    {
        // Several NPCs get an AcceptS sign here, while only "k10014" gets AcceptM together with
        // the next main mission id.
        GameData gameData = DataManager.I.currData;
        NPCLoadData data = gameData.GetTaskNPCLoadData("k10013");
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.DoNotBattle;

        data = gameData.GetTaskNPCLoadData("k10009");
        data.areaType = GameAreaType.WO_F3_A1;
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.DoNotBattle;
        data.taskSignType = TaskSignType.AcceptS;

        data = gameData.GetTaskNPCLoadData("k10011");
        data.areaType = GameAreaType.WO_T3;
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.DoNotBattle;
        data.taskSignType = TaskSignType.AcceptS;

        data = gameData.GetTaskNPCLoadData("k10010");
        data.areaType = GameAreaType.WO_T3;
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.DoNotBattle;
        data.taskSignType = TaskSignType.AcceptS;


        data = gameData.GetTaskNPCLoadData("k10032");
        data.areaType = GameAreaType.WO_T3_H9_L1;
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.DoNotBattle;
        data.taskSignType = TaskSignType.AcceptS;

        data = gameData.GetTaskNPCLoadData("k10033");
        data.areaType = GameAreaType.WO_F4_A1;
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        // Unlike the other entries, this one is bound to a fixed mission id rather than to
        // GetNextMainMissionId.
        data.missionId = 30013;
        data.taskSignType = TaskSignType.AcceptS;

        data = gameData.GetTaskNPCLoadData("k10035");
        data.areaType = GameAreaType.WO_T3_H2_L1;
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.DoNotBattle;

        data = gameData.GetTaskNPCLoadData("k10034");
        data.areaType = GameAreaType.WO_F5_A1;
        data.loadState = LoadState.LoadAndActive;
        data.battleState = NPCBattleState.DoNotBattle;

        // "k10014", "k10015", "k10016" and "k10036" all go into the area numbered nextAreaID, but
        // only "k10014" is set to battle.
        data = gameData.GetTaskNPCLoadData("k10014");
        data.loadState = LoadState.LoadAndActive;
        data.missionId = GetNextMainMissionId();
        data.battleState = NPCBattleState.BattleAndSendMissionParam;
        data.areaType = (GameAreaType)nextAreaID;
        data.taskSignType = TaskSignType.AcceptM;

        data = gameData.GetTaskNPCLoadData("k10015");
        data.loadState = LoadState.LoadAndActive;
        data.areaType = (GameAreaType)nextAreaID;
        data.battleState = NPCBattleState.DoNotBattle;

        data = gameData.GetTaskNPCLoadData("k10016");
        // "k10016" is the only entry in this method loaded inactive; every other one is
        // LoadAndActive.
        data.loadState = LoadState.LoadAndInactive;
        data.areaType = (GameAreaType)nextAreaID;
        data.battleState = NPCBattleState.DoNotBattle;

        data = gameData.GetTaskNPCLoadData("k10036");
        data.loadState = LoadState.LoadAndActive;
        data.areaType = (GameAreaType)nextAreaID;
        data.battleState = NPCBattleState.DoNotBattle;

        // 设置不可到达区域
        List<GameAreaType> areas = TransferManager.Instance.GetGameAreas(new int[] { 0, 1, 2, 3, 4 }, new int[] { 0, 1, 2, 4, 6, 7 });
        // The list built from the two index arrays is handed to ResetRestrictArea before state 3
        // is set.
        MapManager.Instance.ResetRestrictArea(areas);


        // The prompt is only registered while PlayerPrefs has no "commented" key. The callback is
        // stored on GetAwardsManager and is not run here.
        if ((!string.IsNullOrEmpty("https://play.google.com/store/apps/details?id=com.example.monstergame")) && (!PlayerPrefs.HasKey("commented")))
        {
            GetAwardsManager.callback11 = () =>
            {
                UIConfirmationBox.Instance.Show(Localization.Get("k216"), () =>
                {
                    // The key is written before the URL opens, so after one confirmation the check
                    // above stops registering the prompt.
                    PlayerPrefs.SetInt("commented", 1);
                    Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.monstergame");
                });
            };
        }

        SetState(3);
        GameUIControl.Instance.AllowControl();
    }
}
