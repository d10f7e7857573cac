/*
 * Two stages of a capture quest. Mission_S_24_1 counts the player's stored daldedors whose hashId
 * equals monsterId and reports progress to the mission at hashId + 1 as GetDaldedorNum: the full
 * count on acceptance, only the gain on later talks, and the total with isfinished once count is
 * reached. Mission_S_24_3 grants one random creature of daldedorId. It shows a capture tip after a
 * delay and resets the NPC keyed k10055 to load with no sign.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mission_S_24_1:Mission
{
	public int monsterId;
	public int count;
	NPCBase Heidi;
	/// <summary>
	/// The last count reported, so Step02 can send only the increase. Example: with 2 reported and
	/// 4 now owned, it sends 2 and stores 4.
	/// </summary>
	int already_count;

	public override void HandleParam (MissionParam mp)
	{
		// Control is locked up front; Step03 is what unlocks it.
		GameUIControl.Instance.NotAllowControl ();
		Heidi = RoleManager.Instance.GetNPCByNameKey ("k10055");
		if (state == 1) {
			MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, Step01);
		} else if (state == 2) {
			Step02 ();
		} else {
			Debug.Log ("错误代码，missionID：" + hashId);
			// Any state other than 1 or 2 is logged and only unlocks control.
			Step03 ();
		}
	}

	void Step01 ()
	{
		SetState (2);
		MonoSingleton<UIDialogMenu>.Instance.PlayTaskTips (true);

		// 当前捕获到的数量
		int currentCount = GetDaldeDorCount ();
		already_count = currentCount;
		// If three or more are already owned when the quest is accepted, the ContinueS sign is
		// added right away.
		if (currentCount >= 3) {
			Heidi.AddTaskSign (TaskSignType.ContinueS);
		}
		MonoSingleton<MissionManager>.Instance.SendParam (new GetDaldedorNum{ hashId = hashId + 1, count = currentCount });
		Step03 ();
	}

	void Step02 ()
	{
		List<DaldedorData> pd = DataManager.I.currData.GetDaldedors ();
		if (pd == null) {
			Debug.Log ("没有拿到精灵队列");
			return;
		}
		int ct = 0;
		for (int i = 0; i < pd.Count; i++) {
			if (pd [i].hashId == monsterId) {
				ct++;
			}
		}
		// While fewer than count are owned, the undone dialog shows and a report is sent only if
		// the number rose. Otherwise the total goes out with isfinished set.
		if (count > ct) {
			MonoSingleton<UIDialogMenu>.Instance.Open (undoneDialogId, Step03);
			if (already_count < ct) {
				MonoSingleton<MissionManager>.Instance.SendParam (new GetDaldedorNum{ hashId = hashId + 1, count = ct - already_count });
				already_count = ct;
			}
		} else {
			MonoSingleton<MissionManager>.Instance.SendParam (new GetDaldedorNum{ hashId = hashId + 1, count = ct, isfinished = true });
		}
	}

	void Step03 ()
	{
		GameUIControl.Instance.AllowControl ();
	}

	int GetDaldeDorCount ()
	{
		List<DaldedorData> pd = DataManager.I.currData.GetDaldedors ();
		int ct = 0;
		for (int i = 0; i < pd.Count; i++) {
			if (pd [i].hashId == monsterId) {
				ct++;
			}
		}
		return ct;
	}
}

public class Mission_S_24_3:Mission
{
	public int daldedorId;

	public override void HandleParam (MissionParam mp)
	{
		MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, Step01);
	}

	void Step01 ()
	{
		DaldedorDataInDB pdb = DaldedorMgr.Instance.GetDaldedorDataInDB (daldedorId);
		// If the DB entry or the random roll is null, or CaptureDaldedor returns false, nothing
		// changes and state stays.
		if (pdb != null) {
			DaldedorData pd = pdb.RandomDaldedor (1);
			if (pd != null) {
				if (DataManager.I.currData.CaptureDaldedor (pd)) {
					SetState (3);
					// The tip panel loads 1.5 seconds later; Step02 runs at once without waiting
					// for it.
					LogicHelper.WaitFor (() => {
						GameUIControl.Instance.LoadUINP(GameUIType.Panel_GetCeleMonsterData, (go) => {
							go.GetComponent<UICapturedTip>().Open(CapturedTitle.GetANewPkm,pd);
						});
					}, 1.5f);
					Step02 ();
				}
			}
		}
	}

	void Step02 ()
	{
		// When immediately is set, awards are applied and the state is moved to 4 here.
		if (immediately) {
			MonoSingleton<MissionManager>.Instance.ApplyAwards (hashId);
			MonoSingleton<UIDialogMenu>.Instance.PlayTaskTips (false);
			SetState (4);
		}
		NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10055");
		ld.areaType = GameAreaType.FI_T2;
		ld.loadState = LoadState.LoadAndActive;
		ld.battleState = NPCBattleState.DoNotBattle;
		ld.taskSignType = TaskSignType.None;
		GameUIControl.Instance.AllowControl ();
	}
}
