/*
 * Exercises the shared helper library against the engine fixture. It covers dotted-name loggers
 * with their own levels, filters and handlers, contract checks and dictionary helpers. It also
 * covers chained stream finders, type lookup, weakly held event handlers, singleton lookups, and
 * Unity transform, asset and wait helpers. Several helpers keep static state (registered loggers,
 * the global disabled level, cached singletons), so a test that changes such state puts it back,
 * as the disabled-level test does in its finally block. Console text and logged engine errors are
 * checked through Out and Engine.Errors.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using Telsatix.GameLibrary;
using Telsatix.GameLibrary.StreamFinders;
using UnityEngine;
using Xunit;

// Telsatix.GameLibrary: logging, checks, dictionary, stream finders, types, weak actions, singletons, Unity helpers.
public class GameLibraryTests : EngineFixture
{
	/// <summary>
	/// Records each emitted record as "LEVELNAME message", so a test can compare exactly which
	/// records reached this handler, and in what order.
	/// </summary>
	class ListHandler : LogHandler
	{
		public readonly List<string> Lines = new List<string>();
		protected override void Emit(LogRecord r) { Lines.Add(r.levelName + " " + r.message); }
	}

	[Fact]
	public void Logging_ParentLoggersGetChildRecordsThroughTheirOwnLevelsAndFilters()
	{
		var top = new ListHandler();
		var mid = new ListHandler();
		var own = new ListHandler { minLevel = LogLevel.warning };
		// A repeated name gives back the same logger, and the dotted name makes "lt" and "lt.app"
		// the parents that also receive this logger's records.
		var game = Logging.GetLogger("lt.app.game");
		Assert.Same(game, Logging.GetLogger("lt.app.game"));
		Logging.GetLogger("lt").AddHandler(top);
		// This filter sits on the top logger, so it keeps "secret" only from top's handler; mid,
		// one level down, still receives it.
		Logging.GetLogger("lt").AddFilter(r => !r.message.Contains("secret"));
		Logging.GetLogger("lt.app").AddHandler(mid);
		// This level keeps the debug and level-15 records from mid, yet top above still gets them:
		// a parent's level governs its own handlers, not the records that pass up through it.
		Logging.GetLogger("lt.app").minLevel = LogLevel.info;
		game.AddHandler(own);
		// A filter on the logger that creates the record drops it before any handler sees it, so
		// the critical record reaches none of the three lists.
		game.AddFilter(r => r.level != LogLevel.critical);

		game.LogDebug("d{0}", 1);
		game.LogWarning("w");
		game.LogInfo("secret");
		// A numeric level with no name prints as "Level 15"; it lies below info, since mid never
		// sees it.
		game.Log(15, "odd");
		game.LogCritical("dropped by the child's filter");
		// A notSet record reaches no handler at all.
		game.Log(LogLevel.notSet, "never");
		Assert.Equal(new[] { "WARNING w" }, own.Lines);
		Assert.Equal(new[] { "WARNING w", "INFO secret" }, mid.Lines);
		Assert.Equal(new[] { "DEBUG d1", "WARNING w", "Level 15 odd" }, top.Lines);
	}

	[Fact]
	public void Logging_HandlersWriteToTheConsoleByLevelAndToStreams()
	{
		var log = Logging.GetLogger("lt2");
		// The formatter only shapes the text. The "Warning: " and "Error: " prefixes come from the
		// handler by level, and the exception's record is also logged as an engine error.
		log.AddHandler(new UnityConsoleHandler { formatter = r => "<" + r.message + ">" });
		var bytes = new MemoryStream();
		// With no formatter, the stream handler writes the bare message and a newline per record,
		// in UTF-8 without a byte-order mark.
		var stream = new StreamHandler(bytes, new UTF8Encoding(false));
		log.AddHandler(stream);
		log.LogInfo("a");
		log.LogWarning("b");
		log.LogException(new Exception("x"), "c");
		// Each line is in the stream at once, before any close.
		Assert.Equal("a\nb\nc\n", Encoding.UTF8.GetString(bytes.ToArray()).Replace("\r", ""));
		stream.Close();
		Assert.Equal("<a>\nWarning: <b>\nError: <c>\n", Out.ToString().Replace("\r", ""));
		Assert.Equal(new[] { "<c>" }, Engine.Errors);
	}

	[Fact]
	public void Logging_DisabledLevelSilencesEveryLoggerAtOrBelowIt()
	{
		var h = new ListHandler();
		Logging.GetLogger("lt3").AddHandler(h);
		// A negative disabled level is rejected by a contract check.
		Assert.Throws<AssertionException>(() => Logging.disabledLevel = -1);
		// Records at or below warning are dropped for every logger, while error still passes.
		Logging.disabledLevel = LogLevel.warning;
		try
		{
			Logging.GetLogger("lt3").LogWarning("w");
			Logging.GetLogger("lt3").LogError("e");
		}
		finally { Logging.disabledLevel = 0; }
		Assert.Equal(new[] { "ERROR e" }, h.Lines);
	}

	[Fact]
	public void Contract_ChecksThrowWithTheirMessages()
	{
		// The "or equal" checks pass on equal values, while the strict checks below fail on them.
		Contract.AssertGreaterEqual(3, 3);
		Contract.AssertLessEqual(3, 3);
		Contract.AssertEqual("a", "a");
		Contract.AssertNotEqual(1, 2);
		Assert.Throws<AssertionException>(() => Contract.AssertGreater(3, 3));
		Assert.Throws<AssertionException>(() => Contract.AssertLess(3, 3));
		Assert.Throws<AssertionException>(() => Contract.AssertNotEqual(2, 2));
		Assert.Equal("AssertEqual failed: 1 != 2.", Assert.Throws<AssertionException>(() => Contract.AssertEqual(1, 2)).Message);
		Assert.Equal("Assertion failed.", Assert.Throws<AssertionException>(() => Contract.Assert(false)).Message);
		int built = 0;
		// The message factory runs only on failure, so built stays 0 here.
		Contract.Assert(true, () => { built++; return "m"; });
		Assert.Equal(0, built);
		Assert.Equal("m", Assert.Throws<AssertionException>(() => Contract.Assert(false, () => "m")).Message);
		Assert.Equal("p", Assert.Throws<ArgumentNullException>(() => Contract.AssertArgumentNotNull<string>(null, "p")).ParamName);
		Assert.Throws<AssertionException>(() => Contract.AssertNotNull<string>(null));

		var go = new GameObject("g");
		// Plain null checks refuse Unity objects, whose destroyed state only Unity's null
		// comparison sees, and the message points to the Unity variant.
		Assert.Equal("Use UnityAssertNull instead.", Assert.Throws<AssertionException>(() => Contract.AssertNull(go)).Message);
		Contract.UnityAssertNotNull(go);
		UnityEngine.Object.DestroyImmediate(go);
		Contract.UnityAssertNull(go);                                   // destroyed counts as null
		Assert.Throws<AssertionException>(() => Contract.UnityAssertNotNull(go));
	}

	[Fact]
	public void DictionaryHelper_ReadsAndAddsOnlyOnAMiss()
	{
		var d = new Dictionary<string, List<int>>();
		// A miss on GetValueOrDefault gives the default, which is null for a list.
		Assert.Null(DictionaryHelper.GetValueOrDefault(d, "a"));
		// A miss on GetValueOrAddDefault stores a value under the key, so the later EnsureValue on
		// "a" finds it and never runs its factory.
		var list = d.GetValueOrAddDefault("a");
		Assert.Same(list, d["a"]);
		int calls = 0;
		// On a hit neither factory is called, so calls stays 0 through both lines.
		Assert.Same(list, d.GetValueOrAddDefault("a", () => { calls++; return null; }));
		d.EnsureValue("a", () => { calls++; return null; });
		Assert.Equal(0, calls);
		d.EnsureValue("b", () => new List<int> { 7 });
		Assert.Equal(7, d["b"][0]);
		var n = new Dictionary<string, int>();
		// For an int the added default is 0, and the key is stored too.
		Assert.Equal(0, n.GetValueOrAddDefault("x"));
		Assert.True(n.ContainsKey("x"));
	}

	[Fact]
	public void StreamFinders_FindFilesAndTextAssetsInOrderAndWriteOnlyToWritableFiles()
	{
		// A fresh directory per run keeps runs apart; the finally block deletes it with everything
		// written under it.
		string dir = Path.Combine(Path.GetTempPath(), "finders-" + Guid.NewGuid().ToString("N"));
		try
		{
			var files = new FileStreamFinder(dir);
			// The "save" subfolder doesn't exist yet, so opening the output stream also creates
			// what the path needs.
			using (var w = new StreamWriter(files.FindOutputStream("save/a.txt"))) w.Write("file");
			using (var r = new StreamReader(files.FindInputStream("save/a.txt"))) Assert.Equal("file", r.ReadToEnd());
			// A missing file gives null rather than an exception, which lets a chain move on to
			// its next finder.
			Assert.Null(files.FindInputStream("save/missing.txt"));
			// Passing true makes the finder read-only: it returns null for output even where the
			// file exists.
			Assert.Null(new FileStreamFinder(dir, true).FindOutputStream("save/a.txt"));
			Assert.Throws<ArgumentNullException>(() => new FileStreamFinder(null));

			var chain = new CombinedStreamFinder(true);
			// The chain built with true refuses files, a finder that can write, yet accepts the
			// read-only file finder below.
			Assert.Throws<InvalidOperationException>(() => chain.AddFinder(files));
			chain.AddFinder(new TextAssetStreamFinder("Message"));
			chain.AddFinder(new FileStreamFinder(dir, true));
			// The text-asset finder under "Message" answers both "rank" and "rank.txt", and as the
			// first finder added it is asked before the file finder.
			using (var r = new StreamReader(chain.FindInputStream("rank"))) Assert.StartsWith("RANK_0,", r.ReadToEnd());
			using (var r = new StreamReader(chain.FindInputStream("rank.txt"))) Assert.StartsWith("RANK_0,", r.ReadToEnd());
			// A path the asset finder doesn't know falls through to the file finder; a path that
			// no finder knows gives null.
			using (var r = new StreamReader(chain.FindInputStream("save/a.txt"))) Assert.Equal("file", r.ReadToEnd());
			Assert.Null(chain.FindInputStream("nothing"));
			Assert.Null(chain.FindOutputStream("save/a.txt"));

			var writable = new CombinedStreamFinder(false);
			writable.AddFinder(new TextAssetStreamFinder("Message"));
			writable.AddFinder(files);
			// The asset finder offers no output stream, so the writable chain passes the request
			// on to files, which writes under dir.
			using (var w = new StreamWriter(writable.FindOutputStream("save/b.txt"))) w.Write("past the assets");
			Assert.Equal("past the assets", File.ReadAllText(Path.Combine(dir, "save/b.txt")));
		}
		finally { if (Directory.Exists(dir)) Directory.Delete(dir, true); }
	}

	[Fact]
	public void TypeHelper_FindsTypesInEveryLoadedAssembly()
	{
		// A bare name finds a type with no namespace, and a full name finds one in the engine's
		// assembly.
		Assert.Same(typeof(Circle), TypeHelper.GetType("Circle"));
		Assert.Same(typeof(GameObject), TypeHelper.GetType("UnityEngine.GameObject"));
		Assert.Null(TypeHelper.GetType("No.Such.Type"));
	}

	[Fact]
	public void WeakAction_CallsHandlersOfLiveSubscribersOnlyAndRemoves()
	{
		var action = new WeakAction<int>();
		var got = new List<int>();
		var subscriber = new object();
		// Because Subscribe is a separate method, the lambda it adds is referenced only by the
		// action, yet it must still run because its subscriber stays alive.
		Subscribe(action, subscriber, got, 1);        // its closure is held by the action alone
		// Its subscriber is a new object that nothing keeps, so after the collections below its
		// handler (sign -1) is gone.
		SubscribeForAMoment(action, got);
		Action<int> h = x => got.Add(100 + x);
		action.Add(subscriber, h);
		// Collecting, waiting for finalizers and collecting again clears weak references to dead
		// subscribers before Invoke. Invoke(1) then yields 1 from the kept closure (1 × 1) and 101
		// from h, with no -1.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		GC.Collect();
		action.Invoke(1);
		Assert.Equal(new[] { 1, 101 }, got);
		// Remove matches both subscriber and handler and returns true when it takes one out; after
		// that only the first closure answers Invoke(2).
		Assert.True(action.Remove(subscriber, h));
		action.Invoke(2);
		Assert.Equal(new[] { 1, 101, 2 }, got);
		// Keeps subscriber reachable up to here, so its closure isn't dropped early.
		GC.KeepAlive(subscriber);
	}

	/// <summary>
	/// NoInlining keeps each throwaway subscriber inside its own call frame, so no reference to it
	/// lingers in the test method's frame.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	static void Subscribe(WeakAction<int> action, object subscriber, List<int> got, int sign) { action.Add(subscriber, x => got.Add(sign * x)); }

	[MethodImpl(MethodImplOptions.NoInlining)]
	static void SubscribeForAMoment(WeakAction<int> action, List<int> got) { Subscribe(action, new object(), got, -1); }

	[Fact]
	public void Singletons_FindCreateOrCloneOneSharedInstance()
	{
		// A plain singleton returns one instance on every read.
		Assert.Same(Singleton<List<int>>.sharedInstance, Singleton<List<int>>.sharedInstance);

		// Find gives null when no such component exists, and it logs one engine error for the
		// miss.
		Assert.Null(SharedMonoBehaviour<SoloProbe>.Find());
		Assert.Single(Engine.Errors);
		// With none in the scene, sharedInstance builds a GameObject named "[Singleton] " plus the
		// type name, and Find then returns that same component.
		var made = SingletonBehaviour<SoloProbe>.sharedInstance;
		Assert.Equal("[Singleton] SoloProbe", made.name);
		Assert.Same(made, SharedMonoBehaviour<SoloProbe>.Find());
		UnityEngine.Object.DestroyImmediate(made.gameObject);
		// Once the object is destroyed, the cached instance compares equal to null, so the next
		// read builds a fresh one.
		var again = SingletonBehaviour<SoloProbe>.sharedInstance;
		Assert.True(again && again != made);

		// A serialized singleton needs its prefab at "Singletons/" plus the type name; without it,
		// reading the instance throws.
		Assert.Throws<InvalidOperationException>(() => SerializedSingletonBehaviour<AssetProbe>.sharedInstance);
		var prefab = Inactive("Probe");
		prefab.AddComponent<AssetProbe>();
		Engine.RegisterAsset("Singletons/AssetProbe", prefab, true);
		// With the prefab registered, the instance is a clone named with " (Shared)", and the next
		// read reuses it.
		var clone = SerializedSingletonBehaviour<AssetProbe>.sharedInstance;
		Assert.Equal("AssetProbe (Shared)", clone.name);
		Assert.Same(clone, SerializedSingletonBehaviour<AssetProbe>.sharedInstance);
	}

	[Fact]
	public void SingletonBehaviours_FindOneAnywhereUnderTheRootsOrMakeOne()
	{
		var root = new GameObject("Root");
		var hidden = new GameObject("Hidden");
		hidden.transform.parent = root.transform;
		hidden.SetActive(false);
		var placed = hidden.AddComponent<PlacedProbe>();
		// The lookup finds a component on an inactive child under a root object.
		Assert.Same(placed, SingletonBehaviours.GetSharedInstance<PlacedProbe>());
		// For a type placed nowhere, it creates one with the same "[Singleton]" naming and reuses
		// it until it is destroyed.
		var made = SingletonBehaviours.GetSharedInstance<MadeProbe>();
		Assert.Equal("[Singleton] MadeProbe", made.name);
		Assert.Same(made, SingletonBehaviours.GetSharedInstance<MadeProbe>());
		UnityEngine.Object.DestroyImmediate(made.gameObject);
		var remade = SingletonBehaviours.GetSharedInstance<MadeProbe>();
		Assert.True(remade != null && remade != made);
	}

	/// <summary>
	/// The parent sits at x 5 with scale 2, and the child at world x 1 with local z rotation 30.
	/// Keeping world values gives local x (1 − 5) / 2 = −2 and scale 1 / 2 = 0.5. The KeepLocal
	/// options keep the child's earlier local 1, and the Reset options set position 0 (plus, for
	/// the whole transform, scale 1 and rotation 0).
	/// </summary>
	[Theory]
	[InlineData(AttachChildOptions.None, -2f, 0.5f)]                   // keeps the world place and size
	[InlineData(AttachChildOptions.KeepLocalPosition, 1f, 0.5f)]
	[InlineData(AttachChildOptions.KeepLocalScale, -2f, 1f)]
	[InlineData(AttachChildOptions.KeepLocalPosition | AttachChildOptions.ResetLocalPosition, 0f, 0.5f)]   // reset wins
	[InlineData(AttachChildOptions.ResetLocalTransform, 0f, 1f)]
	public void UnityUtility_AttachChildKeepsOrResetsLocalValues(AttachChildOptions options, float localX, float localScale)
	{
		var parent = new GameObject("Parent").transform;
		parent.position = new Vector3(5, 0, 0);
		parent.localScale = Vector3.one * 2;
		var child = new GameObject("Child").transform;
		child.position = new Vector3(1, 0, 0);
		child.localRotation = Quaternion.Euler(0, 0, 30);
		parent.AttachChild(child, options);
		Assert.Same(parent, child.parent);
		Near(new Vector3(localX, 0, 0), child.localPosition);
		Near(Vector3.one * localScale, child.localScale);
		// The parent has no rotation, so the 30° survives whether or not world values are kept;
		// only ResetLocalTransform clears it.
		Assert.Equal(options == AttachChildOptions.ResetLocalTransform ? 0f : 30f, child.localEulerAngles.z, 3);
	}

	[Fact]
	public void UnityUtility_FindsInterfacesAssetsAndDescendants()
	{
		var root = new GameObject("root");
		var a = new GameObject("a");
		var a1 = new GameObject("a1");
		var b = new GameObject("b");
		a.transform.parent = root.transform;
		b.transform.parent = root.transform;
		a1.transform.parent = a.transform;
		var probe = b.AddComponent<PlacedProbe>();
		// GetInterface and FindInterface both find the component on b itself. FindInterface on a
		// gives null, because a1 below a has none and b is a sibling, not a descendant.
		Assert.Same(probe, UnityUtility.GetInterface<ISingletonBehaviour>(b));
		Assert.Same(probe, UnityUtility.FindInterface<ISingletonBehaviour>(b));
		Assert.Null(UnityUtility.FindInterface<ISingletonBehaviour>(a));
		Assert.Throws<ArgumentNullException>(() => UnityUtility.GetInterface<ISingletonBehaviour>(null));
		// GameObjectFind checks the start object itself and then searches below it to any depth;
		// a1 is a grandchild.
		Assert.Same(root, UnityUtility.GameObjectFind(root, "root"));
		Assert.Same(a1, UnityUtility.GameObjectFind(root, "a1"));
		Assert.Null(UnityUtility.GameObjectFind(root, "c"));
		// GetChildren walks depth first: a, then a's child a1, then b.
		Assert.Equal(new[] { "a", "a1", "b" }, new List<Transform>(root.transform.GetChildren()).ConvertAll(t => t.name));

		// A missing asset gives null from InstantiateAsset, while LoadAsset with true throws
		// instead.
		Assert.Null(UnityUtility.InstantiateAsset<PlacedProbe>("Nowhere"));
		Assert.Throws<InvalidOperationException>(() => UnityUtility.LoadAsset<PlacedProbe>("Nowhere", true));
		var prefab = Inactive("Thing");
		prefab.AddComponent<PlacedProbe>();
		Engine.RegisterAsset("Things/Thing", prefab, true);
		// Passing true yields an active clone, named with Unity's "(Clone)" suffix.
		var clone = UnityUtility.InstantiateAsset<PlacedProbe>("Things/Thing", true);
		Assert.Equal("Thing(Clone)", clone.name);
		Assert.True(clone.gameObject.activeInHierarchy);
	}

	[Fact]
	public void UnityUtility_WaitsFramesAndTimeOnAHostThatStaysActive()
	{
		var host = new GameObject("host").AddComponent<PlacedProbe>();
		var log = new List<string>();
		// A wait of zero frames runs the action at once, inside the call.
		UnityUtility.WaitFrames(host, 0, () => log.Add("now"));
		Assert.Equal(new[] { "now" }, log);
		// With a two-frame wait, nothing runs after the first frame and the action runs after the
		// second; the 0.5 s timer has fired by frame 31.
		UnityUtility.WaitFrames(host, 2, () => log.Add("frames"));
		UnityUtility.WaitTimer(host, 0.5f, () => log.Add("timer"));
		Frames(1);
		Assert.Single(log);
		Frames(1);
		Assert.Equal(new[] { "now", "frames" }, log);
		Frames(29);
		Assert.Equal(new[] { "now", "frames", "timer" }, log);
		UnityUtility.WaitTimer(host, 0.1f, () => log.Add("never"));
		// Once its host is deactivated, the pending 0.1 s timer never runs, even over 20 frames.
		host.gameObject.SetActive(false);
		Frames(20);
		Assert.Equal(3, log.Count);
	}

	[Fact]
	public void SafeInvoke_CallsHandlersAndIgnoresNone()
	{
		EventHandler none = null;
		// SafeInvoke is an extension method, so calling it on a null delegate is legal, and it
		// does nothing.
		none.SafeInvoke(this, EventArgs.Empty);
		object sender = null;
		EventHandler<EventArgs> handler = (s, e) => sender = s;
		handler.SafeInvoke(this, EventArgs.Empty);
		Assert.Same(this, sender);
	}
}

public class SoloProbe : MonoBehaviour { }
public class AssetProbe : MonoBehaviour { }
public class PlacedProbe : MonoBehaviour, ISingletonBehaviour { }
public class MadeProbe : MonoBehaviour, ISingletonBehaviour { }
