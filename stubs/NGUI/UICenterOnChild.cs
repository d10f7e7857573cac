// Stand-in for NGUI's UICenterOnChild: moves the scrolled panel so a child sits at the clip centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public GameObject centeredObject;

	/// <summary>
	/// Shifts the nearest parent UIPanel so the target lands on its clip centre (panel position + clipOffset),
	/// moving clipOffset the other way as a scroll does, and records the target as centeredObject.
	/// </summary>
	public void CenterOn(Transform target)
	{
		if (target == null) return;
		centeredObject = target.gameObject;
		UIPanel panel = null;
		for (Transform t = transform; t != null && panel == null; t = t.parent) panel = t.GetComponent<UIPanel>();
		if (panel == null) return;
		Transform pt = panel.transform;
		Vector3 centre = pt.position + new Vector3(panel.clipOffset.x, panel.clipOffset.y, 0f);
		Vector3 delta = target.position - centre;
		delta.z = 0f;
		pt.position = pt.position - delta;
		panel.clipOffset = panel.clipOffset + new Vector2(delta.x, delta.y);
	}
}
