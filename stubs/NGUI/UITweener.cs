// Stand-in for NGUI's UITweener: runs a value from 'from' to 'to' over 'duration' seconds of frames, then calls onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float mFactor = 0f;
	bool mForward = true;

	/// <summary>Gets (or adds) the tween on the object, rewinds it and starts it forward. A new one runs from and to the current value.</summary>
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
		{
			comp = go.AddComponent<T>();
			comp.SetStartToCurrentValue();
			comp.SetEndToCurrentValue();
		}
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mForward = true;
		comp.enabled = true;
		return comp;
	}

	public void PlayForward() { Play(true); }

	public void PlayReverse() { Play(false); }

	void Play(bool forward)
	{
		mForward = forward;
		enabled = true;
	}

	/// <summary>Back to the start of the current direction, and shows that value.</summary>
	public void ResetToBeginning()
	{
		mFactor = mForward ? 0f : 1f;
		OnUpdate(mFactor);
	}

	public void SetOnFinished(EventDelegate del)
	{
		onFinished.Clear();
		onFinished.Add(del);
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		SetOnFinished(new EventDelegate(del));
	}

	public void AddOnFinished(EventDelegate del)
	{
		onFinished.Add(del);
	}

	protected void Update()
	{
		float step = duration > 0f ? Time.deltaTime / duration : 1f;
		mFactor = Mathf.Clamp01(mFactor + (mForward ? step : -step));
		OnUpdate(mFactor);
		if ((mForward && mFactor >= 1f) || (!mForward && mFactor <= 0f))
		{
			enabled = false;
			foreach (EventDelegate del in new List<EventDelegate>(onFinished))
			{
				if (del != null) del.Execute();
			}
		}
	}

	/// <summary>Shows the value at factor (0 = from, 1 = to).</summary>
	protected abstract void OnUpdate(float factor);
	protected abstract void SetStartToCurrentValue();
	protected abstract void SetEndToCurrentValue();
}
