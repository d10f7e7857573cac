using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 对场地状态的影响.
/// </summary>
public class Buff_BattleGroundMgr {
	/// <summary>
	/// Lazily created plain object, shared by every ground-changing buff for the whole session.
	/// </summary>
	static Buff_BattleGroundMgr _instance;
	/// <summary>
	/// abnormalSkillID is kept with the same keys as limitAbnormal; they are added and removed
	/// together.
	/// </summary>
	public Dictionary<AbnormalState,int> limitAbnormal = new Dictionary<AbnormalState, int>();//场地上的状态以及剩余的回合数
	public Dictionary<AbnormalState,int> abnormalSkillID = new Dictionary<AbnormalState, int>();


	public static Buff_BattleGroundMgr Instance {
		get { 
			if (_instance == null) {
				_instance = new Buff_BattleGroundMgr();
			}
			return _instance;
		}
	}
	/// <summary>
	/// 检测对方是否对当前场地上存在的状态免疫.
	/// </summary>
	/// <returns>The skill id of the ground state, or 0 if the state is not on the ground.</returns>
	/// <param name="abnormalState">Abnormal state.</param>
	public int CanSetAbnormalState(AbnormalState abnormalState){
		if(limitAbnormal.ContainsKey(abnormalState)){
			return abnormalSkillID[abnormalState];
		}
		// Returns 0 when the state is not on the ground.
		return 0;
	}


	/// <summary>
	/// Rounds the end.
	/// </summary>
	public void RoundEnd(){
		// Keys are copied first because changing a Dictionary while enumerating its Keys throws.
		List<AbnormalState> remove = new List<AbnormalState>();
		foreach(AbnormalState abnormalState in limitAbnormal.Keys){
			remove.Add(abnormalState);
		}

		for(int i = 0; i < remove.Count; i++)
		{
			// One round passes for each state; a state with 1 round left drops to 0 and is
			// removed.
			limitAbnormal[remove[i]]--;
			if(limitAbnormal[remove[i]] <=0){
				limitAbnormal.Remove(remove[i]);
				abnormalSkillID.Remove(remove[i]);
			}
		}
	}
	/// <summary>
	/// 添加一个场地状态效果.
	/// </summary>
	/// <param name="abnormalState">Abnormal state.</param>
	/// <param name="roundNum">Round number.</param>
	public void AddAbnormalRound(AbnormalState abnormalState,int roundNum,int skillID){
		// Re-adding a present state resets its count and source skill rather than stacking.
		if(limitAbnormal.ContainsKey(abnormalState)){
			limitAbnormal[abnormalState] = roundNum;
			abnormalSkillID[abnormalState] = skillID;
		}else{
			limitAbnormal.Add(abnormalState,roundNum);
			abnormalSkillID[abnormalState] = skillID;
		}
	}
}
