// Stand-in for NGUI's EventDelegate: a callback kept in a tween's onFinished list, or a method of a script named
// in a view (target, methodName), as a slider's onChange is bound.
using UnityEngine;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback();

	public MonoBehaviour target;
	public string methodName;

	Callback mCallback;

	EventDelegate()
	{
	}

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	public void Execute()
	{
		if (mCallback != null) mCallback();
		else if (target != null && !string.IsNullOrEmpty(methodName)) Engine.Call(target, methodName);
	}
}
