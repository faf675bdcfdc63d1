using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The leaderboard tables on the game server, beside its requestTime.php. A table answers a line
/// "id, name, distance" (tab-separated) per player, best first; "(Mode)AwardDay" answers
/// yesterday's "(Mode)Today".
/// </summary>
public class Leaderbord : MonoBehaviour
{
	public static Leaderbord instance;

	const string url = "http://gameserver.example/Slope/";

	static readonly string[] modes = { "Easy", "Hard", "Hardcore" };

	public Text textList;
	public Text textPlace;

	[HideInInspector]
	public int winnerCrystal;

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Once the start panel shows, looks for this player among yesterday's winners and, unless the
	/// award was taken today, opens the award panel with that mode's prize.
	/// </summary>
	public void Start()
	{
		StartCoroutine(CheckWinner());
	}

	IEnumerator CheckWinner()
	{
		while (!UIMenu.instance.panelStart.activeSelf)
			yield return null;

		for (int i = 0; i < modes.Length && PlayerSave.GetInt("AwardOncePanel") == 0; i++)
		{
			WWW www = Scores(modes[i] + "AwardDay");
			yield return www;
			string[] rows = Rows(www);
			if (rows.Length > 0 && rows[0].Split('\t')[0] == PlayerSave.GetString("PlayerID"))
			{
				winnerCrystal = MainMenu.instance.winCrystal[i];
				UIMenu.instance.winAwardCrystal.text = " " + winnerCrystal;
				MainMenu.instance.OpenAwardWin(true);
				yield break;
			}
		}
	}

	static WWW Request(string query)
	{
		return new WWW(url + query);
	}

	static WWW Scores(string table)
	{
		return Request("getScores.php?table=" + WWW.EscapeURL(table));
	}

	static string[] Rows(WWW www)
	{
		return www.error == null && www.text != string.Empty ? www.text.Split('\n') : new string[0];
	}

	static string Row(string row)
	{
		string[] cells = row.Split('\t');
		return cells[1] + " " + cells[2] + " " + LocalizationManager.GetWord("m");
	}

	/// <summary>
	/// Posts a distance; the server keeps each player's best.
	/// </summary>
	public static void Set(string table, string id, string name, int distance)
	{
		instance.StartCoroutine(Post("setScore.php?table=" + WWW.EscapeURL(table) + "&id=" + WWW.EscapeURL(id) + "&name=" + WWW.EscapeURL(name) + "&distance=" + distance));
	}

	static IEnumerator Post(string query)
	{
		yield return Request(query);
	}

	/// <summary>
	/// Fills the list with the first ten and the player's own place, then shows it.
	/// </summary>
	public static void Get(string table, string id)
	{
		instance.StartCoroutine(instance.List(table, id));
	}

	IEnumerator List(string table, string id)
	{
		WWW www = Scores(table);
		yield return www;
		string[] rows = Rows(www);
		textList.text = string.Empty;
		textPlace.text = string.Empty;
		for (int i = 0; i < rows.Length; i++)
		{
			if (i < 10)
				textList.text += (i + 1) + ". " + Row(rows[i]) + "\n";
			if (rows[i].Split('\t')[0] == id)
				textPlace.text = (i + 1) + ". " + Row(rows[i]);
		}
		UIMenu.instance.panelList.SetActive(true);
	}

	/// <summary>
	/// Shows yesterday's winner of the table.
	/// </summary>
	public static void GetWinner(string table)
	{
		instance.StartCoroutine(Winner(table));
	}

	static IEnumerator Winner(string table)
	{
		WWW www = Scores(table);
		yield return www;
		string[] rows = Rows(www);
		UIMenu.instance.playerWinner.text = rows.Length > 0 ? Row(rows[0]) : string.Empty;
	}
}
