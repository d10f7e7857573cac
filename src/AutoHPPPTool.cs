/*
 * Spends the save's pooled auto-heal counters on the current party, but only if at least one
 * member has health above zero. For each member it starts three coroutines: one refills health,
 * one refills skill uses and one clears an abnormal state. Each coroutine draws from and lowers a
 * shared pool in curData. StartCoroutine runs each body up to its first yield straight away, so
 * members are served in list order and later members only get what is left.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AutoHPPPTool : MonoSingleton<AutoHPPPTool>
{
	GameData curData;

	public void Process()
	{
		curData = DataManager.I.currData;
		var allPM = DataManager.I.currData.GetDaldedors();
		if(IsAllDeath(allPM)) return;
		for(int i = 0; i < allPM.Count; i++){
			var pm = allPM[i];
			if(curData.autoHPCount > 0){ // up hp;
				StartCoroutine(UpHP(pm));
			}
			if(curData.autoPPCount > 0){ // up pp;
				StartCoroutine(UpPP(pm));
			}
			if(curData.autoBUFFCount > 0){ //up buff;
				StartCoroutine(UpBuff(pm));
			}
		}
	}

	/// <summary>
	/// Returns false as soon as any member has health above zero. An empty list counts as all dead,
	/// so Process then does nothing.
	/// </summary>
	bool IsAllDeath(List<DaldedorData> allPM)
	{
		bool isDead = true;
		for (int i = 0; i < allPM.Count; i++)
		{
			var pm = allPM[i];
			if (pm.health > 0)
			{
				return false;
			}
		}
		return isDead;
	}

	IEnumerator UpBuff(DaldedorData pd)
	{
		// The buff pool is spent only when the member actually has an abnormal state.
		if(pd.abnormal != AbnormalState.None){
			pd.abnormal = AbnormalState.None;
			curData.autoBUFFCount--;
		}
		yield return 1;
	}

	IEnumerator UpHP (DaldedorData pd)
	{
		// The missing health is drawn from the pool. With max 100, health 70 and pool 50, health
		// fills to 100 and the pool keeps 20. With a pool of 20, health rises to 90 and the pool
		// drops to 0.
		int hp = pd.GetMaxHealth() - pd.health;
		if(curData.autoHPCount >= hp){
			pd.ResetHealth();
			curData.autoHPCount -= hp;
		} else {
			pd.health += curData.autoHPCount;
			curData.autoHPCount = 0;
		}

		yield return 1;
	}

	IEnumerator UpPP (DaldedorData pd)
	{
		for(int i = 0; i < pd.skillEquiped.Count; i++){
			var sd = pd.skillEquiped[i];
			// Each equipped skill gets up to its missing uses. When the pool can't cover a skill,
			// the skill takes the rest and the loop stops, so later skills get nothing.
			int ppTime = sd.MaxTimes() - sd.Times();
			if(curData.autoPPCount >= ppTime){
				sd.ChangTimes(ppTime);
				curData.autoPPCount -= ppTime;
			} else {
				sd.ChangTimes(curData.autoPPCount);
				curData.autoPPCount = 0;
				break;
			}
		}
		yield return 1;
	}
}
