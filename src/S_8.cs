/// <summary>
/// Two stages of a side quest for the NPC keyed k10020 in the water area. At state 1 the pickUp
/// dialog leads to state 2, a task tip, the sign cleared, and a task object in WA_T1 activated for
/// whenPickUped[0]. State 2 gives the undone dialog, and other states do nothing. The second stage
/// adds a step, sets award icon_goods_Task03, and from state 3 confirms before moving the NPC to
/// WA_T1_H4_L1.
/// </summary>
public class Mission_S_8_1:Mission
{
	NPCBase duoer;
	public override void HandleParam (MissionParam mp)
	{
		duoer = RoleManager.Instance.GetNPCByNameKey ("k10020");
		if (state == 1) {
			MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, () => {
				Step1 ();
			});
		} else if (state == 2) {
			MonoSingleton<UIDialogMenu>.Instance.Open (undoneDialogId, () => {
				// Only this branch and Step1 unlock control; any other state leaves control as it
				// was.
				GameUIControl.Instance.AllowControl ();
			});
		}
	}

	void Step1 ()
	{
		SetState (2);
		MonoSingleton<UIDialogMenu>.Instance.PlayTaskTips (true);
		duoer.RemoveTaskSign ();
		MapManager.Instance.ActiveTaskMutObj (MapAreaType.TM_Water, GameAreaType.WA_T1, whenPickUped [0].id);
		GameUIControl.Instance.AllowControl ();
	}
}

public class Mission_S_8_2:Mission
{
	public override void HandleParam (MissionParam mp)
	{
		AddStep ();
		if (state >= 3) {
			UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get ("k130002"), () => {
				Step1 ();
			});
		}
		MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem (1, "icon_goods_Task03", Localization.Get ("k70066"));
	}

	void Step1 ()
	{
		NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10020");
		ld.areaType = GameAreaType.WA_T1_H4_L1;
		ld.loadState = LoadState.LoadAndActive;
		ld.battleState = NPCBattleState.DoNotBattle;
		// FinishS here, where the other confirmation stages set AcceptS.
		ld.taskSignType = TaskSignType.FinishS;
	}
}
