// Stand-in for DOTween's Tweener: moves a transform's (local) position to an end value over frames, then calls OnComplete.
using UnityEngine;

namespace DG.Tweening
{
	public class Tweener
	{
		internal readonly Transform target;
		readonly bool local;
		readonly Vector3 endValue;
		readonly float duration;
		Vector3 startValue;
		bool started;
		float elapsed;
		Ease ease = Ease.OutQuad;
		TweenCallback onComplete;
		internal bool isPlaying = true;
		internal bool killed;

		internal Tweener(Transform target, Vector3 endValue, float duration, bool local)
		{
			this.target = target;
			this.endValue = endValue;
			this.duration = duration;
			this.local = local;
			TweenDriver.Add(this);
		}

		public Tweener SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public Tweener OnComplete(TweenCallback action)
		{
			onComplete = action;
			return this;
		}

		public void Play() { isPlaying = true; }

		public void Pause() { isPlaying = false; }

		/// <summary>One frame: the start value is taken on the first one; at the end the tween is done and OnComplete runs.</summary>
		internal void Advance(float dt)
		{
			if (target == null) { killed = true; return; }
			if (!started)
			{
				started = true;
				startValue = local ? target.localPosition : target.position;
			}
			elapsed += dt;
			float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
			Vector3 v = Vector3.Lerp(startValue, endValue, Eased(t));
			if (local) target.localPosition = v; else target.position = v;
			if (t >= 1f)
			{
				killed = true;
				if (onComplete != null) onComplete();
			}
		}

		float Eased(float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InQuad: return t * t;
				case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
				default: return 1f - (1f - t) * (1f - t);
			}
		}
	}
}
