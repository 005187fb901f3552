using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// Base of the tests that play the game through the host's scene: built by SceneBuilder, driven by the host's commands.
public abstract class GameDriver : EngineFixture
{
	protected GameDriver()
	{
		PlayerPrefs.FilePath = null;
		// A fresh start of the app: the game's static stores begin empty.
		((System.Collections.IDictionary)typeof(SingletonBehaviours).GetField("referenceDictionary", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
		SaveData.SystemSaveData.CurrentRankingPoint = RankingController.ERROR_SCORE;
		Property.LanguageIndex = 1;
		SceneBuilder.Build();
		Random.seed = 1;
		Commands.Frames(1);
	}

	// Host commands; a command the host refuses (no such button, ...) fails the test.
	protected void Run(params string[] lines)
	{
		foreach (var line in lines)
		{
			int from = Out.GetStringBuilder().Length;
			Commands.Run(line);
			string said = Out.ToString().Substring(from);
			Assert.False(said.Contains("Error: "), said);
		}
	}

	// What was printed since the last call.
	protected string Said()
	{
		string s = Out.ToString();
		Out.GetStringBuilder().Clear();
		return s;
	}

	// The printed lines but the echoed commands.
	protected static string[] Lines(string said)
	{
		return said.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length > 0 && !l.StartsWith("> ")).ToArray();
	}

	protected static int Count(string text, string line)
	{
		return Regex.Matches(text, "^" + Regex.Escape(line) + "\r?$", RegexOptions.Multiline).Count;
	}

	// Frames until done, for the given game time and (for the network) at least 5 s of real time.
	protected static void WaitFor(Func<bool> done, float seconds = 10)
	{
		var clock = System.Diagnostics.Stopwatch.StartNew();
		for (int i = 0; !done() && (i < seconds * 60 || clock.ElapsedMilliseconds < 5000); i++)
		{
			Commands.Frames(1);
			if (i >= seconds * 60) System.Threading.Thread.Sleep(5);
		}
		Assert.True(done(), "waited " + seconds + " s");
	}

	protected static bool Shown(string path) { return GameObject.Find(path) != null; }
	protected static string Text(string path) { return GameObject.Find(path).GetComponent<UILabel>().text; }
	protected static string SpriteOf(string path) { return GameObject.Find(path).GetComponent<UISprite>().spriteName; }

	protected static AppStateGame Game { get { return App.State.CurrentState as AppStateGame; } }
	protected static Circle Ring { get { return Get<Circle>(Game, "circle"); } }
	protected static Shooter Gun { get { return Get<Shooter>(Game, "shooter"); } }
	protected static Ball NextBall { get { return Get<Ball>(Game, "currentBall"); } }
	protected static int Score { get { return Get<int>(Game, "score"); } }

	protected static T Get<T>(object o, string field)
	{
		for (var t = o.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
			if (f != null) return (T)f.GetValue(o);
		}
		throw new MissingFieldException(o.GetType().Name, field);
	}

	protected static object Call(object o, string method, params object[] args)
	{
		return o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
	}

	protected static List<int> Ids(IEnumerable<Ball> balls)
	{
		var ids = new List<int>();
		foreach (var b in balls) ids.Add(b.id);
		return ids;
	}

	protected static bool NoThreeAlike(List<int> ids)
	{
		for (int k = 0; k < ids.Count; k++)
			if (ids[k] == ids[(k + 1) % ids.Count] && ids[k] == ids[(k + 2) % ids.Count]) return false;
		return true;
	}

	// From the title through item select into a game, past the ready and go.
	protected void StartGame()
	{
		Run("click Title/Button Start", "click Item Select/Window/Button Start");
		WaitFor(() => Game != null && Get<bool>(Game, "initialized"));
		Run("wait 0.5");
	}

	// Replaces the ring by balls of these ids (turned round as needed) so that the next drop lands beside ids[top].
	protected static void SetRing(int top, params int[] ids)
	{
		int n = ids.Length, shift = 0;
		for (int pass = 0; pass < 2; pass++)
		{
			foreach (var b in Ring.balls) Object.DestroyImmediate(b.gameObject);
			Ring.InitCircle(Enumerable.Range(0, n).Select(i => Utility.GenerateBall(ids[((i - shift) % n + n) % n])).ToArray());
			WaitFor(() => !Ring.isAnimationPlaying);
			Commands.Frames(2);
			int k = new List<Ball>(Ring.balls).IndexOf(Ring.WillHitBall(NextBall.transform.position));
			if (((k - shift - top) % n + n) % n == 0) return;
			shift = k - top;
		}
		Assert.Fail("the ring did not settle");
	}

	// The ring holds these ids in this order round it (from any start).
	protected static void AssertRing(params int[] ids)
	{
		var ring = Ids(Ring.balls);
		Assert.True(ring.Count == ids.Length && string.Join(",", ring.Concat(ring)).Contains(string.Join(",", ids)), string.Join(",", ring));
	}

	// Clears the ring as items would, colour by colour, and waits until it is gone.
	protected static void ClearRing()
	{
		foreach (int id in new HashSet<int>(Ids(Ring.balls))) Ring.RemoveId(id);
		WaitFor(() => Ring.balls.Count == 0);
	}

	// Clears the three rings and waits for the result screen.
	protected static void ClearGame()
	{
		for (int step = 0; step < GameParams.circleSizes.Length; step++)
		{
			if (step > 0) WaitFor(() => Ring.balls.Count > 0);
			ClearRing();
		}
		WaitFor(() => Object.FindObjectOfType(typeof(UIResultClear)) != null);
		Commands.Frames(2);
	}
}
