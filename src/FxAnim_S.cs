/*
 * Plays only the SJ phase, preceded by the attack animation and a 0.26 s wait unless the effect is
 * listed, then hits every 0.76 s and finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FxAnim_S : SkillFxAnim {
	/// <summary>
	/// 特写后不播放攻击动画的招式列表
	/// </summary>
	private static List<string> notAtkSkill = new List<string> {
		"skillfx1048",
		"skillfx1069",
		"skillfx1089"
	};

	public override void Play() {
		StartCoroutine(ModelOne());
	}

	IEnumerator ModelOne() {
		// Matches the GameObject name, which follows SkillDataInDB.fxName's skillfx-plus-id form.
		if (notAtkSkill.IndexOf(gameObject.name) == -1) {
			fxAnimInfo.user.GetControl().PlayAtkAnim(GetTarget()[0].GetControl());
			yield return new WaitForSeconds(0.26f);
		}
        SetPsThree();
        while (psSJ.isPlaying)
        {
            yield return 1;
        }
		StartCoroutine(DestroyClonePsSJ());

		// The do-while lands at least one hit even when maxHitTime is 0.
		do {
			HitTarget();
			yield return new WaitForSeconds(0.76f);
		} while (curHitTimes < maxHitTime);
		Finished();
	}
}
