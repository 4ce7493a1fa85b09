using System.Collections.Generic;
using System.Text;
using Garnomex;

public static class D_TextFiles
{
	/// <summary>
	/// Round-trip text of a float in the current culture, as Convert.ToSingle reads it back.
	/// </summary>
	public static string Float(float f)
	{
		return f.ToString("R");
	}

	/// <summary>
	/// Breaks the text at spaces so that no line is wider than wrap, measured with the font's
	/// advances times characterSize. A word wider than wrap stands alone on its line; line
	/// breaks already in the text are kept.
	/// </summary>
	public static string WordWrap(string text, float wrap, string fontName, float characterSize)
	{
		if (GarnomexFont.Kernings[fontName] == null)
			GarnomexFont.ReadFontKerning(fontName);
		Dictionary<char, float> advances = (Dictionary<char, float>)GarnomexFont.Kernings[fontName];

		StringBuilder wrapped = new StringBuilder();
		float space = Width(" ", advances, characterSize);
		string[] lines = text.Split('\n');
		for (int i = 0; i < lines.Length; i++)
		{
			if (i > 0)
				wrapped.Append('\n');
			float width = -1;
			foreach (string word in lines[i].Split(' '))
			{
				float w = Width(word, advances, characterSize);
				if (width < 0)
				{
					width = w;
				}
				else if (width + space + w > wrap)
				{
					wrapped.Append('\n');
					width = w;
				}
				else
				{
					wrapped.Append(' ');
					width += space + w;
				}
				wrapped.Append(word);
			}
		}
		return wrapped.ToString();
	}

	static float Width(string s, Dictionary<char, float> advances, float characterSize)
	{
		float w = 0;
		foreach (char c in s)
		{
			float a;
			advances.TryGetValue(c, out a);
			w += a;
		}
		return w * characterSize;
	}
}
