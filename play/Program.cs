// The start: does the engine's part, registering the scene builders, loading HomeLoad and running
// the frame loop on the commands of an input script (a file, or stdin without one).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		Engine.Load("HomeLoad");
		foreach (var line in args.Length > 0 ? File.ReadLines(args[0]) : Lines(Console.In)) Runner.Command(line);
		Engine.Quit();
	}

	static IEnumerable<string> Lines(TextReader r)
	{
		for (string s; (s = r.ReadLine()) != null;) yield return s;
	}
}

public static class Runner
{
	static float Seconds(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	public static void Frames(float seconds)
	{
		for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--) Engine.Step();
	}

	/// <summary>wait S, key K, hold K S, click NAME, seed N, show, # comment. A key is released for a frame after it is pressed.</summary>
	public static void Command(string line)
	{
		line = line.Trim();
		if (line.Length == 0) return;
		Console.WriteLine("> " + line);
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w[0])
		{
			case "wait": Frames(Seconds(w[1])); break;
			case "key":
			case "hold":
				var k = Enum.Parse<KeyCode>(w[1], true);
				Input.Hold(k);
				Frames(w[0] == "key" ? Time.fixedDeltaTime : Seconds(w[2]));
				Input.Release(k);
				Engine.Step();
				break;
			case "click":
				var item = Engine.Active.Where(o => o.name == w[1]).Select(o => o.GetComponent<tk2dUIItem>()).FirstOrDefault(i => i != null);
				if (item == null || !item.Click()) Console.WriteLine("[click] nothing clickable named " + w[1]);
				else Engine.Step();
				break;
			case "seed": UnityEngine.Random.InitState(int.Parse(w[1])); break;
			case "show": Show(); break;
			case "#": break;
			default: Console.WriteLine("[runner] unknown command " + w[0]); break;
		}
	}

	/// <summary>What a player reads: texts and bars a camera sees, and the dialogs shown.</summary>
	public static void Show()
	{
		var seen = Engine.Active.Where(Engine.Visible).ToArray();
		foreach (var o in seen)
		{
			var text = o.GetComponent<tk2dTextMesh>();
			if (text != null) Console.WriteLine("  " + o.name + ": " + text.text);
			var bar = o.GetComponent<tk2dSlicedSprite>();
			if (bar != null) Console.WriteLine("  " + o.name + " width " + bar.dimensions.x.ToString("0.#", CultureInfo.InvariantCulture));
		}
		Console.WriteLine("  shown: " + string.Join(", ", Scenes.dialogs.Where(d => seen.Contains(d)).Select(d => d.name)));
	}
}
