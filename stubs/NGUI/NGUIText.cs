// Stand-in for the NGUI toolkit's NGUIText helpers: colour codes in text.
using UnityEngine;

public static class NGUIText
{
	/// <summary>The colour of the eight hex digits RRGGBBAA at offset in text.</summary>
	public static Color ParseColor32(string text, int offset)
	{
		int r = (HexToDecimal(text[offset]) << 4) | HexToDecimal(text[offset + 1]);
		int g = (HexToDecimal(text[offset + 2]) << 4) | HexToDecimal(text[offset + 3]);
		int b = (HexToDecimal(text[offset + 4]) << 4) | HexToDecimal(text[offset + 5]);
		int a = (HexToDecimal(text[offset + 6]) << 4) | HexToDecimal(text[offset + 7]);
		const float f = 1f / 255f;
		return new Color(f * r, f * g, f * b, f * a);
	}

	/// <summary>The value of one hex digit; 15 for a character that is not one, as NGUI does.</summary>
	static int HexToDecimal(char ch)
	{
		if (ch >= '0' && ch <= '9')
			return ch - '0';
		if (ch >= 'a' && ch <= 'f')
			return ch - 'a' + 10;
		if (ch >= 'A' && ch <= 'F')
			return ch - 'A' + 10;
		return 0xF;
	}
}
