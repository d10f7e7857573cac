/*
 * Clears a status condition, either on a Daldedor picked in the backpack or on a battle target.
 * toRemove chooses the case: All clears any condition, None clears nothing, and any other value
 * clears only a matching condition. The panel path stores useAmount, opens the selection panel,
 * and EndSelect reports through icount how many to consume.
 */
using System;
using UnityEngine;
public class RemoveAbnormal : Item
{
	private int useAmount;
	public AbnormalState toRemove = AbnormalState.Sleep;
	public override void ApplyUsingInPanel(int useAmount)
	{
		this.useAmount = useAmount;
		Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(new Func<DaldedorData, ICount, string>(this.EndSelect));
	}
	private string EndSelect(DaldedorData pokeData, ICount icount)
	{
		string result = string.Empty;
		// A Daldedor with no condition consumes nothing, whatever this item cures.
		if (pokeData.abnormal == AbnormalState.None)
		{
			icount.count = 0;
			return string.Format(Localization.Get("k8241", true), this.GetName(), pokeData.GetDatabase().GetName());
		}
		// All clears whatever the condition is. A specific value succeeds only on an exact match,
		// such as Poisoning on a poisoned target.
		if (this.toRemove == AbnormalState.All)
		{
			pokeData.abnormal = AbnormalState.None;
			result = string.Format(Localization.Get("k8242", true), new object[]
			{
				this.GetName(),
				pokeData.GetDatabase().GetName(),
				DaldedorMgr.Instance.GetAbnormalStateName(this.toRemove)
			});
		}
		else if (this.toRemove == pokeData.abnormal)
		{
			pokeData.abnormal = AbnormalState.None;
			result = string.Format(Localization.Get("k8242", true), new object[]
			{
				this.GetName(),
				pokeData.GetDatabase().GetName(),
				DaldedorMgr.Instance.GetAbnormalStateName(this.toRemove)
			});
		}
		else
		{
			// On a mismatch nothing is consumed, and the message names the target's current
			// condition rather than toRemove.
			icount.count = 0;
			return string.Format(Localization.Get("k8243", true), new object[]
			{
				this.GetName(),
				pokeData.GetDatabase().GetName(),
				DaldedorMgr.Instance.GetAbnormalStateName(pokeData.abnormal)
			});
		}
		// Records useAmount against this item's hashId in the save data before the same amount is
		// reported through icount.
		DataManager.I.currData.UpdateItemAmount(this.database.hashId, this.useAmount);
		icount.count = this.useAmount;
		return result;
	}
	public override void ApplyUsingInBattle(BattlePkm target)
	{
		// None only logs a message. All clears any condition that is present. Any other value
		// clears only a matching condition, and otherwise the message is logged.
		switch (this.toRemove)
		{
		case AbnormalState.None:
			BattleMsg.Log(Localization.Get("k4014", true), null);
			break;
		case AbnormalState.All:
			if (target.abnormal != AbnormalState.None)
			{
				target.SetAbnormalState(AbnormalState.None);
			}
			else
			{
				BattleMsg.Log(Localization.Get("k4014", true), null);
			}
			break;
		default:
			if (target.abnormal == this.toRemove)
			{
				target.SetAbnormalState(AbnormalState.None);
			}
			else
			{
				BattleMsg.Log(Localization.Get("k4014", true), null);
			}
			break;
		}
	}
	/// <summary>
	/// Follows the same rules as the BattlePkm overload, but a null target is ignored and messages
	/// are sent through RPCInBattle.
	/// </summary>
	public override void ApplyUsingInBattle(LBattlePkm target)
	{
		if (target == null)
		{
			return;
		}
		switch (this.toRemove)
		{
		case AbnormalState.None:
			MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(Localization.Get("k4014", true));
			break;
		case AbnormalState.All:
			if (target.abnormal != AbnormalState.None)
			{
				target.SetAbnormalState(AbnormalState.None);
			}
			else
			{
				MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(Localization.Get("k4014", true));
			}
			break;
		default:
			if (target.abnormal == this.toRemove)
			{
				target.SetAbnormalState(AbnormalState.None);
			}
			else
			{
				MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(Localization.Get("k4014", true));
			}
			break;
		}
	}
	public AbnormalState GetTORemove()
	{
		return this.toRemove;
	}
}
