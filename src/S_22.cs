/// <summary>
/// Side quest for the NPC keyed k12029, in the same two-stage form. At state 1 the pickUp dialog
/// leads to state 2, a task tip, the sign removed, and a task object in FI_T2 activated for the
/// first whenPickUped entry. At state 2 it shows the undone dialog and then unlocks control. The
/// second stage registers award icon_goods_Task08 and, once state is 3 or higher, confirms and then
/// restores the NPC in FI_T2 with AcceptS.
/// </summary>
public class Mission_S_22_1:Mission
{
	NPCBase Yilanbu;
	public override void HandleParam (MissionParam mp)
	{
		Yilanbu = RoleManager.Instance.GetNPCByNameKey ("k12029");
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
		Yilanbu.RemoveTaskSign ();
		// whenPickUped must have at least one entry, or indexing it fails before control is
		// unlocked.
		MapManager.Instance.ActiveTaskMutObj (MapAreaType.TM_Fire, GameAreaType.FI_T2, whenPickUped [0].id);
		GameUIControl.Instance.AllowControl ();
	}
}

public class Mission_S_22_2:Mission
{
	public override void HandleParam (MissionParam mp)
	{
		AddStep ();
		if (state >= 3) {
			// The confirmation only shows at state 3 or above; the award item below is set
			// regardless.
			UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get ("k130006"), () => {
				Step1 ();
			});
		}
		MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem (1, "icon_goods_Task08", Localization.Get ("k8359"));
	}

	void Step1 ()
	{
		NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k12029");
		ld.areaType = GameAreaType.FI_T2;
		ld.loadState = LoadState.LoadAndActive;
		ld.battleState = NPCBattleState.DoNotBattle;
		ld.taskSignType = TaskSignType.AcceptS;
	}
}
