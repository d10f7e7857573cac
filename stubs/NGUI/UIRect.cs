// Stand-in for NGUI's UIRect: the base of widgets and panels.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }

	/// <summary>No anchors are held by the stand-in, so there is nothing to move.</summary>
	public void UpdateAnchors() { }
}
