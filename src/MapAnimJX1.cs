/*
 * Bobs the object between fixed points above and below its start position. Each finished tween
 * starts the next in the other direction, and Stop and Play pause and resume the latest tween.
 */
using UnityEngine;
using DG.Tweening;

public class MapAnimJX1 : MapAnimBase
{
	public float stepTime = 1;

	public float upOffset;
	Vector3 top;
	public float downOffset;
	Vector3 bot;

	bool bUp;

	Tweener rcTweener;
	void Start()
	{
		Vector3 oriPos = this.transform.position;
		top = oriPos;
		top.y += upOffset;
		bot = oriPos;
		bot.y += downOffset;
		bUp = true;
	}

	public override void Play ()
	{
		isPlaying = true;
		if (rcTweener != null) {
			rcTweener.Play();
		} else {
			HandlePlay();
		}
	}

	public override void Stop ()
	{
		rcTweener.Pause ();
		isPlaying = false;
	}

	void HandlePlay()
	{
		// bUp starts true and is flipped first, so the first move goes toward bot.
		bUp = !bUp;
		Vector3 target = bUp?top:bot;
		rcTweener = transform.DOMove (target, stepTime).SetEase (Ease.Linear).OnComplete (HandlePlay);
	}
}
