// The start: builds the scene, starts the ranking server, enters the title menu and turns typed commands into frames and input.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		Console.OutputEncoding = Encoding.UTF8;
		string prefs = Environment.GetEnvironmentVariable("GAME_PREFS");
		PlayerPrefs.FilePath = prefs == null ? "playerprefs.txt" : prefs.Length == 0 ? null : prefs;
		using (var server = new RankingServer())
		{
			int seed;
			if (int.TryParse(Environment.GetEnvironmentVariable("GAME_SEED"), out seed)) UnityEngine.Random.seed = seed;
			SceneBuilder.Build();
			Property.ApiUrl = server.Url;
			Commands.Frames(1);
			string line;
			while ((line = Console.ReadLine()) != null && Commands.Run(line)) { }
		}
		return Engine.Errors.Count == 0 ? 0 : 1;
	}
}

// The typed commands; Run takes one line and answers false on quit.
public static class Commands
{
	const float Frame = 1f / 60;

	public static bool Run(string line)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return true;
		Engine.Out.WriteLine("> " + line);
		var w = line.Split(new[] { ' ' }, 2);
		string rest = w.Length > 1 ? w[1].Trim() : "";
		var a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (w[0])
			{
				case "wait": Frames((int)Math.Round(Num(a[0]) / Frame)); break;
				case "tap": Tap(Num(a[0]), Num(a[1])); break;
				case "drag": Drag(Num(a[0]), Num(a[1]), Num(a[2]), Num(a[3]), a.Length > 4 ? Num(a[4]) : 0.5f, 12); break;
				case "flick": Drag(Num(a[0]), Num(a[1]), Num(a[2]), Num(a[3]), a.Length > 4 ? Num(a[4]) : 0.1f, 0); break;
				case "click": UICamera.Click(Find(rest)); Frames(1); break;
				case "input":
					// The path is the shortest leading part that names an active UIInput (paths have spaces); the rest is the text.
					int cut = 0;
					GameObject field = null;
					while (field == null && cut < rest.Length)
					{
						cut = rest.IndexOf(' ', cut + 1);
						if (cut < 0) cut = rest.Length;
						field = GameObject.Find(rest.Substring(0, cut));
						if (field != null && field.GetComponent<UIInput>() == null) field = null;
					}
					if (field == null) throw new ArgumentException("no active input field in " + rest);
					field.GetComponent<UIInput>().text = cut < rest.Length ? rest.Substring(cut + 1) : "";
					break;
				case "send":
					cut = rest.LastIndexOf(' ');
					if (cut < 0) throw new ArgumentException("send PATH METHOD");
					Find(rest.Substring(0, cut)).SendMessage(rest.Substring(cut + 1));
					Frames(1);
					break;
				case "key":
					if (rest != "escape") throw new ArgumentException("only the back key: key escape");
					Engine.PressKeyUp(KeyCode.Escape);
					Frames(1);
					break;
				case "background": Engine.ApplicationPause(true); Frames(1); Engine.ApplicationPause(false); break;
				case "screen": Screen(); break;
				case "quit": return false;
				default: throw new ArgumentException("unknown command (wait, tap, drag, click, input, send, key escape, background, screen, quit)");
			}
		}
		catch (Exception e) when (e is ArgumentException || e is IndexOutOfRangeException || e is FormatException)
		{
			Engine.Out.WriteLine("Error: " + (e is ArgumentException ? e.Message : "bad command: " + line));
		}
		return true;
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Step(Frame);
	}

	static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	// GameObject.Find: a path from a root, or its last parts; active objects only.
	static GameObject Find(string path)
	{
		var go = GameObject.Find(path);
		if (go == null) throw new ArgumentException("no active object at " + path);
		return go;
	}

	// Screen points as Unity's: pixels from the bottom left. The game reads the first touch (and the mouse in the editor).
	static void Touch(float x, float y, TouchPhase phase, int frames)
	{
		Engine.SetTouches(new Touch(0, new Vector2(x, y), phase));
		Engine.SetMouse(new Vector3(x, y, 0), phase != TouchPhase.Ended);
		Frames(frames);
	}

	// The touch rests for some frames, ends, and is gone the frame after.
	static void Release(float x, float y, int frames)
	{
		Touch(x, y, TouchPhase.Stationary, frames);
		Touch(x, y, TouchPhase.Ended, 1);
		Engine.SetTouches();
		Frames(1);
	}

	static void Tap(float x, float y)
	{
		Touch(x, y, TouchPhase.Began, 1);
		Release(x, y, 3);
	}

	// A drag rests before it lifts; a flick (rest 0) lifts the frame after its last move.
	static void Drag(float x1, float y1, float x2, float y2, float seconds, int rest)
	{
		Touch(x1, y1, TouchPhase.Began, 1);
		int n = Math.Max(1, (int)Math.Round(seconds / Frame));
		for (int i = 1; i <= n; i++) Touch(x1 + (x2 - x1) * i / n, y1 + (y2 - y1) * i / n, TouchPhase.Moved, 1);
		Release(x2, y2, rest);
	}

	// What the screen shows: labels, sprites, inputs and renderers of active objects with their screen points, then OnGUI's lines.
	static void Screen()
	{
		foreach (var g in Engine.SceneObjects())
		{
			var scale = g.transform.lossyScale;
			if (!g.activeInHierarchy || scale.x == 0 || scale.y == 0) continue;
			foreach (var c in g.GetComponents<Component>())
			{
				string what = null;
				var widget = c as UIWidget;
				if (widget != null && (!widget.enabled || widget.alpha <= 0)) continue;
				if (c is UILabel) what = "label \"" + ((UILabel)c).text.Replace("\n", "\\n") + "\"";
				else if (c is UISprite) what = "sprite " + ((UISprite)c).spriteName;
				else if (c is UIInput) what = "input \"" + ((UIInput)c).text + "\"";
				else if (c is Renderer && ((Renderer)c).enabled) what = "renderer " + (((Renderer)c).sharedMaterial == null ? "-" : ((Renderer)c).sharedMaterial.name);
				if (what != null) Engine.Out.WriteLine(what + " " + Point(g) + " " + Path(g.transform));
			}
		}
		foreach (var line in GUILayout.Drawn) Engine.Out.WriteLine("gui " + line);
	}

	static string Point(GameObject g)
	{
		string tag = g.layer == SceneBuilder.OverlayLayer ? "OverlayCamera" : g.layer == SceneBuilder.UILayer || g.layer == SceneBuilder.FallingLayer ? "UICamera" : "MainCamera";
		var cam = GameObject.FindGameObjectWithTag(tag);
		if (cam == null) return "(-)";
		var p = cam.camera.WorldToScreenPoint(g.transform.position);
		return string.Format(CultureInfo.InvariantCulture, "({0:0},{1:0})", p.x, p.y);
	}

	static string Path(Transform t)
	{
		return t.parent == null ? t.name : Path(t.parent) + "/" + t.name;
	}
}
