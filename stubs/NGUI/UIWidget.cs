// Stand-in for NGUI's UIWidget: holds colour, alpha, depth and size.
using UnityEngine;

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;
	[SerializeField] protected Material mMat;

	UIDrawCall mDrawCall;

	public override float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public virtual Texture mainTexture { get { return null; } set { } }

	public virtual Material material { get { return mMat; } set { mMat = value; } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>Snaps the local position to whole units.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
	}

	/// <summary>The draw call of the panel above this widget; null when no panel holds it.</summary>
	public UIDrawCall drawCall
	{
		get
		{
			UIPanel panel = FindPanel();
			if (panel == null || !gameObject.activeInHierarchy) return null;
			if (mDrawCall == null) mDrawCall = new UIDrawCall();
			mDrawCall.finalRenderQueue = panel.RenderQueueFor(this);
			return mDrawCall;
		}
	}

	UIPanel FindPanel()
	{
		Transform t = transform;
		while (t != null)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
			t = t.parent;
		}
		return null;
	}
}
