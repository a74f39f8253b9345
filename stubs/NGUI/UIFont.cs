// Stand-in for NGUI (2.x API): UIFont, a bitmap font.
// No glyph data ships with the project, so printed sizes use a plain metric: each line is one unit
// high; a narrow (Latin) character advances half a unit and a wide (CJK, Hangul) character one unit.
// Sizes are relative to the font size, as NGUI 2.x labels take their font size from their local scale.
using System.Text;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle
	{
		None,
		Uncolored,
		Colored,
	}

	/// <summary>Size that the text takes when printed, in units of the font size.</summary>
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		return Measure(text, encoding);
	}

	internal static Vector2 Measure(string text, bool encoding)
	{
		if (string.IsNullOrEmpty(text))
		{
			return Vector2.zero;
		}
		if (encoding)
		{
			text = NGUITools.StripSymbols(text);
		}
		float maxWidth = 0f;
		float width = 0f;
		int lines = 1;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (c == '\n')
			{
				if (width > maxWidth)
				{
					maxWidth = width;
				}
				width = 0f;
				lines++;
				continue;
			}
			if (c == '\r')
			{
				continue;
			}
			width += CharWidth(c);
		}
		if (width > maxWidth)
		{
			maxWidth = width;
		}
		return new Vector2(maxWidth, lines);
	}

	internal static float CharWidth(char c)
	{
		return c >= 0x1100 ? 1f : 0.5f;
	}

	/// <summary>Breaks the text into lines no wider than lineWidth units (0: no limit) and at most maxLines lines (0: no limit).</summary>
	internal static string Wrap(string text, float lineWidth, int maxLines)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		StringBuilder sb = new StringBuilder();
		float width = 0f;
		int lines = 1;
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			bool newLine = c == '\n';
			if (!newLine && lineWidth > 0f && width + CharWidth(c) > lineWidth && width > 0f)
			{
				newLine = true;
				i--;
			}
			if (newLine)
			{
				if (maxLines > 0 && lines >= maxLines)
				{
					break;
				}
				sb.Append('\n');
				width = 0f;
				lines++;
				continue;
			}
			sb.Append(c);
			width += CharWidth(c);
		}
		return sb.ToString();
	}
}
