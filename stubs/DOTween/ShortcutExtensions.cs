// Stand-in for DOTween's ShortcutExtensions: the Transform move shortcuts.
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		/// <summary>Moves the world position to endValue over duration seconds; starts playing at once.</summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, endValue, duration, false);
		}

		/// <summary>Moves the local position to endValue over duration seconds; starts playing at once.</summary>
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return new Tweener(target, endValue, duration, true);
		}
	}
}
