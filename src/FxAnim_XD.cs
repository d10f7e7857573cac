/*
 * Plays the XL charge on the user and waits for it, then the attack animation, a 0.26 s wait and
 * the DD phase, then hits every 0.76 s until the limit and finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FxAnim_XD : SkillFxAnim {
	public override void Play() {
		StartCoroutine(Test());
	}

	IEnumerator Test() {
		SetPsOne();
		while (psXL.isPlaying)
		{
			yield return 1;
		}
		fxAnimInfo.user.GetControl().PlayAtkAnim(GetTarget()[0].GetControl());
		yield return new WaitForSeconds(0.26f);
		SetPsTwo();
		while (psDD.isPlaying)
		{
			yield return 1;
		}
		StartCoroutine(DestroyClonePsDD());
		while (curHitTimes < maxHitTime) {
			HitTarget();
			yield return new WaitForSeconds(0.76f);
		}
		Finished();
	}
}
