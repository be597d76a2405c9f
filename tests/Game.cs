/*
 * Gives every test a clean game. The static constructor points PlayerPrefs at a temp file and
 * registers the scenes once. Load clears saves and statics, optionally applies and saves changes,
 * seeds the random generator, zeroes the engine error count, loads the scene and runs its first
 * step. Level also starts play. Reflection helpers reach private members up the base class chain.
 * Test parallelization is disabled because every test shares these statics and one engine.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Loads scenes through play's builders and drives them with the runner's commands.</summary>
public static class Game
{
	static Game()
	{
		// Set before any PlayerPrefs use, so every run writes to the same temp file.
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt"));
		Scenes.Register();
	}

	/// <summary>Clean saves and statics, the given save changes, then the scene.</summary>
	public static void Load(string scene, Action save = null)
	{
		PlayerPrefs.DeleteAll();
		Data.SetDefalutPlayer();
		Data.HiDistance = 0; Data.HiScore = 0; Data.HiTime = 0;
		Data.SoundBGMVolume = 1; Data.SoundSEVolume = 1; Data.VibrateEnabled = false;
		// The groups are saved only after the lambda runs, so the scene loads the changed values.
		if (save != null) { save(); Data.SavePlayer(); Data.SaveStat(0); Data.SaveOption(); }
		Time.timeScale = 1;
		// A fixed seed makes random rolls such as damage repeat across runs.
		UnityEngine.Random.InitState(1);
		Engine.errors = 0;
		Engine.Load(scene);
		// One step runs the new scene's first frame before the test inspects it.
		Engine.Step();
	}

	/// <summary>The level, started with Escape, the player standing still.</summary>
	public static PlayerManager Level(Action save = null)
	{
		Load("LevelLoad", save);
		Run("key Escape");
		// Movement is disabled after Escape starts the run, so the player stands still.
		PlayerManager.Instance.moveEnable = false;
		return PlayerManager.Instance;
	}

	public static void Run(params string[] commands)
	{
		foreach (var c in commands) Runner.Command(c);
	}

	/// <summary>What the commands print.</summary>
	public static string Out(params string[] commands) => Out(() => Run(commands));

	public static string Out(Action action)
	{
		var old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		// Console.Out is restored even if the action throws.
		try { action(); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	public static GameObject Find(string name) => Engine.Active.FirstOrDefault(o => o.name == name);
	public static GameObject[] All(string name) => Engine.Active.Where(o => o.name == name).ToArray();
	public static string Text(string name) => Find(name).GetComponent<tk2dTextMesh>().text;
	public static float Width(string name) => Find(name).GetComponent<tk2dSlicedSprite>().dimensions.x;
	public static bool Shown(string name) => Find(name) is GameObject o && Engine.Visible(o);
	public static LevelRun LevelRun => (LevelRun)LevelManager.Instance;

	/// <summary>Spawns a prefab from the level's pools at a world position.</summary>
	public static T Spawn<T>(T prefab, Vector3 at) where T : Component => prefab.Spawn(LevelManager.Instance.itemParent, at, Quaternion.identity);
	public static GameObject Spawn(GameObject prefab, Vector3 at) => prefab.Spawn(LevelManager.Instance.enemyParent, at, Quaternion.identity);

	/// <summary>
	/// Searches the type's own fields, then its own methods, then its base type in turn. A private
	/// member declared on a base class is found this way. Past object, it throws ArgumentException
	/// with the name.
	/// </summary>
	static MemberInfo Member(Type t, string name) =>
		t == null ? throw new ArgumentException(name) : (MemberInfo)t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly)
			?? t.GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly) ?? Member(t.BaseType, name);

	/// <summary>A private or protected field's value.</summary>
	public static T Get<T>(object o, string field) => (T)((FieldInfo)Member(o.GetType(), field)).GetValue(o);
	/// <summary>
	/// A method name here fails the FieldInfo cast.
	/// </summary>
	public static void Set(object o, string field, object value) => ((FieldInfo)Member(o.GetType(), field)).SetValue(o, value);
	/// <summary>Calls a private or protected method.</summary>
	public static object Call(object o, string method, params object[] args) => ((MethodInfo)Member(o.GetType(), method)).Invoke(o, args);
}
