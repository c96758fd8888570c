// Stand-in for Unity's services and settings (PlayerPrefs kept in a file, Screen, QualitySettings, Debug,
// Input, and Social: a sign-in and leaderboard service that is not rebuilt and refuses every request).
// Unity itself can't be had here: see README, "Stand-ins".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	// Kept in a file (one "key<TAB>value" a line) so that a second run sees what the first saved.
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values = new Dictionary<string, string>();
		static string file;

		internal static void Use(string path)
		{
			file = path;
			values = new Dictionary<string, string>();
			if (path != null && File.Exists(path))
				foreach (string[] pair in File.ReadAllLines(path).Select(l => l.Split('\t')).Where(p => p.Length == 2))
					values[pair[0]] = pair[1];
		}

		static string Get(string key) { string value; return values.TryGetValue(key, out value) ? value : null; }

		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static float GetFloat(string key, float defaultValue = 0) { string v = Get(key); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		public static void Save()
		{
			if (file != null)
				File.WriteAllLines(file, values.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public static class Screen
	{
		public static int width = 1024, height = 768;
		public static float dpi;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class QualitySettings
	{
		public static int masterTextureLimit;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("ERROR " + message); }
	}

	// The pointer, set by the host.
	public static class Input
	{
		static bool pressed;

		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int button) { return button == 0 && pressed; }

		internal static void Set(Vector3 position, bool down)
		{
			mousePosition = position;
			pressed = down;
		}
	}

	// No sign-in service here: every request is refused.
	public static class Social
	{
		public static readonly LocalUser localUser = new LocalUser();

		public static void ShowLeaderboardUI() { Console.WriteLine("[social] no service signed in: no leaderboard"); }
		public static void ShowAchievementsUI() { Console.WriteLine("[social] no service signed in: no achievements"); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
	}

	public class LocalUser
	{
		public void Authenticate(Action<bool> callback) { callback(false); }
	}
}
