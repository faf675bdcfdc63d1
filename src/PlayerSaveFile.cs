using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps PlayerSave in a plain text file under Application.persistentDataPath: a key, a tab and its
/// value on each line.
/// </summary>
public static class PlayerSaveFile
{
	static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, "save.txt"); }
	}

	/// <summary>
	/// Replaces the values with the file's; without a file the player is new and has none.
	/// </summary>
	public static void LoadFile()
	{
		PlayerSave.values.Clear();
		if (!File.Exists(FilePath))
			return;
		foreach (string line in File.ReadAllLines(FilePath))
		{
			int tab = line.IndexOf('\t');
			if (tab > 0)
				PlayerSave.values[line.Substring(0, tab)] = line.Substring(tab + 1);
		}
	}

	public static void SaveFile()
	{
		var lines = new List<string>();
		foreach (KeyValuePair<string, string> pair in PlayerSave.values)
			lines.Add(pair.Key + "\t" + pair.Value);
		Directory.CreateDirectory(Application.persistentDataPath);
		File.WriteAllLines(FilePath, lines);
	}
}
