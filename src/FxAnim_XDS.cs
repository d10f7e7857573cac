/*
 * Runs all three phases in order: XL on the user, then the attack animation and a 0.26 s wait, DD
 * toward the targets and SJ on them, each awaited until its original system stops, then timed hits
 * and Finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FxAnim_XDS : SkillFxAnim {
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
		SetPsThree();
		while (psSJ.isPlaying)
		{
			yield return 1;
		}
		StartCoroutine(DestroyClonePsSJ());
		while (curHitTimes < maxHitTime) {
			HitTarget();
			yield return new WaitForSeconds(0.76f);
		}
		Finished();
	}
}
