/*
 * Assigns render queue numbers across a tree of RenderQCtrl components, so that UIPanels and
 * effect materials draw in a set order. Init must run before AddChild or Arrange: it creates
 * childs if needed and, for Effect nodes, collects every renderer material beneath this node.
 * ReGetChilds rebuilds childs from the nearest RenderQCtrl on each branch below this node. Arrange
 * then walks the tree depth first, adding each node's depth to a running queue number.
 */
using UnityEngine;
using System.Collections.Generic;

public class RenderQCtrl : MonoBehaviour
{
	public RQCType rqcType;
	public List<RenderQCtrl> childs;
	public int depth;
	public bool ignore;

	private List<Material> matList;
	public void Init()
	{
		if ( childs == null )
		{
			childs = new List<RenderQCtrl>();
		}

		if ( rqcType == RQCType.Effect )
		{
			matList = new List<Material>();
			GetMaterial(transform);
		}
	}

	public void AddChild(RenderQCtrl rq)
	{
		if ( !childs.Contains(rq) )
		{
			childs.Add(rq);
		}
	}

	public void Arrange(ref int queueId)
	{
		ArrangeIn(this,ref queueId);
	}

	void ArrangeIn(RenderQCtrl target,ref int queueId)
	{
		// Example: starting at 3000, a root with depth 0 and two children with depth 10 get 3000,
		// 3010 and 3020.
		queueId += target.depth;
		if ( target.rqcType == RQCType.Panel )
		{
			UIPanel panel = target.GetComponent<UIPanel>();
			panel.startingRenderQueue = queueId;
		}
		else if ( target.rqcType == RQCType.Effect )
		{
			target.ResetMatRQ(queueId);
		}

		foreach ( RenderQCtrl r in target.childs )
		{
			ArrangeIn(r,ref queueId);
		}
	}

	public void ResetMatRQ(int queueId)
	{
		if ( matList != null )
		{
			foreach ( Material m in matList )
			{
				m.renderQueue = queueId;
			}
		}
	}

	public void ReGetChilds()
	{
		childs = new List<RenderQCtrl>();

		for ( int i = 0,childCount= transform.childCount; i < childCount; i++ )
		{
			ReGetChildsIn(transform.GetChild(i));
		}
	}

	void ReGetChildsIn(Transform target)
	{
		RenderQCtrl r = target.GetComponent<RenderQCtrl>();
		if ( r != null )
		{
			childs.Add(r);
			// The search stops at the first RenderQCtrl on a branch; deeper ones are reached
			// through that node's own childs list.
			return;
		}

		for ( int i = 0,childCount = target.childCount; i < childCount; i++ )
		{
			ReGetChildsIn(target.GetChild(i));
		}
	}

	void GetMaterial(Transform target)
	{
		if ( target.renderer != null )
		{
			matList.Add(target.renderer.material);
		}

		for ( int i = 0, childCount =target.childCount; i < childCount;i ++ )
		{
			GetMaterial(target.GetChild(i));
		}
	}
}
