/*
 * Shows a mark above a role. It plays a sound, attaches to the role at its height, hops up 3.5
 * units and back in 0.1 s each way, then destroys itself after contTime seconds and calls the
 * optional callback.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ExcalmatoryMark : MonoBehaviour
{
	public float contTime = 1;
	public void Play(RoleBase role, System.Action fl)
	{
		ResourceMgr< AudioClip,AudioManager>.Instance.PlaySound(SoundType.ExcalamationMark);
		transform.parent = role.transform;
		Vector3 pos = Vector3.zero;
		pos.y += role.GetRoleHeight();
		this.transform.localPosition = pos;
		this.transform.localScale = Vector3.one;
		Vector3 tps = pos;
		pos.y += 3.5f;
		transform.DOLocalMove (pos, 0.1f).SetEase (Ease.Linear).OnComplete (delegate {
			transform.DOLocalMove(tps, 0.1f).SetEase(Ease.Linear);
		});
		StartCoroutine (CheckDestroy (fl));
	}
	
	IEnumerator CheckDestroy(System.Action fl){
		yield return new WaitForSeconds (contTime);
		Destroy (gameObject);
		if (fl != null) {
			fl();
		}
	}
}
