using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Garnomex {
	public static class GarnomexFont {
		/// <summary>
		/// Per font name, a Dictionary of each character's advance at characterSize 1; null for a
		/// font not read yet.
		/// </summary>
		public static Hashtable Kernings = new Hashtable();
		
		/// <summary>
		/// Reads the text resource named after the font: one "code advance" pair a line, the
		/// character's decimal code and its advance.
		/// </summary>
		public static void ReadFontKerning(string fontName) {
			TextAsset data = Resources.Load(fontName) as TextAsset;
			Dictionary<char, float> advances = new Dictionary<char, float>();
			
			foreach(string line in data.text.Split('\n')) {
				string[] pair = line.Split(new char[] {' ', '\t', '\r'}, System.StringSplitOptions.RemoveEmptyEntries);
				if(pair.Length == 2) {
					advances[(char)int.Parse(pair[0])] = float.Parse(pair[1], CultureInfo.InvariantCulture);
				}
			}
			Kernings[fontName] = advances;
		}
	}
	
	public static class GarnomexText {
		/// <summary>
		/// The loaded text tables, filled by the game: Tables[table][record][tag] is a text.
		/// </summary>
		public static Dictionary<string, Dictionary<string, Dictionary<string, string>>> Tables = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
	}
}
