// Stand-in for NGUI's UISprite: holds its sprite name and atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	public string spriteName = "";
	public UIAtlas atlas;
}
