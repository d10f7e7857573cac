/*
 * Buff that makes two independent rolls each time it applies. One puts abnormalState on the target
 * if the target can take it, and the other adds modifyRanks to the target.
 */
using UnityEngine;
/// <summary>
/// 按概率使目标进入异常状态并修改能力等级.
/// </summary>
public class Buff_BuffAndAbnormal : BattleBuff {


	[SerializeField] AbnormalState abnormalState;
	[Range(0f, 1f)]
	[SerializeField]float abnormalOdds;
	[SerializeField] ModifyRanks modifyRanks;
	[Range(0f, 1f)]
	[SerializeField]float buffOdds;

	public override void Affect(){

		base.Affect();

		// Random.value lies in 0 to 1 inclusive, so with abnormalOdds 0.3 the state is tried about
		// 30% of the time.
		if (Random.value <= abnormalOdds) {
			if(Target().CanToAbnormalState(abnormalState)){
				Target().SetAbnormalState(abnormalState);
			}

		}
		if (Random.value <= buffOdds) {
			Target().ModifyRanksAddValue(modifyRanks);
		}

	}

	public override void LAffect(){
		
		base.LAffect();

		if (Random.value <= abnormalOdds) {
			if(LTarget().CanToAbnormalState(abnormalState)){
				LTarget().SetAbnormalState(abnormalState);
			}
		}
		if (Random.value <= buffOdds) {
			LTarget().ModifyRanksAddValue(modifyRanks);
		}
	}
}
