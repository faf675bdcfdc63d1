using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The shown words in the player's language. Resources/Localization.txt holds a header of language
/// keys and then a key and its words on each line, tab-separated. The language is kept in
/// PlayerSave under "Lang"; a new player reads the first language, English.
/// </summary>
public static class LocalizationManager
{
	static string[] langs;
	static Dictionary<string, string[]> words;

	static void Load()
	{
		string[] lines = (Resources.Load("Localization") as TextAsset).text.Split('\n');
		langs = lines[0].TrimEnd('\r').Split('\t');
		words = new Dictionary<string, string[]>();
		for (int i = 1; i < lines.Length; i++)
		{
			string[] row = lines[i].TrimEnd('\r').Split('\t');
			if (row.Length == langs.Length)
				words[row[0]] = row;
		}
	}

	public static string GetWord(string key)
	{
		if (words == null)
			Load();
		int column = Math.Max(1, Array.IndexOf(langs, PlayerSave.GetString("Lang")));
		string[] row;
		return words.TryGetValue(key, out row) ? row[column] : key;
	}

	public static void SetLangKey(string lang)
	{
		PlayerSave.SetString("Lang", lang);
	}
}
