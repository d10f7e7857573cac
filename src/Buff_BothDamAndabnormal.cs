/*
 * Buff that makes the last skill's user lose HP equal to the total damage that skill dealt, then
 * tries to put abnormal on both that user and the target. Affect reads BattleMgr, and LAffect
 * reads the networked LBattleMgr and RPCInBattle.
 */
using UnityEngine;

//重置自爆技能使用者伤害 同时使两个精灵中毒
public class Buff_BothDamAndabnormal : BattleBuff {
	[SerializeField] AbnormalState abnormal;

	public override void Affect(){

		base.Affect();
		int totalDMg = MonoSingleton<BattleMgr>.Instance.GetLastSkillTotalDmgs();

		BattlePkm actioner = MonoSingleton<BattleMgr>.Instance.GetLastSkillActioner();
		if(actioner!=null){
			// Health changes by minus the total, so a skill that dealt 30 damage costs its user 30
			// HP.
			actioner.ChangeHealth(-totalDMg);
		}

		if(actioner!=null && actioner.CanToAbnormalState(abnormal)){
			actioner.SetAbnormalState(abnormal);
		}

		BattlePkm target = Target();
		if(target.CanToAbnormalState(abnormal)){
			target.SetAbnormalState(abnormal);
		}

	}
	public override void LAffect(){

		base.LAffect();
		int totalDMg = MonoSingleton<LBattleMgr>.Instance.lastTotalDmgs;

		LBattlePkm actioner = MonoSingleton<RPCInBattle>.Instance.GetLastSkillActioner();
		if(actioner!=null){
			actioner.ChangeHP(-totalDMg);
		}

		if(actioner!=null && actioner.CanToAbnormalState(abnormal)){
			actioner.SetAbnormalState(abnormal);
		}

		LBattlePkm target = LTarget();
		if(target.CanToAbnormalState(abnormal)){
			target.SetAbnormalState(abnormal);
		}

	}

}
