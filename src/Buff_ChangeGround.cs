/*
 * Puts abnormalState on the ground for roundNum rounds under this buff's HashId. Reapplying resets
 * the count, and each RoundEnd lowers it.
 */
using UnityEngine;
/// <summary>
/// 改变场地.
/// </summary>
public class Buff_ChangeGround : BattleBuff {
	[SerializeField]AbnormalState abnormalState;
	[SerializeField]int roundNum = 1;

	public override void Affect(){

		base.Affect();
		Buff_BattleGroundMgr.Instance.AddAbnormalRound(abnormalState,roundNum,HashId());
	}

	public override void LAffect(){
		base.LAffect();
		Buff_BattleGroundMgr.Instance.AddAbnormalRound(abnormalState,roundNum,HashId());
	}
}
