// Stand-in for NGUI's UIGrid: lays out its children in fixed-size cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal }

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells per line; 0 puts them all on one line.</summary>
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;

	protected void Start()
	{
		Reposition();
	}

	/// <summary>The children in hierarchy order, leaving out inactive ones when hideInactive is set.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		return list;
	}

	/// <summary>Makes the transform a child of the grid and lays the grid out again.</summary>
	public void AddChild(Transform trans)
	{
		trans.parent = transform;
		Reposition();
	}

	/// <summary>Cell i goes right (Horizontal) or down (Vertical) and wraps after maxPerLine cells.</summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		for (int i = 0; i < list.Count; i++)
		{
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			Vector3 p = list[i].localPosition;
			if (arrangement == Arrangement.Horizontal)
				list[i].localPosition = new Vector3(along * cellWidth, -across * cellHeight, p.z);
			else
				list[i].localPosition = new Vector3(across * cellWidth, -along * cellHeight, p.z);
		}
	}
}
