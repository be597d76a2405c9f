using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads scenes through play's builders and drives them with the runner's commands.</summary>
public static class Game
{
	static Game()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt"));
		Scenes.Register();
	}

	/// <summary>Clean saves and statics, then the scene.</summary>
	public static void Load(string scene)
	{
		PlayerPrefs.DeleteAll();
		Data.SetDefalutPlayer();
		Data.HiDistance = 0; Data.HiScore = 0; Data.HiTime = 0;
		Data.SoundBGMVolume = 1; Data.SoundSEVolume = 1; Data.VibrateEnabled = false;
		Time.timeScale = 1;
		UnityEngine.Random.InitState(1);
		Engine.errors = 0;
		Engine.Load(scene);
		Engine.Step();
	}

	public static void Run(params string[] commands)
	{
		foreach (var c in commands) Runner.Command(c);
	}

	/// <summary>What the commands print.</summary>
	public static string Out(params string[] commands)
	{
		var old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try { Run(commands); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	public static GameObject Find(string name) => System.Linq.Enumerable.FirstOrDefault(Engine.Active, o => o.name == name);
}
