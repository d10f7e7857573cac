// Stand-in for NGUI's UIPanel: depth, alpha, clipping offset and render queue settings.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	public enum RenderQueue { Automatic, StartAt, Explicit }

	public int depth;
	public Vector2 clipOffset;
	public int startingRenderQueue = 3000;
	public RenderQueue renderQueue = RenderQueue.Automatic;
	[SerializeField] float mAlpha = 1f;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	/// <summary>
	/// Explicit: every widget gets startingRenderQueue. Otherwise the queue starts at startingRenderQueue
	/// (StartAt) or 3000 (Automatic) and rises by one for each lower depth used by this panel's widgets.
	/// </summary>
	internal int RenderQueueFor(UIWidget w)
	{
		if (renderQueue == RenderQueue.Explicit) return startingRenderQueue;
		int start = renderQueue == RenderQueue.StartAt ? startingRenderQueue : 3000;
		List<int> lower = new List<int>();
		foreach (UIWidget o in GetComponentsInChildren<UIWidget>())
		{
			if (o.depth < w.depth && !lower.Contains(o.depth)) lower.Add(o.depth);
		}
		return start + lower.Count;
	}
}
