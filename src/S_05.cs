/// <summary>
/// Three stages of one quest, each moving the NPC keyed k10033 along a scripted path. Each stage
/// looks up the NPC and opens a dialog. When the dialog closes, player control is locked and the
/// NPC walks a path whose first leg depends on the direction it turned to face the player. Control
/// is unlocked in the walk's completion callback. That callback also rewrites the saved NPCLoadData
/// for k10033 with its new tile, facing, mission id and sign; the last stage instead hides the NPC
/// and marks it DoNotLoad.
/// </summary>
public class Mission_S_5_1:Mission
{
	NPCBase kardsan;
	PlayerControl player;
	RoleDir dir;
	/// <summary>
	/// Length of the final upward leg. It drops by one when the NPC faces right, because that path
	/// starts with an extra one-tile up step. It is a field that is never reset, so each later run
	/// of the dialog callback while facing right shortens it again.
	/// </summary>
	int ty = 6;

	public override void HandleParam (MissionParam mp)
	{
		player = PlayerControl.Instance;
		kardsan = RoleManager.Instance.GetNPCByNameKey ("k10033");

		Step01 (mp);
	}

	void Step01 (MissionParam mp)
	{
		// The direction returned here is stored so the dialog callback can pick the path.
		dir = kardsan.TowardToRole (player);
		Step02 (mp);
	}

	void Step02 (MissionParam mp)
	{
		MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, () => {
			kardsan.RemoveTaskSign();
			GameUIControl.Instance.NotAllowControl ();
			MoveCtrlNode mcn = new MoveCtrlNode ();
			// Example: facing right gives up 1, right 6, up 5; any other facing gives right 6, up
			// 6. Both paths end six tiles right and six tiles up from the start.
			if (dir == RoleDir.right) {
				ty--;
				mcn.moveDatas.Add (new MoveCtrlData (RoleDir.up, 1, 0.1f));
			}
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.right, 6, 0.1f));
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.up, ty, 0.1f));
			// Everything in this callback runs only after the walk ends, so tX, tY and roleDir
			// read below are the arrival tile and facing.
			kardsan.StartMove (mcn, () => {
				SetState(3);
				NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10033");
				// Points the saved NPC at the first entry of whenFinished. The list must not be
				// empty here.
				ld.missionId = whenFinished [0].id;
				ld.areaType = GameAreaType.WO_F4_A1;
				ld.loadState = LoadState.LoadAndActive;
				ld.battleState = NPCBattleState.BattleAndSendMissionParam;
				kardsan.AddTaskSign(TaskSignType.ContinueS);
				GameUIControl.Instance.AllowControl ();
				ld.x = kardsan.tX;
				ld.y = kardsan.tY;
				ld.dir = kardsan.roleDir;
				ld.usePositionSettings = true;
			});
		});
	}
}

/// <summary>
/// Second stage. The dialog leads to a story battle. The walk is started only from Step, the first
/// callback given to StartStroyBattle; the second callback only sets ContinueS on the saved data.
/// </summary>
public class Mission_S_5_2:Mission
{
	NPCBase kardsan;
	RoleDir dir;

	public override void HandleParam (MissionParam mp)
	{
		kardsan = RoleManager.Instance.GetNPCByNameKey ("k10033");
		Step01 (mp);
	}

	void Step01 (MissionParam mp)
	{
		// The dialog opens before dir is set, but dir is read only in Step, which runs after both
		// the dialog and the battle.
		MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, Step02);
		dir = kardsan.TowardToRole (PlayerControl.Instance);
	}

	void Step02 ()
	{
		NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10033");
		kardsan.RemoveTaskSign ();
		GameUIControl.Instance.NotAllowControl ();
		// ld is captured by the second callback, which changes only the sign and leaves the NPC in
		// place.
		StartStroyBattle (Step, () => {
			ld.taskSignType = TaskSignType.ContinueS;
		});
	}

	void Step ()
	{
		MoveCtrlNode mcn = new MoveCtrlNode ();
		int ty = 6;
		// Example: facing down gives right 1, down 6, left 7; any other facing gives down 6, left
		// 6. Both end six tiles down and six tiles left.
		if (dir == RoleDir.down) {
			ty++;
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.right, 1, 0.1f));
		}
		mcn.moveDatas.Add (new MoveCtrlData (RoleDir.down, 6, 0.1f));
		mcn.moveDatas.Add (new MoveCtrlData (RoleDir.left, ty, 0.1f));
		kardsan.StartMove (mcn, () => {
			SetState(3);
			NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10033");
			ld.missionId = whenFinished [0].id;
			ld.loadState = LoadState.LoadAndActive;
			GameUIControl.Instance.AllowControl ();
			// FinishS here, where the first stage ends with ContinueS.
			kardsan.AddTaskSign (TaskSignType.FinishS);
			ld.x = kardsan.tX;
			ld.y = kardsan.tY;
			ld.dir = kardsan.roleDir;
			ld.usePositionSettings = true;
		});
	}
}

/// <summary>
/// Final stage. After the dialog, the NPC walks off to the left, is deactivated, and is marked not
/// to load or battle.
/// </summary>
public class Mission_S_5_3:Mission
{
	NPCBase kardsan;
	PlayerControl player;
	RoleDir dir;

	public override void HandleParam (MissionParam mp)
	{
		player = PlayerControl.Instance;
		kardsan = RoleManager.Instance.GetNPCByNameKey ("k10033");
		Step01 (mp);
	}

	void Step01 (MissionParam mp)
	{
		dir = kardsan.TowardToRole (player);
		Step02 (mp);
	}

	void Step02 (MissionParam mp)
	{
		MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, () => {
			// State 3 is set before awards. When immediately is set, awards are applied at once
			// and the state moves on to 4 before the walk starts.
			SetState(3);
			kardsan.RemoveTaskSign ();
			if(immediately)
			{
				MonoSingleton<MissionManager>.Instance.ApplyAwards (hashId);//完成任务
				SetState(4);
			}
			GameUIControl.Instance.NotAllowControl ();
			MoveCtrlNode mcn = new MoveCtrlNode ();
			// Facing left, the NPC steps down once before the nine-tile leg left; for any other
			// facing it goes straight left 9.
			if (dir == RoleDir.left) {
				mcn.moveDatas.Add (new MoveCtrlData (RoleDir.down, 1, 0.1f));
			}
			mcn.moveDatas.Add (new MoveCtrlData (RoleDir.left, 9, 0.1f));
			kardsan.StartMove (mcn, () => {
				// Hiding the object and saving DoNotLoad together keep the NPC gone both now and
				// when the area is loaded again.
				kardsan.gameObject.SetActive(false);
				NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10033");
				ld.loadState = LoadState.DoNotLoad;
				ld.battleState = NPCBattleState.DoNotBattle;
				GameUIControl.Instance.AllowControl ();
			});
		});
	}
}
