// Stand-in for NGUI's UIProgressBar: holds a value from 0 to 1; a change of value runs the onChange delegates.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	[SerializeField] protected float mValue = 1f;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			foreach (EventDelegate del in new List<EventDelegate>(onChange))
			{
				if (del != null) del.Execute();
			}
		}
	}
}
