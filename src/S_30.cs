/// <summary>
/// Two stages of a scripted walk with the NPC keyed k10063. The first runs only at state 1: it sets
/// state 2, turns the NPC toward the player and opens the dialog. After the dialog the NPC walks
/// off, and one second later the player is walked along a path chosen by the player's facing. On
/// arrival the two face each other and a param goes to hashId + 1. The second stage shows its
/// dialog, sets state 3, unlocks control and saves the NPC's current tile and facing.
/// </summary>
public class Mission_S_30_1:Mission
{
	NPCBase YaLi;
	PlayerControl player;

	public override void HandleParam (MissionParam mp)
	{
		if (state == 1) {
			SetState (2);
			YaLi = RoleManager.Instance.GetNPCByNameKey ("k10063");
			player = PlayerControl.Instance;
			GameUIControl.Instance.NotAllowControl ();
			YaLi.TowardToRole (player);
			MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, Step01);
		}
	}

	void Step01 ()
	{
		MoveCtrlNode mcn = new MoveCtrlNode ();
		// Facing left gives down 1, left 2, down 15; any other facing gives left 2, down 16. Both
		// end two tiles left and sixteen down.
		if (YaLi.roleDir != RoleDir.left) {
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.left, 2, 0.1f));
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.down, 16, 0.1f));
		} else {
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.down, 1, 0.1f));
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.left, 2, 0.1f));
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.down, 15, 0.1f));
		}
		YaLi.StartMove (mcn);
		// The player's walk starts one second later without waiting for the NPC's walk, which has
		// no completion callback.
		LogicHelper.WaitFor (Step02, 1f);
	}

	void Step02 ()
	{
		MoveCtrlNode mcn = new MoveCtrlNode ();
		// The first leg depends on facing: down gives left 1, down 17; left gives left 2, down 16;
		// up gives left 1, down 15; any other facing gives down 16.
		if (player.roleDir == RoleDir.down) {
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.left, 1, 0.1f));
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.down, 17, 0.1f));
		} else if (player.roleDir == RoleDir.left) {
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.left, 2, 0.1f));
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.down, 16, 0.1f));
		} else if (player.roleDir == RoleDir.up) {
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.left, 1, 0.1f));
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.down, 15, 0.1f));
		} else {
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.down, 16, 0.1f));
		}
		// Bicycle and run are switched off and the player forced idle before the scripted move
		// starts.
		Panel_Control.Instance.ResetBicycleBtn (false);
		Panel_Control.Instance.ResetRunBtn (false);
		player.ChangePlayState (PlayState.idle);
		// Step03 runs only when the player's walk completes.
		player.StartMove (mcn, Step03);
	}

	void Step03 ()
	{
		YaLi.TowardToRole (player);
		player.TowardToRole (YaLi);
		AddStep ();
		MonoSingleton<MissionManager>.Instance.SendParam (new MissionParam{ hashId = hashId + 1 });
	}
}

public class Mission_S_30_2:Mission
{
	NPCBase YaLi;

	public override void HandleParam (MissionParam mp)
	{
		YaLi = RoleManager.Instance.GetNPCByNameKey ("k10063");
		// Control locked in the first stage stays locked until this dialog's Step01.
		MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, Step01);
	}

	void Step01 ()
	{
		SetState (3);
		if (immediately) {
			MonoSingleton<UIDialogMenu>.Instance.PlayTaskTips (false);
		}
		GameUIControl.Instance.AllowControl ();
		NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10063");
		ld.areaType = GameAreaType.WA_T1;
		ld.loadState = LoadState.LoadAndActive;
		ld.battleState = NPCBattleState.DoNotBattle;
		ld.taskSignType = TaskSignType.None;
		// Saves where YaLi stands now, after the first stage's walk, so the NPC is reloaded at
		// that tile and facing.
		ld.x = YaLi.tX;
		ld.y = YaLi.tY;
		ld.dir = YaLi.roleDir;
		ld.usePositionSettings = true;
	}
}
