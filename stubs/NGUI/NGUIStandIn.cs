// Stand-in for NGUI's UICamera input: a click on an object, as the engine stand-in's StandIn.Click passes it on, and a drag.
using System.Runtime.CompilerServices;
using UnityEngine;

public static class NGUIStandIn
{
	[ModuleInitializer]
	internal static void OnLoad()
	{
		Register();
	}

	/// <summary>Points StandIn.ClickHook at Click.</summary>
	public static void Register()
	{
		StandIn.ClickHook = Click;
	}

	/// <summary>
	/// A tap as NGUI delivers it: press, release, then click, each to the UIEventListener delegate and as the
	/// OnPress / OnClick message to the object's components. Inactive objects and disabled buttons get nothing.
	/// </summary>
	public static void Click(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return;
		UICamera.lastWorldPosition = go.transform.position;
		Press(go, true);
		Press(go, false);
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener != null && listener.onClick != null) listener.onClick(go);
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A drag as NGUI delivers it: press, drag start, one move by delta to the UIEventListener's onDrag, drag end,
	/// release; no click follows. Inactive objects get nothing.
	/// </summary>
	public static void Drag(GameObject go, Vector2 delta)
	{
		if (go == null || !go.activeInHierarchy) return;
		UICamera.lastWorldPosition = go.transform.position;
		Press(go, true);
		go.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener != null && listener.onDrag != null) listener.onDrag(go, delta);
		go.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
		Press(go, false);
	}

	static void Press(GameObject go, bool state)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener != null && listener.onPress != null) listener.onPress(go, state);
		go.SendMessage("OnPress", state, SendMessageOptions.DontRequireReceiver);
	}
}
