// Stand-in for the game's web server, not the server: bound to 127.0.0.1, it answers
// requestTime.php with its date and time, keeps the leaderboard tables in a plain text file
// (table, id, name, distance, date; tab-separated), and answers 200 on any other path, standing in
// for the site the network check asks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
	public static class Server
	{
		public static void Main(string[] args)
		{
			Start(int.Parse(args[0]), args.Length > 1 ? args[1] : "scores.txt");
			Console.WriteLine("Game server stand-in on http://127.0.0.1:" + args[0] + "/");
			Thread.Sleep(Timeout.Infinite);
		}

		public static HttpListener Start(int port, string scoresFile)
		{
			var listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			var scores = new Scores(scoresFile);
			new Thread(() =>
			{
				while (listener.IsListening)
				{
					HttpListenerContext context;
					try { context = listener.GetContext(); }
					catch (HttpListenerException) { return; }
					string path = context.Request.Url.AbsolutePath;
					var query = context.Request.QueryString;
					string answer = path.EndsWith("/requestTime.php") ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
						: path.EndsWith("/setScore.php") ? scores.Set(query["table"], query["id"], query["name"], int.Parse(query["distance"]))
						: path.EndsWith("/getScores.php") ? scores.Get(query["table"])
						: "ok";
					byte[] body = Encoding.UTF8.GetBytes(answer);
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
			}) { IsBackground = true }.Start();
			return listener;
		}
	}

	/// <summary>Each player's best per table; a "...Today" score is kept with its date, and
	/// "(Mode)AwardDay" answers the best of yesterday's "(Mode)Today".</summary>
	class Scores
	{
		readonly string file;
		readonly List<string[]> rows = new List<string[]>();

		public Scores(string file)
		{
			this.file = file;
			if (File.Exists(file)) rows.AddRange(File.ReadAllLines(file).Where(l => l != "").Select(l => l.Split('\t')));
		}

		static string Day(int offset) => DateTime.Today.AddDays(offset).ToString("yyyy-MM-dd");

		public string Set(string table, string id, string name, int distance)
		{
			string date = table.EndsWith("Today") ? Day(0) : "";
			lock (rows)
			{
				string[] row = rows.FirstOrDefault(r => r[0] == table && r[1] == id && r[4] == date);
				if (row == null) rows.Add(row = new[] { table, id, name, "0", date });
				if (distance > int.Parse(row[3]))
				{
					row[2] = name;
					row[3] = distance.ToString();
				}
				File.WriteAllLines(file, rows.Select(r => string.Join("\t", r)));
			}
			return "ok";
		}

		/// <summary>A line "id, name, distance" (tab-separated) a player, best first.</summary>
		public string Get(string table)
		{
			bool award = table.EndsWith("AwardDay");
			string date = award ? Day(-1) : table.EndsWith("Today") ? Day(0) : "";
			if (award) table = table.Replace("AwardDay", "Today");
			lock (rows)
				return string.Join("\n", rows.Where(r => r[0] == table && r[4] == date).OrderByDescending(r => int.Parse(r[3])).Select(r => r[1] + "\t" + r[2] + "\t" + r[3]));
		}
	}
}
