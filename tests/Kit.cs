using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the host's scenes on a fresh data folder and reads what they print and save.</summary>
static class Kit
{
	public static string NewData()
	{
		string dir = Path.Combine(Path.GetTempPath(), "knight-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	public static GameScene Game(string data = null, string saved = null)
	{
		data ??= NewData();
		if (saved != null) File.WriteAllText(Path.Combine(data, "scoreInfo.dat"), saved);
		EngineLoop.Reset(data);
		GameScene scene = GameScene.Build();
		Host.Frames(1);
		return scene;
	}

	public static string Save(string data) => File.ReadAllText(Path.Combine(data, "scoreInfo.dat"));

	/// <summary>Runs the action and returns what the game logged meanwhile.</summary>
	public static string Log(Action action)
	{
		TextWriter old = Console.Out;
		var log = new StringWriter();
		Console.SetOut(log);
		try { action(); } finally { Console.SetOut(old); }
		return log.ToString();
	}

	public static void Click(params string[] names)
	{
		foreach (string name in names) Assert.True(Host.Click(name), "cannot click " + name);
	}

	/// <summary>Opens world 0 and ends the tutorial, so the knight runs.</summary>
	public static void Play(GameScene s)
	{
		Click("Start", "World0");
		Host.Frames(3);
		Click("TutorialDone");
	}

	public static bool Active(string name) => GameObject.Find(name) != null;
}
