using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Localised texts from Resources/loc.txt: a tab-separated table whose first row names the
/// SystemLanguage of each column after the key column; "\n" in a text is a line break. A change
/// of default_language relabels the text_local objects, which poll it.
/// </summary>
public static class loc
{
	public static SystemLanguage default_language = Application.systemLanguage;
	static Dictionary<SystemLanguage, Dictionary<string, string>> texts;

	public static string get(string key)
	{
		if (texts == null)
			Load();
		string s;
		Dictionary<string, string> t;
		if (texts.TryGetValue(default_language, out t) && t.TryGetValue(key, out s))
			return s;
		if (texts.TryGetValue(SystemLanguage.English, out t) && t.TryGetValue(key, out s))
			return s;
		return key;
	}

	static void Load()
	{
		texts = new Dictionary<SystemLanguage, Dictionary<string, string>>();
		TextAsset asset = Resources.Load<TextAsset>("loc");
		if (asset == null)
			return;
		string[] lines = asset.text.Replace("\r", string.Empty).Split('\n');
		string[] head = lines[0].Split('\t');
		SystemLanguage[] langs = new SystemLanguage[head.Length];
		for (int c = 1; c < head.Length; c++)
		{
			langs[c] = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), head[c]);
			texts[langs[c]] = new Dictionary<string, string>();
		}
		for (int l = 1; l < lines.Length; l++)
		{
			string[] cells = lines[l].Split('\t');
			for (int c = 1; c < cells.Length && c < head.Length; c++)
				if (cells[c] != string.Empty)
					texts[langs[c]][cells[0]] = cells[c].Replace("\\n", "\n");
		}
	}
}
