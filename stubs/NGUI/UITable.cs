// Stand-in for NGUI's UITable: lays out its active children in rows and columns.
using System.Collections.Generic;
using UnityEngine;

public class UITable : UIWidgetContainer
{
	/// <summary>Children per row; 0 puts them all in one row.</summary>
	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool repositionNow = false;

	protected void Start()
	{
		Reposition();
	}

	protected void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	/// <summary>Active children, in hierarchy order, then put in order by Sort.</summary>
	protected List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform t = transform.GetChild(i);
			if (t.gameObject.activeSelf) list.Add(t);
		}
		Sort(list);
		return list;
	}

	/// <summary>Orders the children by name.</summary>
	protected virtual void Sort(List<Transform> list)
	{
		list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
	}

	/// <summary>
	/// Places the children left to right, then top to bottom: each column as wide as its widest child, each row as
	/// tall as its tallest (sizes from the widgets under each child), padding between them.
	/// </summary>
	public void Reposition()
	{
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = (list.Count + cols - 1) / cols;
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[Mathf.Max(1, rows)];
		for (int i = 0; i < list.Count; i++)
		{
			Vector2 size = SizeOf(list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], size.y);
		}
		for (int i = 0; i < list.Count; i++)
		{
			float x = 0f, y = 0f;
			for (int c = 0; c < i % cols; c++) x += colWidth[c] + padding.x;
			for (int r = 0; r < i / cols; r++) y -= rowHeight[r] + padding.y;
			Vector3 p = list[i].localPosition;
			list[i].localPosition = new Vector3(x, y, p.z);
		}
	}

	static Vector2 SizeOf(Transform t)
	{
		Vector2 size = Vector2.zero;
		foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
		{
			size.x = Mathf.Max(size.x, w.width);
			size.y = Mathf.Max(size.y, w.height);
		}
		return size;
	}
}
