/// <summary>
/// Two stages of a side quest for the NPC keyed k10047 in the fire area. The first opens the pickUp
/// dialog at state 1, which leads to accepting the quest: state 2, a task tip, the sign cleared,
/// and a task object activated in FI_T1 for whenPickUped[0]. At state 2 it shows the undone dialog,
/// and any other state does nothing. The second stage registers an award and, from state 3,
/// confirms and then rewrites the NPC's load data into FI_T1_H9_L1 with AcceptS.
/// </summary>
public class Mission_S_19_1:Mission
{
	NPCBase bella;
	public override void HandleParam (MissionParam mp)
	{
		bella = RoleManager.Instance.GetNPCByNameKey ("k10047");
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
		SetState (2);
		MonoSingleton<UIDialogMenu>.Instance.PlayTaskTips (true);
		bella.RemoveTaskSign ();
		MapManager.Instance.ActiveTaskMutObj (MapAreaType.TM_Fire, GameAreaType.FI_T1, whenPickUped [0].id);
		GameUIControl.Instance.AllowControl ();
	}
}

public class Mission_S_19_2:Mission
{
	public override void HandleParam (MissionParam mp)
	{
		AddStep ();
		if (state >= 3) {
			// Step1 runs only if the confirmation box calls back; otherwise the NPC load data
			// stays as it was.
			UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get ("k130005"), () => {
				Step1 ();
			});
		}
		MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem (1, "icon_goods_Task06", Localization.Get ("k70069"));
	}

	void Step1 ()
	{
		NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10047");
		ld.areaType = GameAreaType.FI_T1_H9_L1;
		ld.loadState = LoadState.LoadAndActive;
		ld.battleState = NPCBattleState.DoNotBattle;
		ld.taskSignType = TaskSignType.AcceptS;
	}
}
