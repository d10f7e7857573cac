// Stand-in for tk2d's tk2dBaseSprite: holds the sprite name, colour and sorting order.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] protected string spriteName = "";
	[SerializeField] protected Color _color = Color.white;
	[SerializeField] protected int renderLayer;

	public void SetSprite(string name)
	{
		spriteName = name;
	}

	public tk2dSpriteDefinition CurrentSprite { get { return new tk2dSpriteDefinition { name = spriteName }; } }

	public Color color { get { return _color; } set { _color = value; } }

	public int SortingOrder { get { return renderLayer; } set { renderLayer = value; } }
}
