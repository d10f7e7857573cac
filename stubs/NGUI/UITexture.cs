// Stand-in for NGUI's UITexture: holds its texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	/// <summary>Takes the texture's own size, then snaps the position.</summary>
	public override void MakePixelPerfect()
	{
		if (mTexture != null)
		{
			width = mTexture.width;
			height = mTexture.height;
		}
		base.MakePixelPerfect();
	}
}
