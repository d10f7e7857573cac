/// <summary>
/// Accept-then-remind quest giver for the machinery area's hidden item.
/// </summary>
public class Mission_S_27_1:Mission
{
	NPCBase Kevin;
	public override void HandleParam (MissionParam mp)
	{
		Kevin = RoleManager.Instance.GetNPCByNameKey ("k10056");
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
		Kevin.RemoveTaskSign ();
		// whenPickUped must hold at least one entry.
		MapManager.Instance.ActiveTaskMutObj (MapAreaType.TM_Machinery, GameAreaType.MA_T1, whenPickUped [0].id);
		GameUIControl.Instance.AllowControl ();
	}
}

/// <summary>
/// Counts found items and, at state 3 or more, lets the player confirm sending the character back.
/// </summary>
public class Mission_S_27_2:Mission
{
	public override void HandleParam (MissionParam mp)
	{
		AddStep ();
		if (state >= 3) {
			UISingleton<UIConfirmationBox>.Instance.Show (Localization.Get ("k130006"), () => {
				Step1 ();
			});
		}
		MonoSingleton<GetAwardsManager>.Instance.SetAwardsItem (1, "icon_goods_Task09", Localization.Get ("k8360"));
	}

	void Step1 ()
	{
		NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10056");
		// Saved placement, applied when the area next loads.
		ld.areaType = GameAreaType.MA_T1;
		ld.loadState = LoadState.LoadAndActive;
		ld.battleState = NPCBattleState.DoNotBattle;
		ld.taskSignType = TaskSignType.AcceptS;
	}
}
