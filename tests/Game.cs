// Test helper: starts the program as a new process would, with its own save folder and its own
// game server stand-in, and drives it with the host's commands.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public sealed class Game : IDisposable
{
	public const string Returning = "PlayerID=twb7;NamePlayer=Ann";
	readonly HttpListener server;
	readonly TextWriter console = Console.Out;
	readonly StringWriter printed = new StringWriter();
	public readonly string scores;

	/// <summary>save: "key=value;..." written as the save file, null for none; scores: the
	/// server's scores file; offline: the server can't be reached.</summary>
	public Game(string save = Returning, string scoresFile = "", bool offline = false)
	{
		Console.SetOut(printed);
		Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
		PlayerSave.values.Clear();
		if (save != null)
		{
			foreach (string pair in save.Split(';', StringSplitOptions.RemoveEmptyEntries))
				PlayerSave.SetString(pair.Split('=')[0], pair.Split('=')[1]);
			PlayerSaveFile.SaveFile();
		}
		scores = Path.Combine(Application.persistentDataPath, "scores.txt");
		File.WriteAllText(scores, scoresFile);
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server = GameServer.Server.Start(port, scores);
		Environment.SetEnvironmentVariable("WWW_REDIRECT", "http://127.0.0.1:" + (offline ? 1 : port));
		// The scripts' statics as a new process has them.
		MainMenu.gameType = -1;
		MainMenu.RateCounter = 0;
		NetworkCheck.networkCheck = NetworkCheck.network = true;
		Video.videoLevel = 0;
		Time.timeScale = 1;
		AudioListener.volume = 1;
		Input.acceleration = Vector3.zero;
	}

	public void Dispose()
	{
		server.Stop();
		Console.SetOut(console);
	}

	/// <summary>What the program printed.</summary>
	public string Printed => printed.ToString();

	public static UIMenu UI => UIMenu.instance;
	public static Player Ball => Player.instance;

	public Game Do(params string[] commands)
	{
		foreach (string command in commands) Program.Execute(command);
		return this;
	}

	public Game Frames(int n) => Do("frames " + n);

	/// <summary>Runs frames until done holds, failing if it doesn't within max frames.</summary>
	public Game Until(Func<bool> done, int max = 3000)
	{
		for (; max > 0 && !done(); max--) Frames(1);
		Assert.True(done());
		return this;
	}

	/// <summary>Steers into the Crash block on the left until the lose screen opens.</summary>
	public Game Crash()
	{
		Until(() => Ball.distance > 70).Do("press left");
		return Until(() => UI.panelLose.activeSelf).Do("release left");
	}

	public static int Crystals => PlayerSave.GetInt("Crystal");

	public static GameObject Find(string name) => Engine.Objects.First(o => o.name == name);

	/// <summary>Starts the program in that scene (the menu by default) and runs some frames.</summary>
	public Game Start(string scene = "Scene_0", int frames = 70)
	{
		Program.Start(scene);
		return Frames(frames);
	}

	/// <summary>A run of that mode as SelectType starts it, once the camera has flown in.</summary>
	public Game Run(int type = 0)
	{
		MainMenu.gameType = type;
		return Start("scene_" + type, 150);
	}
}
