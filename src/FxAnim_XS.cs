/*
 * Plays the XL charge on the user, then the attack animation, a 0.26 s wait and the SJ phase on
 * the targets, skipping DD, then hits every 0.76 s until the limit and finishes.
 */
using UnityEngine;
using System.Collections;

public class FxAnim_XS : SkillFxAnim {
	public override void Play() {
		StartCoroutine(ModelOne());
	}

	IEnumerator ModelOne() {
        SetPsOne();
        while (psXL.isPlaying)
        {
            yield return 1;
        }
		fxAnimInfo.user.GetControl().PlayAtkAnim(GetTarget()[0].GetControl());
		yield return new WaitForSeconds(0.26f);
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
