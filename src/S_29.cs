/*
 * Two stages of a floor-climbing quest. The first locks control and shows the pickUp dialog at
 * state 1 or the undone dialog at state 2, then unlocks on close; accepting sets state 2. The
 * second, only at state 2, takes the floor from an STFloors param. On reaching floor 5 it sets
 * state 3 and marks the NPC keyed k10062 to load with a ContinueS sign.
 */
using UnityEngine;

public class Mission_S_29_1:Mission
{
	public override void HandleParam (MissionParam mp)
	{
		if (state == 1) {
			GameUIControl.Instance.NotAllowControl ();
			MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, Step01);
		} else if (state == 2) {
			GameUIControl.Instance.NotAllowControl ();
			MonoSingleton<UIDialogMenu>.Instance.Open (undoneDialogId, Step02);
		}
	}

	void Step01 ()
	{
		GameUIControl.Instance.AllowControl ();
		SetState (2);
	}

	void Step02 ()
	{
		GameUIControl.Instance.AllowControl ();
	}
}

public class Mission_S_29_2:Mission
{
	[SerializeField]
	int currentFloor;

	public override void HandleParam (MissionParam mp)
	{
		if (state == 2) {
			STFloors param = mp as STFloors;
			// Example: stored 3, param 2 is ignored; param 5 is stored and completes the stage. A
			// floor above 5 is stored but does not match.
			if (null != param && param.currentfloor >= currentFloor) {
				currentFloor = param.currentfloor;
				if (currentFloor == 5) {
					SetState (3);
					if (state == 3) {
						NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10062");
						if (null != ld) {
							ld.areaType = GameAreaType.MA_T1;
							ld.loadState = LoadState.LoadAndActive;
							ld.battleState = NPCBattleState.DoNotBattle;
							ld.taskSignType = TaskSignType.ContinueS;
						} else {
							Debug.LogWarning ("没有这个NPC信息:" + "k10062");
						}
					}
				}
			}
		} else {
			Debug.Log ("有任务没有开启 ： " + hashId);
		}
	}
}
