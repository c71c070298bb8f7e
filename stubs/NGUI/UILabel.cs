// Stand-in for NGUI: UILabel (replacement written from the game's calls). Nothing is drawn; the text is laid out
// on a fixed-pitch model (a full-width character is fontSize wide, a half-width one half that, markup like
// [ff0000] / [-] / [url=..] takes no room) so wrapping, printedSize and ResizeHeight behave.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline, Outline8 }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";

	public int fontSize = 16;
	public int spacingX;
	public int spacingY;
	public int maxLineCount;
	public Overflow overflowMethod = Overflow.ShrinkContent;
	public Color effectColor = Color.black;
	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);

	public string text
	{
		get { return mText; }
		set
		{
			mText = value ?? "";
			if (overflowMethod == Overflow.ResizeFreely) { Vector2 size = Measure(mText); width = Mathf.CeilToInt(size.x); height = Mathf.CeilToInt(size.y); }
			else if (overflowMethod == Overflow.ResizeHeight) height = Mathf.CeilToInt(printedSize.y);
		}
	}

	/// <summary>The text as laid out: wrapped to the width and cut to the lines allowed.</summary>
	public string processedText
	{
		get { string final; Wrap(mText, out final); return final; }
	}

	public Vector2 printedSize { get { return Measure(processedText); } }

	int lineHeight { get { return fontSize + spacingY; } }

	/// <summary>Wraps text to the label's width; false (and the cut text) when it needs more lines than allowed.</summary>
	public bool Wrap(string text, out string final)
	{
		float maxWidth = overflowMethod == Overflow.ResizeFreely ? float.MaxValue : Mathf.Max(width, fontSize);
		int maxLines = maxLineCount > 0 ? maxLineCount : int.MaxValue;
		if (overflowMethod == Overflow.ClampContent) maxLines = Mathf.Min(maxLines, Mathf.Max(1, (height + spacingY) / Mathf.Max(1, lineHeight)));
		List<string> lines = new List<string>();
		foreach (string para in (text ?? "").Replace("\r\n", "\n").Split('\n'))
		{
			StringBuilder line = new StringBuilder();
			float w = 0f;
			for (int i = 0; i < para.Length; )
			{
				int m = MarkupLength(para, i);
				if (m > 0) { line.Append(para, i, m); i += m; continue; }
				float cw = CharWidth(para[i]);
				if (w > 0f && w + cw > maxWidth) { lines.Add(line.ToString()); line.Clear(); w = 0f; }
				line.Append(para[i++]);
				w += cw + spacingX;
			}
			lines.Add(line.ToString());
		}
		bool fits = lines.Count <= maxLines;
		if (!fits) lines.RemoveRange(maxLines, lines.Count - maxLines);
		final = string.Join("\n", lines);
		return fits;
	}

	/// <summary>The link under a touch; without glyph positions, the label's first [url=...] link.</summary>
	public string GetUrlAtPosition(Vector3 worldPos)
	{
		int start = mText.IndexOf("[url=");
		if (start < 0) return null;
		int end = mText.IndexOf(']', start);
		return end < 0 ? null : mText.Substring(start + 5, end - start - 5);
	}

	float CharWidth(char c) { return c < 0x2E80 || (c >= 0xFF61 && c <= 0xFF9F) ? fontSize * 0.5f : fontSize; }

	Vector2 Measure(string s)
	{
		string[] lines = s.Split('\n');
		float max = 0f;
		foreach (string line in lines)
		{
			float w = 0f;
			for (int i = 0; i < line.Length; )
			{
				int m = MarkupLength(line, i);
				if (m > 0) { i += m; continue; }
				w += CharWidth(line[i++]) + spacingX;
			}
			if (w > max) max = w;
		}
		return new Vector2(max, lines.Length * lineHeight - spacingY);
	}

	/// <summary>Length of the NGUI markup tag at i ([rrggbb], [rrggbbaa], [-], [b], [/url], [url=..], ...), else 0.</summary>
	internal static int MarkupLength(string s, int i)
	{
		if (s[i] != '[') return 0;
		int close = s.IndexOf(']', i);
		if (close < 0) return 0;
		string tag = s.Substring(i + 1, close - i - 1);
		if (tag.StartsWith("url=")) return close - i + 1;
		switch (tag)
		{
			case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
			case "c": case "/c": case "sub": case "/sub": case "sup": case "/sup": case "/url":
				return close - i + 1;
		}
		if (tag.Length != 6 && tag.Length != 8) return 0;
		foreach (char c in tag) if (!System.Uri.IsHexDigit(c)) return 0;
		return close - i + 1;
	}
}
