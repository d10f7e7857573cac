// Stand-in for NGUI's UILabel: holds its text and font.
using UnityEngine;

public class UILabel : UIWidget
{
	public string text = "";
	public Font trueTypeFont;

	/// <summary>NGUI's own spelling. A Font sets trueTypeFont; anything else clears it.</summary>
	public Object ambigiousFont
	{
		get { return trueTypeFont; }
		set { trueTypeFont = value as Font; }
	}
}
