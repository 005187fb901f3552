// Stand-in for the Unity engine: Time, Screen, Input, Application, Random, Debug, PlayerPrefs, GUILayout and Gizmos.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double timeD;
		static readonly Stopwatch clock = Stopwatch.StartNew();
		public static float deltaTime { get; private set; }
		public static float time { get { return (float)timeD; } }
		/// <summary>
		/// Fixed at 0.02 with no setter; Unity starts at 0.02 too but lets the step be changed.
		/// </summary>
		public static float fixedDeltaTime { get; } = 0.02f;
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
		public static int frameCount { get; private set; }
		internal static void Advance(float dt) { deltaTime = dt; timeD += dt; frameCount++; }
		internal static void Reset() { timeD = 0; deltaTime = 0; frameCount = 0; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed 480 by 800 until the engine sets it; Unity reports the real screen size.
		/// </summary>
		public static int width { get; internal set; } = 480;
		public static int height { get; internal set; } = 800;
	}

	public enum RuntimePlatform { OSXEditor = 0, Android = 11 }
	public enum SystemLanguage { English = 10 }
	public enum KeyCode { Escape = 27 }
	public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

	public struct Touch
	{
		readonly int id; readonly Vector2 pos; readonly TouchPhase ph;
		public Touch(int fingerId, Vector2 position, TouchPhase phase) { id = fingerId; pos = position; ph = phase; }
		public int fingerId { get { return id; } }
		public Vector2 position { get { return pos; } }
		public TouchPhase phase { get { return ph; } }
	}

	public static class Input
	{
		internal static Touch[] nextTouches = new Touch[0];
		internal static Vector3 nextMouse;
		internal static bool nextHeld;
		internal static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>();
		static Touch[] current = new Touch[0];
		static bool held, wasHeld;
		static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }
		public static int touchCount { get { return current.Length; } }
		public static Vector3 mousePosition { get; private set; }
		/// <summary>
		/// Only button 0 is tracked; Unity also reports the right and middle buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		internal static void NextFrame()
		{
			current = nextTouches;
			wasHeld = held; held = nextHeld; mousePosition = nextMouse;
			keysUp = nextKeys; nextKeys = new HashSet<KeyCode>();
		}
		internal static void Reset()
		{
			nextTouches = current = new Touch[0];
			nextMouse = mousePosition = Vector3.zero; nextHeld = held = wasHeld = false;
			nextKeys.Clear(); keysUp.Clear();
		}
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.Android;
		public static bool isEditor { get; internal set; }
		/// <summary>
		/// Only prints the URL; Unity opens it in the system's browser.
		/// </summary>
		public static void OpenURL(string url) { Engine.Out.WriteLine("OpenURL: " + url); }
	}

	public static class Random
	{
		static System.Random rng = new System.Random();
		public static int seed { set { rng = new System.Random(value); } }
		public static float value { get { return rng.Next(0x1000001) / 16777216f; } }
		public static int Range(int min, int max) { return max > min ? rng.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}

	public static class Debug
	{
		static void Write(string text) { Engine.Out.WriteLine(text); }
		public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Write("Warning: " + message); }
		public static void LogError(object message)
		{
			string text = message == null ? "Null" : message.ToString();
			Engine.Errors.Add(text);
			Write("Error: " + text);
		}
		public static void LogException(Exception exception)
		{
			Engine.Errors.Add(exception.ToString());
			Write("Error: " + exception);
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
		static string path;
		/// <summary>
		/// Setting a path reloads from that file, dropping earlier values; Unity's PlayerPrefs has
		/// no such setter.
		/// </summary>
		public static string FilePath { set { path = value; Load(); } }

		public static int GetInt(string key, int defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { object v; return prefs.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { object v; return prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value ?? ""; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void DeleteKey(string key) { prefs.Remove(key); }

		// A line per key: kind (i, f, s), tab, escaped key, tab, escaped value.
		public static void Save()
		{
			// Without a path nothing is written and the values last only in memory, where Unity's
			// Save writes to the platform's preference storage.
			if (path == null) return;
			var sb = new StringBuilder();
			foreach (var kv in prefs)
			{
				string kind = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string val = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(val)).Append('\n');
			}
			File.WriteAllText(path, sb.ToString());
		}

		internal static void Load()
		{
			prefs.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (var line in File.ReadAllLines(path))
			{
				var f = line.Split('\t');
				if (f.Length != 3) continue;
				string key = Unescape(f[1]), val = Unescape(f[2]);
				int i; float x;
				if (f[0] == "i" && int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) prefs[key] = i;
				else if (f[0] == "f" && float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) prefs[key] = x;
				else if (f[0] == "s") prefs[key] = val;
			}
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}
	}

	public static class GUILayout
	{
		static List<string> drawing = new List<string>();
		static readonly HashSet<string> clicks = new HashSet<string>();
		static int depth;
		public static List<string> Drawn { get; private set; } = new List<string>();
		public static void Click(string text) { clicks.Add(text); }

		public static void Label(string text) { drawing.Add("label: " + text); }
		/// <summary>
		/// Records the call instead of drawing, and returns true once per Click of the same text
		/// rather than on a user's tap.
		/// </summary>
		public static bool Button(string text)
		{
			drawing.Add("button: " + text);
			return clicks.Remove(text);
		}
		public static void BeginHorizontal() { depth++; }
		public static void EndHorizontal()
		{
			if (depth == 0) Debug.LogError("EndHorizontal without BeginHorizontal (mismatched layout group)");
			else depth--;
		}

		internal static void BeginPass() { drawing = new List<string>(); depth = 0; }
		internal static void EndPass() { Drawn = drawing; }
		internal static void Reset() { drawing = new List<string>(); Drawn = new List<string>(); clicks.Clear(); depth = 0; }
	}

	public static class Gizmos
	{
		// Editor only: a phone build draws no gizmos.
		public static Color color { set { } }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
