/*
 * Two stages of a side quest given by the NPC keyed k10044. The first shows the pickUp dialog at
 * state 1 or the undone dialog at state 2; any other state does nothing. Accepting sets state 2,
 * clears the NPC's sign and activates a task object in the WI_T2 area for whenPickUped[0]. The
 * second registers an award item and, from state 3 on, asks for confirmation before putting the
 * NPC back with an AcceptS sign.
 */
using UnityEngine;

public class Mission_S_15_1 : Mission
{
	NPCBase lili;
	public override void HandleParam (MissionParam mp)
	{
		lili = RoleManager.Instance.GetNPCByNameKey ("k10044");
		if (state == 1) {
			MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, () => {
				Step1 ();
			});
		} else if (state == 2) {
			MonoSingleton<UIDialogMenu>.Instance.Open (undoneDialogId, () => {
				GameUIControl.Instance.AllowControl ();
			});
		}
	}

	void Step1 ()
	{
		Debug.Log ("可以设置莉莉的状态");
		SetState (2);
		MonoSingleton<UIDialogMenu>.Instance.PlayTaskTips (true);
		lili.RemoveTaskSign ();
		MapManager.Instance.ActiveTaskMutObj (MapAreaType.TM_Wind, GameAreaType.WI_T2, whenPickUped [0].id);
		GameUIControl.Instance.AllowControl ();
	}
}

public class Mission_S_15_2:Mission
{
	public override void HandleParam (MissionParam mp)
	{
		AddStep ();
		if (state >= 3) {
			UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get ("k130004"), () => {
				Step1 ();
			});
		}
		// The award item is set on every call; the state check gates only the confirmation and the
		// NPC rewrite.
		MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem (1, "icon_goods_Task05", Localization.Get ("k70068"));
	}

	void Step1 ()
	{
		NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10044");
		ld.areaType = GameAreaType.WI_T2_H5_L1;
		ld.loadState = LoadState.LoadAndActive;
		ld.battleState = NPCBattleState.DoNotBattle;
		// Only the saved data is changed here; the live NPC object is not touched.
		ld.taskSignType = TaskSignType.AcceptS;
	}
}
