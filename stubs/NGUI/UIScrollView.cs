// Stand-in for NGUI's UIScrollView: ResetPosition puts the content back where it started.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	Vector3 startPosition;
	Vector2 startClipOffset;

	void Awake()
	{
		startPosition = transform.localPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) startClipOffset = panel.clipOffset;
	}

	/// <summary>Stops any spring, restores the local position and the panel's clip offset taken at Awake.</summary>
	public void ResetPosition()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		transform.localPosition = startPosition;
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset = startClipOffset;
	}
}
