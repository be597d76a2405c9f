// Stand-in for the engine's runtime services: Time, Input, KeyCode, Debug, Application, Handheld,
// PlayerPrefs (kept in a text file), WaitForSeconds and the script attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		internal static float sinceLoad;
		public const float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
		/// <summary>
		/// deltaTime is the fixed step times timeScale, so every frame lasts 0.02 s of unscaled
		/// time; Unity measures it from real frame time and lets fixedDeltaTime be set.
		/// </summary>
		public static float deltaTime => fixedDeltaTime * timeScale;
		public static float timeSinceLevelLoad => sinceLoad;
	}

	public enum KeyCode { A, K, L, O, P, Q, S, X, Z, Space, Escape }

	/// <summary>Keys are held by the runner; Down and Up compare this frame with the last.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static HashSet<KeyCode> now = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
		public static void Hold(KeyCode k) => held.Add(k);
		public static void Release(KeyCode k) => held.Remove(k);
		internal static void NextFrame() { last = now; now = new HashSet<KeyCode>(held); }
		public static bool GetKey(KeyCode k) => now.Contains(k);
		public static bool GetKeyDown(KeyCode k) => now.Contains(k) && !last.Contains(k);
		public static bool GetKeyUp(KeyCode k) => last.Contains(k) && !now.Contains(k);
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogWarning(object message) => Console.WriteLine("[warning] " + message);
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		/// <summary>The scene is swapped at the end of the frame.</summary>
		public static void LoadLevel(string name) => Engine.pendingLoad = name;
	}

	public static class Handheld
	{
		public static void Vibrate() => Console.WriteLine("[device] vibrates");
	}

	/// <summary>Kept in playerprefs.txt in the working directory, or at the path in PLAYERPREFS_PATH.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt";

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(Path))
					foreach (var line in File.ReadAllLines(Path))
					{
						int i = line.IndexOf('=');
						if (i > 0) values[line.Substring(0, i)] = line.Substring(i + 1);
					}
				return values;
			}
		}

		public static void SetInt(string key, int v) => Values[key] = v.ToString(CultureInfo.InvariantCulture);
		public static void SetFloat(string key, float v) => Values[key] = v.ToString("R", CultureInfo.InvariantCulture);
		/// <summary>
		/// Newlines become spaces so that each pair fits on one line of the file; Unity's
		/// PlayerPrefs keeps strings unchanged.
		/// </summary>
		public static void SetString(string key, string v) => Values[key] = v.Replace("\n", " ");
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static int GetInt(string key) => Values.TryGetValue(key, out var s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;
		public static float GetFloat(string key) => Values.TryGetValue(key, out var s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
		public static string GetString(string key) => Values.TryGetValue(key, out var s) ? s : "";
		/// <summary>
		/// The file is written only here and by DeleteAll; Unity also writes preferences by itself
		/// when the application quits.
		/// </summary>
		public static void Save() => File.WriteAllLines(Path, Values.Select(p => p.Key + "=" + p.Value));
		public static void DeleteAll() { values = new Dictionary<string, string>(); Save(); }
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header) { }
	}

	public enum TextAnchor { UpperCenter }
}
