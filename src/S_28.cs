/*
 * Three stages of a hand-over quest. Mission_S_28_1 accepts at state 1. At state 2 it sends the
 * first stored creature of daldedorId at level 50 or above to hashId + 1 as a DaldedorTrans, or
 * shows the undone dialog if there is none. Mission_S_28_2 keeps that creature and opens a
 * backpack picker. A matching pick is removed from the bag and hashId + 1 is sent. Mission_S_28_3
 * grants a random creature of daldedorId and resets the NPC keyed k10061.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hand-over quest: the player needs a creature of daldedorId at level 50 or above.
/// </summary>
public class Mission_S_28_1:Mission
{
	public int daldedorId;

	public override void HandleParam (MissionParam mp)
	{
		// Locked for both branches. At state 1 Step01 unlocks it; at state 2 only the no-match
		// path does.
		GameUIControl.Instance.NotAllowControl ();
		if (state == 1) {
			MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, Step01);
		} else if (state == 2) {
			Step02 ();
		}
		base.HandleParam (mp);
	}

	void Step01 ()
	{
		SetState (2);
		MonoSingleton<UIDialogMenu>.Instance.PlayTaskTips (true);
		GameUIControl.Instance.AllowControl ();
	}

	void Step02 ()
	{
		List<DaldedorData> logged_daldedors = DataManager.I.currData.GetDaldedors ();
		// The loop returns on the first match, so only one creature is handed on and the undone
		// dialog is skipped.
		for (int i = 0; i < logged_daldedors.Count; i++) {
			if (logged_daldedors [i].hashId == daldedorId && logged_daldedors [i].level >= 50) {
				// Control stays locked here; the next stage unlocks it when its picker closes.
				MonoSingleton<MissionManager>.Instance.SendParam (new DaldedorTrans{ hashId = hashId + 1, daldedor = logged_daldedors [i] });
				return;
			}
		}
		MonoSingleton<UIDialogMenu>.Instance.Open (undoneDialogId, () => {
			GameUIControl.Instance.AllowControl ();
		});
	}

	bool IsHaveDaldedor ()
	{
		List<DaldedorData> logged_daldedors = DataManager.I.currData.GetDaldedors ();

		for (int i = 0; i < logged_daldedors.Count; i++) {
			if (logged_daldedors [i].hashId == daldedorId && logged_daldedors [i].level >= 50) {
				return true;
			}
		}

		return false;
	}
}

public class Mission_S_28_2:Mission
{
	/// <summary>
	/// Set only from a DaldedorTrans param. Another param type leaves the value from an earlier
	/// call, and Step01 runs only while it is non-null.
	/// </summary>
	DaldedorData daldedor;

	public override void HandleParam (MissionParam mp)
	{
		DaldedorTrans param = mp as DaldedorTrans;
		if (null != param) {
			daldedor = param.daldedor;
		} else {
			Debug.LogWarning (string.Format ("Side Mission {0} MissionParam is null", hashId));
		}
		if (null != daldedor) {
			Step01 ();
		}
		base.HandleParam (mp);
	}

	void Step01 ()
	{
		GameUIControl.Instance.LoadUINoMaskNP (GameUIType.Backpack_SelectPanel, UICallBack);
	}

	void UICallBack (GameObject go)
	{
		go.GetComponent<Panel_Backpack_SelectPanel> ().ShowUI (Process, 1, () => {
			GameUIControl.Instance.AllowControl ();
		});
	}

	/// <summary>
	/// Only list[0] is checked, and only by species hashId and level. Any creature of that species
	/// at 50 or above passes, not only the one handed over by the first stage.
	/// </summary>
	void Process (List<DaldedorData> list, Action Cancel)
	{
		// The pick must match the species and be level 50 or above, and the pick is removed.
		if (daldedor.hashId == list [0].hashId && list [0].level >= 50) {
			DataManager.I.currData.BagRemoveDaldedor (list [0]);
			SetState (3);
			// Sent after state 3 and the bag removal, so the next stage sees the creature already
			// gone.
			MonoSingleton<MissionManager>.Instance.SendParam (new MissionParam{ hashId = hashId + 1 });
			if (null != Cancel) {
				Cancel ();
			}
		} else {
			// On a mismatch a tip is shown and Cancel is not called, so the picker stays open for
			// another choice.
			MonoSingleton<GetAwardsManager>.Instance.SetMallTips (Localization.Get ("k5018"));
		}
	}
}

public class Mission_S_28_3:Mission
{
	public int daldedorId;

	public override void HandleParam (MissionParam mp)
	{
		MonoSingleton<UIDialogMenu>.Instance.Open (pickUpDialogId, Step01);
	}

	void Step01 ()
	{
		DaldedorDataInDB pdb = DaldedorMgr.Instance.GetDaldedorDataInDB (daldedorId);
		if (pdb != null) {
			DaldedorData pd = pdb.RandomDaldedor (1);
			if (pd != null) {
				// CaptureDaldedor must return true before the state or the NPC change; otherwise
				// the call ends silently.
				if (DataManager.I.currData.CaptureDaldedor (pd)) {
					SetState (3);
					// The captured tip appears 1.5 seconds later, after Step02 has already
					// unlocked control.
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
		if (immediately) {
			MonoSingleton<UIDialogMenu>.Instance.PlayTaskTips (false);
			MonoSingleton<MissionManager>.Instance.ApplyAwards (hashId);
			SetState (4);
		}
		NPCLoadData ld = DataManager.I.currData.GetTaskNPCLoadData ("k10061");
		ld.areaType = GameAreaType.MA_T1;
		ld.loadState = LoadState.LoadAndActive;
		ld.battleState = NPCBattleState.DoNotBattle;
		ld.taskSignType = TaskSignType.None;
		GameUIControl.Instance.AllowControl ();
	}
}
