/*
 * Plays the user's attack animation, then after 0.26 s the DD and SJ phases in turn, waiting for
 * each original system to stop, then hits every 0.76 s until the limit and finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FxAnim_DS : SkillFxAnim {
	public override void Play() {
		StartCoroutine(Test());
	}

	IEnumerator Test() {
		fxAnimInfo.user.GetControl().PlayAtkAnim(GetTarget()[0].GetControl());

		yield return new WaitForSeconds(0.26f);
		SetPsTwo();
		while (psDD.isPlaying) {
			yield return 1;
		}
		StartCoroutine(DestroyClonePsDD());
		SetPsThree();
		while (psSJ.isPlaying) {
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
