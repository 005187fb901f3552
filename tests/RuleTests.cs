/*
 * Builds just enough scene for the ring, balls and shooter, then checks the game rules that can
 * run alone. These are angle helpers, touch and mouse reading, ball ids and blink colours, the
 * rank table, and the ring's erase, chain, item, insertion and preview rules. The ring moves only
 * when Run calls UpdateBalls after each frame, so erasures and chains settle over many frames.
 * Removals records each erasure as "count chain n", adding " by item" for item erasures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Random = UnityEngine.Random;

// The game's rules that can run without the whole scene: angle maths, touches, balls, ranks, the shooter and the ring.
public class RuleTests : EngineFixture
{
	// The ball prefab as the scene has it: Ball on the root, its look (a renderer) on a child, an appear effect prefab;
	// and the ball materials.
	public static void BallPrefab()
	{
		// Each material is named after the last path segment, which is the name the ball tests
		// compare against, such as "Ball_Red".
		foreach (var path in Constants.ballMaterials)
			Engine.RegisterAsset(path, new Material((Shader)null) { name = path.Substring(path.LastIndexOf('/') + 1) });
		Engine.RegisterAsset(Constants.itemMaterial, new Material((Shader)null) { name = "Ball_Item" });
		var ball = Inactive("Ball");
		var look = new GameObject("Sphere");
		look.transform.parent = ball.transform;
		look.AddComponent<Renderer>();
		var appear = Inactive("Appear");
		Engine.RegisterAsset("Circle3Match/Appear", appear, true);
		Add<Ball>(ball, "child", look, "appearParticlePrefab", appear.AddComponent<ParticleSystem>());
		Engine.RegisterAsset("Circle3Match/Ball", ball, true);
	}

	// A ring of balls of these ids, grown in and laid out, under a main camera.
	static Circle Ring(params int[] ids)
	{
		BallPrefab();
		new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		var circle = new GameObject("Circle") { tag = "Circle" }.AddComponent<Circle>();
		// Twenty frames let the new balls grow in before Reposition lays them out from angle 0.
		circle.InitCircle(Array.ConvertAll(ids, Utility.GenerateBall));
		Run(circle, 20);
		circle.Reposition(0);
		return circle;
	}

	// Frames as the game state drives the ring.
	static void Run(Circle circle, int frames)
	{
		// The frame comes first and UpdateBalls after, the order in which the game state drives
		// the ring.
		for (int i = 0; i < frames; i++) { Frames(1); circle.UpdateBalls(); }
	}

	static List<string> Removals(Circle circle)
	{
		var list = new List<string>();
		circle.onRemoveDelegate = (n, balls, center, positions, chain, byItem) => list.Add(n + " chain " + chain + (byItem ? " by item" : ""));
		return list;
	}

	static List<int> Ids(IEnumerable<Ball> balls)
	{
		var ids = new List<int>();
		foreach (var b in balls) ids.Add(b.id);
		return ids;
	}

	[Theory]
	[InlineData(-30f, 330f)]
	[InlineData(725f, 5f)]
	[InlineData(360f, 360f)]
	public void Utility_NormalizeDegreeWrapsIntoOneTurn(float degree, float expected)
	{
		// 360 stays 360 rather than becoming 0, while −30 wraps to 330 and 725 to 5.
		Assert.Equal(expected, Utility.NormalizeDegree(degree), 3);
	}

	[Theory]
	[InlineData(350f, 10f, 20f)]
	[InlineData(10f, 350f, -20f)]
	[InlineData(0f, 181f, -179f)]
	[InlineData(-30f, 400f, 70f)]
	public void Utility_CalculateDiffDegreeTakesTheShortWayRound(float from, float to, float expected)
	{
		// The result is the signed short way from the first angle to the second: 350 to 10 is +20,
		// 0 to 181 is −179, and −30 to 400 means 330 to 40, which is +70.
		Assert.Equal(expected, Utility.CalculateDiffDegree(from, to), 3);
	}

	static string Press()
	{
		// D stands for touch down, T for touching and U for touch up, with - where false.
		return (Utility.TouchDown() ? "D" : "-") + (Utility.Touching() ? "T" : "-") + (Utility.TouchUp() ? "U" : "-");
	}

	[Fact]
	public void Utility_ReadsTheFirstTouchOnAPhoneAndTheMouseInTheEditor()
	{
		Assert.Equal("---", Press());
		// Only the first touch counts: the second touch's Ended gives no U, and Began gives D
		// without T.
		Engine.SetTouches(new Touch(0, Vector2.zero, TouchPhase.Began), new Touch(1, Vector2.zero, TouchPhase.Ended));
		Frames(1);
		Assert.Equal("D--", Press());
		Engine.SetTouches(new Touch(0, Vector2.zero, TouchPhase.Moved));
		Frames(1);
		Assert.Equal("-T-", Press());
		Engine.SetTouches(new Touch(0, Vector2.zero, TouchPhase.Ended));
		Frames(1);
		Assert.Equal("--U", Press());

		Engine.SetPlatform(RuntimePlatform.OSXEditor, true);
		Assert.Equal("---", Press());
		Engine.SetMouse(Vector3.zero, true);
		Frames(1);
		// In the editor, a mouse press reads as down and touching in the same frame, then touching
		// only, then up on release.
		Assert.Equal("DT-", Press());
		Frames(1);
		Assert.Equal("-T-", Press());
		Engine.SetMouse(Vector3.zero, false);
		Frames(1);
		Assert.Equal("--U", Press());
	}

	[Fact]
	public void Utility_BallsPastTheColourTableAreItems()
	{
		BallPrefab();
		var red = Utility.GenerateBall(0);
		Assert.False(red.isItem);
		Assert.Equal("Ball_Red", red.RendererMaterial.name);
		// The id just past the colour table is an item: it keeps that id and gets the item
		// material.
		var item = Utility.GenerateBall(Constants.ballMaterials.Length);
		Assert.True(item.isItem);
		Assert.Equal(Constants.ballMaterials.Length, item.id);
		Assert.Equal("Ball_Item", item.RendererMaterial.name);
	}

	[Fact]
	public void Ball_BlinkingOffGivesBackTheColourItWasLastMadeWith()
	{
		BallPrefab();
		var ball = Utility.GenerateBall(0);
		var look = ball.GetComponentInChildren<Renderer>();
		// Init(1) sets the colour that ending the blink restores; a later Init with an explicit
		// colour replaces it, even when the blink turns on and off within one frame.
		ball.Init(1);
		ball.removeBlink = true;
		Frames(10);
		ball.removeBlink = false;
		Assert.Equal(Constants.ballColors[1], look.sharedMaterial.color);
		ball.Init(2, Color.white);
		ball.removeBlink = true;
		ball.removeBlink = false;
		Assert.Equal(Color.white, look.sharedMaterial.color);
	}

	[Theory]
	[InlineData(60f, "RANK_0")]       // a bound belongs to the faster rank
	[InlineData(60.5f, "RANK_1")]
	[InlineData(1000f, "RANK_25")]
	[InlineData(-5f, null)]
	public void RankMaker_GivesTheRankOfTheHighestBoundBelowTheTime(float seconds, string rank)
	{
		// The table as a text file that ends in a newline, read afresh.
		byte[] table = System.Text.Encoding.UTF8.GetBytes(System.IO.File.ReadAllText(System.IO.Path.Combine(Engine.ResourcesFolder, "Message", "rank.txt")).TrimEnd() + "\n");
		// The table is trimmed and given one final newline, so parsing is checked on a file that
		// ends in a newline.
		Engine.RegisterAsset("Message/rank", (TextAsset)Activator.CreateInstance(typeof(TextAsset), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new object[] { table }, null));
		// rankList is a static cache, and clearing it makes GetRankStringForTime read the table
		// registered above.
		typeof(RankMaker).GetField("rankList", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
		// A UIManager provides App.UI, whose game messages turn the rank id into the expected
		// text; the check after it keeps an empty message from passing by accident.
		new GameObject("UIManager").AddComponent<UIManager>();
		string expected = rank == null ? "" : App.UI.GetGameMessage((Message.Game_msg)Enum.Parse(typeof(Message.Game_msg), rank));
		Assert.True(rank == null || expected != "");
		Assert.Equal(expected, RankMaker.GetRankStringForTime(seconds));
	}

	static T Tagged<T>(string tag) where T : Component
	{
		return new GameObject(tag) { tag = tag }.AddComponent<T>();
	}

	[Fact]
	public void Shooter_LoadsColoursLeftInTheRingAndDropsTheOthersButItems()
	{
		var circle = Ring(1, 1, 3);
		Tagged<Camera>("OverlayCamera");
		Tagged<Camera>("UICamera");
		Tagged<SsSprite>("GumBallShooter");
		Tagged<UISprite>("Arrow");
		Tagged<TweenScale>("Halo");
		new GameObject("BallPosition") { tag = "BallPosition" };
		var star = Inactive("RemoveStar");
		star.AddComponent<SsSprite>();
		Engine.RegisterAsset("Circle3Match/RemoveStar", star, true);
		var shooter = new GameObject("Shooter").AddComponent<Shooter>();
		shooter.Init();

		// With seed 5, the five loaded balls include both colours still in the ring, 1 and 3.
		Random.seed = 5;
		shooter.GenerateBalls();
		Assert.Equal(new[] { 1, 3 }, shooter.GetValidIds());
		var loaded = Ids(shooter.GetComponentsInChildren<Ball>());
		Assert.Equal(5, loaded.Count);
		Assert.Contains(3, loaded);
		Assert.Contains(1, loaded);

		// With the 3s gone from the ring, RemoveInvalidBalls drops each loaded 3 and leaves one
		// RemoveStar sprite for it, so the sprite count minus the shooter's own sprite equals
		// those 3s. The item ball added first is the first shot, and the reload fills with 1s.
		circle.RemoveId(3);
		Run(circle, 40);
		shooter.AddItemBall(Vector3.zero);
		shooter.RemoveInvalidBalls();
		shooter.GenerateBalls();
		Frames(1);
		Assert.Equal(loaded.FindAll(id => id == 3).Count, UnityEngine.Object.FindObjectsOfType(typeof(SsSprite)).Length - 1);
		var shot = new List<Ball>();
		for (int i = 0; i < 5; i++) shot.Add(shooter.Shoot());
		Assert.True(shot[0].isItem);
		Assert.Equal(new[] { 1, 1, 1, 1 }, Ids(shot.GetRange(1, 4)));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(new[] { 1, 1, 2, 2, 2, 3 }, 3)]   // a run inside the list
	[InlineData(new[] { 1, 2, 3, 1, 1 }, 3)]      // a run across the list's ends
	[InlineData(new[] { 2, 2, 1, 2, 2 }, 4)]      // four across the ends
	[InlineData(new[] { 1, 1, 1, 2, 1 }, 4)]      // a run from the first ball on across the ends, each ball once
	[InlineData(new[] { 1, 1, 2, 2, 3, 3 }, 0)]   // pairs stay
	[InlineData(new[] { 1, 1 }, 0)]               // too few balls to wrap round
	public void Circle_ErasesRunsOfThreeOrMoreRoundTheRing(int[] ids, int count)
	{
		var circle = Ring(ids);
		var removals = Removals(circle);
		circle.EraseBalls(0, false);
		// A run of three or more of one id is erased as a single removal, counted across the
		// list's ends; [1,1,1,2,1] erases 4, each ball once.
		Assert.Equal(count == 0 ? new string[0] : new[] { count + " chain 1" }, removals);
		Run(circle, 40);
		// After 40 frames, only the erased balls are gone.
		Assert.Equal(ids.Length - count, circle.balls.Count);
	}

	[Fact]
	public void Circle_ARunThatMeetsAfterAnEraseIsAChain()
	{
		// Erasing the three 2s brings the 1 at the front up against the 1, 1 at the back, and that
		// new run of three is erased as chain 2, leaving the 3.
		var circle = Ring(1, 2, 2, 2, 1, 1, 3);
		var removals = Removals(circle);
		circle.EraseBalls(0, false);
		Run(circle, 80);
		Assert.Equal(new[] { "3 chain 1", "3 chain 2" }, removals);
		Assert.Equal(new[] { 3 }, Ids(circle.balls));
	}

	[Fact]
	public void Circle_AnItemClearsEveryBallOfTheColourItHits()
	{
		var circle = Ring(1, 2, 1, 3, 1);
		var removals = Removals(circle);
		// RemoveId(1) erases all the 1s at once, three here, marked as by item.
		circle.RemoveId(1);
		Run(circle, 40);
		Assert.Equal(new[] { "3 chain 1 by item" }, removals);
		Assert.Equal(new[] { 2, 3 }, Ids(circle.balls));
	}

	[Theory]
	[InlineData(125f, 1)]   // short of the second ball's middle (135): before it
	[InlineData(145f, 2)]   // past it: after it
	public void Circle_PutsADroppedBallBesideTheBallItLandsBy(float angle, int index)
	{
		// Reposition(0) with four balls puts ball k at 45 + 90k degrees, so 125 lands before ball
		// 1's middle at 135, and 145 lands after it.
		var circle = Ring(0, 1, 2, 3);   // ball k's middle at 45 + 90k degrees
		var drop = Utility.GenerateBall(1);
		drop.transform.position = circle.transform.position + Quaternion.Euler(0, angle, 0) * Vector3.right * 3;
		// The dropped ball is inserted into the list and reparented under the ring.
		circle.AddBall(drop.transform.position, drop, true);
		Assert.Equal(index, new List<Ball>(circle.balls).IndexOf(drop));
		Assert.Equal(5, circle.balls.Count);
		Assert.Same(circle.transform, drop.transform.parent);
	}

	[Theory]
	[InlineData(2, 0, new[] { 0, 1 })]   // the two after the ball hit
	[InlineData(2, 1, new[] { 0, 1 })]   // one on each side
	[InlineData(3, 6, new[] { 4, 5 })]   // the two before
	[InlineData(3, 3, new[] { 4, 5 })]   // a ball on the left half: the two after it
	[InlineData(1, 0, new int[0])]       // no three
	[InlineData(4, 2, new[] { 2, 6 })]   // an item: every ball of the hit colour
	public void Circle_BlinksTheBallsTheNextShotWouldErase(int shotId, int near, int[] blinking)
	{
		// Indices 0 to 6 hold 2, 2, 0, 1, 3, 3, 0. The shot sits on the line through the hit ball
		// at 1.3 times its distance from the centre, and RemoveExpect blinks the balls that would
		// make three with it; passing null clears every blink.
		var circle = Ring(2, 2, 0, 1, 3, 3, 0);
		var ring = new List<Ball>(circle.balls);
		var shot = Utility.GenerateBall(shotId);
		var centre = circle.transform.position;
		shot.transform.position = centre + (ring[near].transform.position - centre) * 1.3f;
		circle.RemoveExpect(shot);
		Assert.Equal(blinking, ring.FindAll(b => b.removeBlink).ConvertAll(b => ring.IndexOf(b)));
		circle.RemoveExpect(null);
		Assert.DoesNotContain(ring, b => b.removeBlink);
	}
}
