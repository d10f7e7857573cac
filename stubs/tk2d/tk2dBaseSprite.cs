// Stand-in for tk2d's tk2dBaseSprite: holds the sprite name and sorting order.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] protected string spriteName = "";
	[SerializeField] protected int renderLayer;

	public void SetSprite(string name)
	{
		spriteName = name;
	}

	public int SortingOrder { get { return renderLayer; } set { renderLayer = value; } }
}
