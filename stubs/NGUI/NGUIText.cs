// Stand-in for NGUI's NGUIText: colour codes for [rrggbb] text markup.
using System.Globalization;
using UnityEngine;

public static class NGUIText
{
	/// <summary>"RRGGBBAA" in upper-case hex.</summary>
	public static string EncodeColor(Color c)
	{
		return EncodeColor24(c) + Byte(c.a).ToString("X2");
	}

	/// <summary>"RRGGBB" in upper-case hex.</summary>
	public static string EncodeColor24(Color c)
	{
		return Byte(c.r).ToString("X2") + Byte(c.g).ToString("X2") + Byte(c.b).ToString("X2");
	}

	/// <summary>The colour of the six hex digits at offset, fully opaque.</summary>
	public static Color ParseColor24(string text, int offset)
	{
		float r = Hex(text, offset) / 255f;
		float g = Hex(text, offset + 2) / 255f;
		float b = Hex(text, offset + 4) / 255f;
		return new Color(r, g, b, 1f);
	}

	static int Byte(float v)
	{
		return Mathf.Clamp(Mathf.RoundToInt(v * 255f), 0, 255);
	}

	static int Hex(string text, int at)
	{
		return int.Parse(text.Substring(at, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
	}
}
