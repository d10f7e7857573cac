/*
 * Two main-quest steps shaped like the others: block control, take the NPC from a
 * BattleMissionParam, clear its sign, face the player, play the pickup dialog, then write load
 * data and complete. The first step sends the k10030 NPC to FI_T1_H10_L1 as the battle-ready
 * holder of the next main mission. The second hands the next main mission to the NPC just spoken
 * to.
 */
using UnityEngine;

public class Mission_M_36_1 : Mission
{
	private NPCBase caesar;
	private PlayerControl player;

	public override void HandleParam(MissionParam mp)
	{
		player = PlayerControl.Instance;
		GameUIControl.Instance.NotAllowControl();

		BattleMissionParam bmp = (BattleMissionParam)mp;
		caesar = bmp.npc;
		caesar.RemoveTaskSign();
		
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
		// The NPC spoken to will not battle after this; it is set before the next NPC is prepared.
		ld.battleState = NPCBattleState.DoNotBattle;

		// ＊杜克
		ld = DataManager.I.currData.GetTaskNPCLoadData("k10030");
		ld.areaType = GameAreaType.FI_T1_H10_L1;
		ld.loadState = LoadState.LoadAndActive;
		ld.missionId = GetNextMainMissionId();
		ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        ld.taskSignType = TaskSignType.FinishM;

		SetState(Mission.StateComplete);
		
		GameUIControl.Instance.AllowControl();
    }
}

public class Mission_M_36_2 : Mission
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
	
	private void Procedure01()
	{
		duke.TowardToRole(player);
		
		MonoSingleton<UIDialogMenu>.Instance.Open(pickUpDialogId, Procedure02);
	}
	
	private void Procedure02()
	{
		// ＊杜克
		NPCLoadData ld = duke.loadData;
		ld.missionId = GetNextMainMissionId();
		ld.battleState = NPCBattleState.BattleAndSendMissionParam;
        duke.AddTaskSign(TaskSignType.AcceptM);
        SetState(Mission.StateComplete);
		
		GameUIControl.Instance.AllowControl();
    }
}
