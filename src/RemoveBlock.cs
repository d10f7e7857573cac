/*
 * A board piece that tweens to its grid cell, shows the sprite chosen by its type index, and
 * passes one drag at a time to the RemoveGame singleton for a swap. Dispose plays a scale tween
 * and then destroys the object 0.25 seconds later.
 */
using UnityEngine;

public class RemoveBlock : MonoBehaviour
{
	[HideInInspector]
	public const int offx = 102;
	[HideInInspector]
	public const int offy = 105;
	[HideInInspector]
	public int row;
	[HideInInspector]
	public int column;
	[HideInInspector]
	public int blockType;
	private UISprite sprite;
	private TweenPosition tp;
	private TweenScale ts;

	private void Awake()
	{
		tp = GetComponent<TweenPosition>();
		ts = GetComponent<TweenScale>();
		sprite = this.transform.GetComponent<UISprite>();
		UIEventListener.Get(this.gameObject).onDrag = Drag;
	}

	/// <summary>
	/// The target is (column*offx, row*offy); e.g. row 2, column 3 gives (306, 210, 0), tweened
	/// from wherever the block currently sits.
	/// </summary>
	public void UpdatePos(int _row, int _column)
	{
		row = _row;
		column = _column;
		Vector3 from = this.transform.localPosition;
		Vector3 to = new Vector3(column * offx,row * offy, 0);
		tp.from = from;
		tp.to = to;
		tp.ResetToBeginning();
		tp.PlayForward();
	}

	public void RandomType(int btype)
	{
		blockType = btype;
		sprite.spriteName =MonoSingleton<RemoveGame>.Instance.spriteNameList[blockType];
	}

	private void Drag(GameObject go, Vector2 v2)
	{
		if (!MonoSingleton<RemoveGame>.Instance.canDrag)
			return;
		// Cleared before SwitchBlock so further drag events are ignored until canDrag is true
		// again.
		MonoSingleton<RemoveGame>.Instance.canDrag = false;
		MonoSingleton<RemoveGame>.Instance.SwitchBlock(this, v2);
	}
	public void Dispose()
	{
		ts.ResetToBeginning();
		ts.PlayForward();
		StartCoroutine(DeltaDestroy());
	}
	
	System.Collections.IEnumerator DeltaDestroy()
    {
		yield return new WaitForSeconds(0.25f);
		Destroy(gameObject);
    }
}
