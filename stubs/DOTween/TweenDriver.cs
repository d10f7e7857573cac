// Stand-in for DOTween's hidden updater: a DontDestroyOnLoad object that advances every live tween each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public class TweenDriver : MonoBehaviour
	{
		static TweenDriver instance;
		static readonly List<Tweener> tweens = new List<Tweener>();

		/// <summary>Registers a tween, making the driver object first (again, after a reset destroyed it).</summary>
		internal static void Add(Tweener tween)
		{
			if (instance == null)
			{
				tweens.Clear();
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				instance = go.AddComponent<TweenDriver>();
			}
			tweens.Add(tween);
		}

		void Update()
		{
			float dt = Time.deltaTime;
			foreach (Tweener t in tweens.ToArray())
			{
				if (!t.killed && t.isPlaying) t.Advance(dt);
			}
			tweens.RemoveAll(t => t.killed);
		}
	}
}
