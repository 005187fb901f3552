/*
 * Plays the game's jobs through the host's scene and commands, one test per job. Each test starts
 * from the fresh app that GameDriver builds: the title screen, seeded random, one frame run. It
 * drives the game with Run, reads private game state by reflection, and checks the printed lines,
 * where "♪ ..." lines are sounds and "Native: ..." lines are platform calls. Each test ends by
 * checking that the engine logged no errors. Ring tests first call SetRing with a pattern written
 * round the next ball's colour c, then tap 240 150 to drop that ball into the top gap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The game's jobs played through the host's scene and commands, one test a job.
public class GameJobTests : GameDriver
{
	/// <summary>
	/// Path prefix of the result screen's instance, joined to its panel paths.
	/// </summary>
	const string Result = "Result(Clone)/";

	/// <summary>
	/// Read through Get, which calls o.GetType() and so throws while no AppStateGame is the current
	/// state; use these only inside a game.
	/// </summary>
	static float Elapsed { get { return Get<float>(Game, "elapsedTime"); } }
	static bool Started { get { return Get<bool>(Game, "initialized"); } }

	// The ball's angle round the ring's centre on the screen, in degrees counter-clockwise from the right.
	static float ScreenAngle(Ball ball)
	{
		// Screen-space offset of the ball from the ring's centre; Atan2 then gives a value in
		// (-180, 180], so a ball straight left of the centre reads 180.
		var p = Camera.main.WorldToScreenPoint(ball.transform.position) - Circle.CircleCenterInScreenSpace;
		return (float)(Math.Atan2(p.y, p.x) * 180 / Math.PI);
	}

	// Colour ids other than the next ball's: the ring patterns below are written with the next ball as c.
	static int[] Others()
	{
		int c = NextBall.id;
		// With four colours and c = 1 this returns {0, 2, 3}; the tests index up to o[2], so they
		// need at least four colours.
		return Enumerable.Range(0, Constants.ballMaterials.Length).Where(i => i != c).ToArray();
	}

	[Fact]
	public void Title_OpensOnStartWithMenuMusicAndNothingElse()
	{
		// The state object carries the game component too; it must stay disabled until a game
		// starts.
		Assert.IsType<AppStateMenu>(App.State.CurrentState);
		Assert.False(App.State.GetComponent<AppStateGame>().enabled);
		Assert.True(Shown("Title/Button Start") && Shown("Title/Button HowTo") && Shown("Title/Button SNS") && Shown("Title/Button Fortune"));
		foreach (var screen in new[] { "Item Select", "HowTo", "SNS", "GooglePlus", "Fortune Telling", "Game", "Pause Menu", "Register Ranking", "Fade" })
			Assert.False(Shown(screen), screen);
		// Count matches whole lines only, so "♪ stop MENU" is not counted here.
		Assert.Equal(1, Count(Said(), "♪ MENU"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ItemSelect_AddsUpToThreeDistinctItemsRemovesBySlotAndStartsTheGame()
	{
		Run("click Title/Button Start");
		Assert.True(Shown("Item Select/Window"));
		const string w = "click Item Select/Window/";
		// Bomb goes in, WildBall goes in, the second Bomb is refused as a duplicate, IncreaseTime
		// fills the third slot, and IncreaseScore is refused because all slots are full.
		Run(w + "Button Bomb", w + "Button WildBall", w + "Button Bomb", w + "Button IncreaseTime", w + "Button IncreaseScore");
		Func<string[]> slots = () => new[] { 1, 2, 3 }.Select(i => SpriteOf("Item Select/Window/Item " + i)).ToArray();
		Assert.Equal(new[] { "bonus_Bomb", "bonus_WildBall", "bonus_IncreaseTime" }, slots());
		// Removing slot 1 moves the later items one slot forward, as the next check shows.
		Run(w + "Item 1", w + "Item 3");   // the third slot is empty by then
		Assert.Equal(new[] { "bonus_WildBall", "bonus_IncreaseTime", "no_bonus" }, slots());
		Said();

		Run(w + "Button Start", "wait 1.1");
		// Only the items left in the slots when Start is pressed reach the game control, in slot
		// order.
		Assert.Equal(new[] { Item.Type.WildBall, Item.Type.IncreaseTime }, App.GameControl.BonusItems);
		Assert.NotNull(Game);
		Assert.False(Shown("Title") || Shown("Item Select"));
		Assert.True(Shown("Game/Button Pause"));
		string said = Said();
		Assert.True(Count(said, "♪ stop MENU") == 1 && Count(said, "♪ PLAYING") == 1, said);
		Assert.Equal(1000, SaveData.SystemSaveData.Money);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GameStart_ShowsReadyThenGoThenDealsARingOfTwentyAndFiveShooterBallsOfItsColours()
	{
		Run("click Title/Button Start", "click Item Select/Window/Button Start", "wait 1.1");
		// Before the ready and go have played, initialized is still false.
		Assert.False(Started);
		// This tap comes before the start, and the LAUNCH check below proves it drops nothing.
		Run("tap 240 150");
		float ready = -1, go = -1;
		Func<string, bool> visible = p => Shown(p) && GameObject.Find(p).GetComponent<UISprite>().alpha > 0;
		// Up to 900 frames, which is 15 s of game time; the first frame on which each sprite is
		// visible is recorded, so the assert proves ready came before go and both came before
		// initialized.
		for (int i = 0; i < 900 && !Started; i++)
		{
			Commands.Frames(1);
			if (ready < 0 && visible("Game/Ready")) ready = Time.time;
			if (go < 0 && visible("Game/Go")) go = Time.time;
		}
		Assert.True(Started && 0 < ready && ready < go && go < Time.time, ready + " " + go + " " + Time.time);
		string said = Said();
		Assert.Equal(1, Count(said, "♪ GAME_START"));
		Assert.Equal(0, Count(said, "♪ LAUNCH"));

		var ring = Ids(Ring.balls);
		Assert.Equal(20, ring.Count);
		// A first ring uses only colours 0 and 1, and NoThreeAlike also checks the wrap from the
		// last ball to the first.
		Assert.Equal(new[] { 0, 1 }, ring.Distinct().OrderBy(i => i));
		Assert.True(NoThreeAlike(ring), string.Join(",", ring));
		var loaded = Gun.GetComponentsInChildren<Ball>();
		Assert.Equal(5, loaded.Length);
		// Every loaded shooter ball has a colour the ring holds, and the first child is the next
		// ball to drop.
		Assert.All(loaded, b => Assert.Contains(b.id, ring));
		Assert.Same(loaded[0], NextBall);
		// On a phone whose language writes a decimal comma too.
		var culture = System.Globalization.CultureInfo.CurrentCulture;
		// The clock labels must not depend on the decimal separator: after one second they read 1
		// and 0 under this culture too.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		// The culture is restored in finally, so a failed wait cannot leak de-DE into later tests
		// on this thread.
		try { Run("wait 1"); }
		finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
		Assert.Equal("1", Text("Time Board/Label Int"));
		Assert.Equal("0", Text("Time Board/Label Min"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Ring_TurnsWithTheFingerDraggedRoundItWithoutDropping()
	{
		StartGame();
		// The leftmost ball on screen, near 180 degrees, is the one whose angle is followed.
		var left = Ring.balls.OrderBy(b => Camera.main.WorldToScreenPoint(b.transform.position).x).First();
		float before = ScreenAngle(left);
		int count = Ring.balls.Count;
		Said();
		Run("drag 100 320 240 480");
		float lifted = ScreenAngle(left);
		Run("wait 2");
		// Wraps the change into [-180, 180); e.g. 170 before and 40 after gives -130 % 360 = -130,
		// + 540 = 410, % 360 = 50, - 180 = -130.
		float turned = ((ScreenAngle(left) - before) % 360 + 540) % 360 - 180;
		// The finger went a quarter turn clockwise (from the left to the top); the ring follows it half as fast again.
		Assert.InRange(turned, -150f, -120f);
		// A finger that rested before it lifted leaves the ring still; a flick leaves it turning on, slowing, until it stops.
		Assert.Equal(lifted, ScreenAngle(left), 3);
		Run("flick 240 480 380 320");
		lifted = ScreenAngle(left);
		Run("wait 0.5");
		// Half a second after the flick the angle still differs at one decimal, so the ring is
		// still turning.
		Assert.NotEqual(lifted, ScreenAngle(left), 1);
		Run("wait 2");
		float stopped = ScreenAngle(left);
		Run("wait 1");
		Assert.Equal(stopped, ScreenAngle(left), 3);
		// Neither the drag nor the flick may drop a ball or change the ring's size.
		Assert.Equal(count, Ring.balls.Count);
		Assert.Equal(0, Count(Said(), "♪ LAUNCH"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Drop_PutsTheNextBallIntoTheRingsTopGapAndReloads()
	{
		StartGame();
		int c = NextBall.id, d = Others()[0];
		// Alternating c and d with the drop beside a c gives at most two c in a row, so nothing
		// vanishes and the ring grows from 12 to 13.
		SetRing(0, c, d, c, d, c, d, c, d, c, d, c, d);
		var ball = NextBall;
		Said();
		Run("tap 240 150");
		Assert.Equal(1, Count(Said(), "♪ LAUNCH"));
		Run("wait 1");
		Assert.Equal(1, Count(Said(), "♪ HIT"));
		Assert.Equal(13, Ring.balls.Count);
		Assert.Contains(ball, Ring.balls);
		var p = Camera.main.WorldToScreenPoint(ball.transform.position) - Circle.CircleCenterInScreenSpace;
		// More than 60 px above the centre and within 25 px of the vertical, which is the top gap.
		Assert.True(p.y > 60 && Mathf.Abs(p.x) < 25, p.ToString());
		Assert.NotSame(ball, NextBall);
		// The shooter is refilled to five after the drop.
		Assert.Equal(5, Gun.GetComponentsInChildren<Ball>().Length);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Match_VanishesThreeAlikeAndTheRunThatMeetsAfterIsAChainWorthThreeTimes()
	{
		StartGame();
		int c = NextBall.id;
		int[] o = Others();
		int d = o[0], e = o[1], f = o[2];
		// The drop beside ids[4] makes three c with ids[5] and is removed for 3 × 1; the d at
		// ids[3] then meets ids[6] and ids[7], three more for 3 × 3, which leaves f,c,e,e,f,c,e.
		SetRing(4, f, c, e, d, c, c, d, d, e, f, c, e);
		Said();
		Run("tap 240 150");
		WaitFor(() => Shown("Game/Combo Count Text/Count 1"));
		// The combo counter shows the second removal of the chain.
		Assert.Equal("text_combo_num2", SpriteOf("Game/Combo Count Text/Count 1"));
		Run("wait 2");
		Assert.Equal(3 * 1 + 3 * 3, Score);
		AssertRing(f, c, e, e, f, c, e);
		string said = Said();
		// One removal sound per step of the chain: REMOVE0 for the first step, REMOVE1 for the
		// second.
		Assert.Equal(1, Count(said, "♪ REMOVE0"));
		Assert.Equal(1, Count(said, "♪ REMOVE1"));
		Assert.False(NextBall.isItem);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ItemBall_ComesWithAChainOfThreeAndClearsTheColourItHits()
	{
		StartGame();
		int c = NextBall.id;
		int[] o = Others();
		int d = o[0], e = o[1], f = o[2];
		// Three c vanish for 3, the d at ids[3] meets ids[6..7] for 9, then the e pair at
		// ids[1..2] meets ids[8] for 15, leaving f,f,c,d; a third chain step gives an item ball as
		// the next ball.
		SetRing(4, f, e, e, d, c, c, d, d, e, f, c, d);
		Run("tap 240 150", "wait 2");
		Assert.Equal(3 + 9 + 15, Score);
		AssertRing(f, f, c, d);
		var item = NextBall;
		Assert.True(item.isItem);
		Assert.True(GameObject.FindGameObjectWithTag("Arrow").GetComponent<UISprite>().enabled);
		// The colour the item will hit is read before the drop, because the item removes every
		// ball of that colour.
		int hit = Ring.WillHitBall(item.transform.position).id;
		Said();
		Run("tap 240 150", "wait 2");
		Assert.Equal(1, Count(Said(), "♪ BONUS_ITEM_LAUNCH"));
		var left = new List<int> { f, f, c, d };
		left.RemoveAll(id => id == hit);
		AssertRing(left.ToArray());
		// One point per ball the item removes; e.g. hitting f removes two balls, leaves {c, d} and
		// brings the score to 29.
		Assert.Equal(27 + 4 - left.Count, Score);
		// Unity's == reports a destroyed object as null, so this proves the item ball is gone.
		Assert.True(item == null);
		Assert.False(NextBall.isItem);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ClearedRing_BringsTheNextBiggerRingAfterAPauseOfTheClock()
	{
		StartGame();
		Said();
		ClearRing();
		Assert.Equal(1, Count(Said(), "♪ ALL_REMOVE0"));
		// The clock is frozen between rings; 1.2 s later the ring is still empty and the clock
		// unchanged.
		float stopped = Elapsed;
		Run("wait 1.2");
		Assert.Empty(Ring.balls);
		Assert.Equal(stopped, Elapsed);
		Run("wait 0.5");
		var ring = Ids(Ring.balls);
		Assert.Equal(23, ring.Count);
		// The second ring has 23 balls in at most colours 0 to 2, still with no three alike round
		// it.
		Assert.True(ring.Distinct().Count() <= 3 && ring.Max() <= 2 && NoThreeAlike(ring), string.Join(",", ring));
		Assert.True(Elapsed > stopped);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Finish_AfterTheThirdRingShowsTimeRankAndNewRecordAndSavesTheHighScore()
	{
		StartGame();
		// Two seconds of play first, so the recorded time is not near zero.
		Run("wait 2");
		Said();
		ClearGame();
		float time = PlayerPrefs.GetFloat("HighScore");
		// The saved high score is the elapsed time within 0.02 s, a little over one frame of 1/60
		// s.
		Assert.InRange(Elapsed - time, 0f, 0.02f);
		// The result label shows the time with one decimal followed by "s".
		Assert.Equal(time.ToString("0.0") + "s", Text(Result + "Panel Middle/Label Score"));
		Assert.Equal("Shooting Star", Text(Result + "Panel Rank/Label Rank"));
		Assert.Equal("Game Clear", Text(Result + "Panel Background/Label"));
		Assert.True(Shown(Result + "Panel Rank/Sprite (new_record)") && Shown(Result + "Panel Background/Button SNS"));
		Assert.False(Shown(Result + "Panel Star"));
		string said = Said();
		Assert.Equal(1, Count(said, "♪ GAME_CLEAR"));
		Assert.Contains("Native: goReview", said);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GameOver_ComesWhenTheRingReachesThirtyFiveBalls()
	{
		StartGame();
		int c = NextBall.id, d = Others()[0];
		var ids = new int[34];
		// An even count makes the alternation wrap cleanly (the last ball is d, the first is c),
		// so the dropped c matches nothing and brings the ring to 35.
		for (int i = 0; i < ids.Length; i++) ids[i] = i % 2 == 0 ? c : d;
		SetRing(0, ids);
		Run("wait 1");
		Assert.False(Get<bool>(Game, "finished"));
		Said();
		Run("tap 240 150", "wait 2");
		Assert.True(Get<bool>(Game, "gameover"));
		Assert.True(Shown(Result + "Panel Rank/Button Title") && Shown(Result + "Panel Rank/Button Retry"));
		// None of the clear-only parts of the result screen appear on a game over.
		foreach (var hidden in new[] { "Panel Middle/Label Score", "Panel Rank/Label Rank", "Panel Background/Label", "Panel Background/Button SNS", "Panel Rank/Sprite (new_record)" })
			Assert.False(Shown(Result + hidden), hidden);
		string said = Said();
		Assert.Equal(1, Count(said, "♪ GAME_OVER"));
		Assert.Equal(1, Count(said, "♪ stop PLAYING"));
		// A game over saves no high score.
		Assert.False(PlayerPrefs.HasKey("HighScore"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Pause_ByButtonOrBackKeyStopsClockAndDropsUntilResumed()
	{
		StartGame();
		// Both ways of pausing are tried in turn on the same game.
		foreach (var pause in new[] { "click Game/Button Pause", "key escape" })
		{
			Run(pause);
			Assert.True(Shown("Pause Menu/Button Resume"), pause);
			float t = Elapsed;
			Said();
			// While paused, a second passes and a tap is made, yet neither the clock nor the
			// shooter moves.
			Run("wait 1", "tap 240 150");
			Assert.Equal(t, Elapsed);
			Assert.Equal(0, Count(Said(), "♪ LAUNCH"));
			Run("click Pause Menu/Button Resume", "wait 0.5");
			Assert.False(Shown("Pause Menu"));
			Assert.True(Elapsed > t);
		}
		// After both resumes, a tap drops again.
		Run("tap 240 150");
		Assert.Equal(1, Count(Said(), "♪ LAUNCH"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Retry_FromPauseDealsAFreshGameAndCountsTheRetry()
	{
		StartGame();
		// The old ring is kept so that its destruction by the retry can be checked.
		var oldRing = Ring;
		// First while a cleared ring waits for the next one, then while the dropped ball is still going in.
		ClearRing();
		Run("click Game/Button Pause", "click Pause Menu/Button Retry", "wait 1.1");
		// Unity's == reads true for a destroyed object, so the retry removed the old ring.
		Assert.True(oldRing == null);
		Assert.False(Shown("Pause Menu"));
		Assert.False(Started);
		WaitFor(() => Started);
		// Pausing right after the tap retries while the dropped ball is still in flight.
		Run("tap 240 150", "click Game/Button Pause", "click Pause Menu/Button Retry", "wait 1.1");
		WaitFor(() => Started);
		Assert.Equal(20, Ring.balls.Count);
		Assert.Equal(0, Score);
		Assert.InRange(Elapsed, 0f, 0.1f);
		// Exactly one ring remains, so neither retry left an extra ring behind.
		Assert.Single(Object.FindObjectsOfType(typeof(Circle)));
		Run("wait 1");
		Assert.True(Elapsed > 0.9f);
		Said();
		Run("tap 240 150");
		Assert.Equal(1, Count(Said(), "♪ LAUNCH"));
		ClearGame();
		// The retry count is sent when this game clears; this game followed two retries.
		Assert.Contains("Native: TrackPageView: /retryCount/2", Said());
		Assert.Empty(Engine.Errors);
	}

	// Guards the shared-instance store: a retry must not leave a stray falling-object spawner behind (it threw on every match).
	[Fact]
	public void Retry_TwiceInARowStillLetsMatchesVanishCleanly()
	{
		StartGame();
		for (int i = 0; i < 2; i++)
		{
			Run("click Game/Button Pause", "click Pause Menu/Button Retry", "wait 1.1");
			WaitFor(() => Started);
		}
		int c = NextBall.id;
		// The drop beside ids[1] joins ids[1..2] into three c; what is left, o0,o1,c,o0, has only
		// two o0 side by side across the wrap, so exactly one removal happens.
		SetRing(1, Others()[0], c, c, Others()[1], c, Others()[0]);
		Said();
		Run("tap 240 150", "wait 2");
		// After two retries only one spawner exists, and the match below still vanishes with no
		// error.
		Assert.Single(Object.FindObjectsOfType(typeof(FallingObjectSpawner)));
		Assert.Equal(1, Count(Said(), "♪ REMOVE0"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BackToTitle_FromPauseLeavesTheGameAndPlaysTheMenuMusicAgain()
	{
		StartGame();
		Said();
		Run("click Game/Button Pause", "click Pause Menu/Button Title", "wait 1.1");
		Assert.IsType<AppStateMenu>(App.State.CurrentState);
		Assert.True(Shown("Title/Button Start"));
		// No game screen, pause menu, in-game objects or balls outlive the return to the title.
		Assert.False(Shown("Game") || Shown("Pause Menu") || Shown("InGameObjects(Clone)"));
		Assert.Empty(Object.FindObjectsOfType(typeof(Ball)));
		string said = Said();
		Assert.Equal(1, Count(said, "♪ MENU"));
		Assert.Equal(1, Count(said, "♪ stop PLAYING"));
		Run("wait 1.1");
		// The fade is gone after a further 1.1 s.
		Assert.False(Shown("Fade"));
		StartGame();
		// A second game after the title is dealt a full first ring again.
		Assert.Equal(20, Ring.balls.Count);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Ranking_DialogOnceOnLeavingTheFirstResultAndOKSavesTheNameAndSendsTheBestTime()
	{
		Property.init();
		Assert.StartsWith("https://", Property.ApiUrl);   // the release build's server is reached over TLS
		using (var server = new RankingServer())
		{
			// The ranking calls go to a local RankingServer instead of the release server.
			Property.ApiUrl = server.Url;
			StartGame();
			ClearGame();
			// The best time in hundredths, truncated; e.g. 12.345 s sends 1234.
			int sent = (int)(PlayerPrefs.GetFloat("HighScore") * 100);
			// Bob posts a time one hundredth lower than the one sent, and Cid posts the same time.
			Post(server, "Bob", sent - 1);
			Post(server, "Cid", sent);
			Run("click Panel Rank/Button Title");
			Assert.True(Shown("Register Ranking/Input Name"));
			// OK with no name leaves the dialog open.
			Run("click Register Ranking/Button OK");
			Assert.True(Shown("Register Ranking"));
			// The name typed with spaces round it is saved without them.
			Run("input Register Ranking/Input Name  Ann ", "click Register Ranking/Button OK");
			Assert.False(Shown("Register Ranking"));
			Assert.Equal("Ann", SaveData.SystemSaveData.UserName);
			// Bob alone has a better time than the one sent, so Ann is second.
			WaitFor(() => Out.ToString().Contains("Ranking Rank: 2 / Best Score: " + (sent / 100f).ToString("0.0") + "s"));
			Run("wait 1.1");
			Assert.IsType<AppStateMenu>(App.State.CurrentState);
			Assert.False(Shown("Result(Clone)"));
			Assert.Empty(Engine.Errors);
		}
	}

	static void Post(RankingServer server, string name, int score)
	{
		// Posts the name and score as form fields straight to the local server, blocks on the
		// result and disposes of the response.
		using (var http = new System.Net.Http.HttpClient())
			http.PostAsync(server.Url, new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { { "name", name }, { "score", score.ToString() } })).Result.Dispose();
	}

	[Fact]
	public void Ranking_CancelGoesOnWithoutSendingAndTheNextResultAsksNoMore()
	{
		StartGame();
		ClearGame();
		float best = PlayerPrefs.GetFloat("HighScore");
		// Leaving the first result, here by Retry, opens the ranking dialog.
		Run("click Panel Rank/Button Retry");
		Assert.True(Shown("Register Ranking"));
		Run("click Register Ranking/Button Cancel", "wait 1.1");
		Assert.False(Shown("Register Ranking") || Shown("Result(Clone)"));
		// Cancel saves no name.
		Assert.Equal("", SaveData.SystemSaveData.UserName);
		WaitFor(() => Started);
		// Waiting three seconds before clearing makes the second run slower than the first.
		Run("wait 3");
		ClearGame();
		// A slower time: no record this time.
		Assert.False(Shown(Result + "Panel Rank/Sprite (new_record)"));
		// A slower time leaves the saved high score unchanged.
		Assert.Equal(best, PlayerPrefs.GetFloat("HighScore"));
		Run("click Panel Rank/Button Retry");
		// After one cancel, later results no longer ask for a name.
		Assert.False(Shown("Register Ranking"));
		Run("wait 1.1");
		Assert.False(Shown("Result(Clone)"));
		// The ranking point stays at the value GameDriver set in its constructor.
		Assert.Equal(RankingController.ERROR_SCORE, SaveData.SystemSaveData.CurrentRankingPoint);   // nothing was made to send
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Share_FromTheTitlePostsThePlainTextsAndShowsLineOnlyWhenInstalled()
	{
		Run("click Title/Button SNS", "wait 0.4");
		// Without the package environment variable, only Twitter and Facebook are offered.
		Assert.True(Shown("SNS/Window/Button Twitter") && Shown("SNS/Window/Button Facebook"));
		Assert.False(Shown("SNS/Window/Button Line") || Shown("SNS/Window/Button GooglePlus"));
		Run("click SNS/Window/Button Close", "wait 0.4");
		Assert.False(Shown("SNS"));
		WithLine(() =>
		{
			Run("click Title/Button SNS", "wait 0.4");
			Said();
			// Twitter prints its hashtag on a separate line after the post; Lines drops the echoed
			// "> " command lines.
			Run("click SNS/Window/Button Twitter", "click SNS/Window/Button Line", "click SNS/Window/Button Facebook");
		});
		const string text = "Match the colours and clear the ring! ", url = "http://example.com/android";
		Assert.Equal(new[] {
			"Native: SNSTrackPageView: /twitter", "Native: postTwitter: " + text + url, "#ringpuzzle",
			"Native: SNSTrackPageView: /line", "Native: postLine: " + text + url,
			"Native: SNSTrackPageView: /facebook", "Native: postFacebook: " + url + " | Ring Puzzle | " + text + " | http://example.com/icon.png" },
			Lines(Said()));
		Assert.Empty(Engine.Errors);
	}

	static void WithLine(Action act)
	{
		// The host reads this variable as the list of installed packages; finally clears it so
		// later tests see no Line app.
		Environment.SetEnvironmentVariable("GAME_INSTALLED_PACKAGES", "jp.naver.line.android");
		try { act(); }
		finally { Environment.SetEnvironmentVariable("GAME_INSTALLED_PACKAGES", null); }
	}

	[Fact]
	public void Share_FromTheResultPostsTimeAndRankThenTheTitleSharesPlainAgain()
	{
		StartGame();
		ClearGame();
		string time = Text(Result + "Panel Middle/Label Score");
		// Signing out first makes the Google+ push go through sign-in.
		Native.signOutGooglePlus();
		WithLine(() =>
		{
			Run("click Panel Background/Button SNS", "wait 0.4");
			Said();
			Run("click SNS/Window/Button Twitter", "click SNS/Window/Button Line", "click SNS/Window/Button Facebook", "send SNS OnPushGooglePlus");
		});
		// The label's "s" is removed and put back; e.g. "12.3s" becomes "...in 12.3s!".
		string result = "I cleared the rings in " + time.Replace("s", "") + "s! My rank: Shooting Star. ", url = "http://example.com/android";
		Assert.Equal(new[] {
			"Native: SNSTrackPageView: /twitter", "Native: postTwitter: " + result + url, "#ringpuzzle",
			"Native: SNSTrackPageView: /line", "Native: postLine: " + result + url,
			"Native: SNSTrackPageView: /facebook", "Native: postFacebook: " + url + " | Ring Puzzle | " + result + " | http://example.com/icon.png",
			"Native: signInGooglePlus: signed in", "Native: SNSTrackPageView: /google", "Native: postGooglePlus: " + result },
			Lines(Said()));
		Native.signOutGooglePlus();
		// Closes the share window, leaves the result by Title, and cancels the ranking dialog to
		// reach the title screen.
		Run("click SNS/Window/Button Close", "wait 0.4", "click Panel Rank/Button Title", "click Register Ranking/Button Cancel", "wait 1.1");
		Run("click Title/Button SNS", "wait 0.4");
		Said();
		Run("click SNS/Window/Button Twitter");
		// After the result, the title's share is the plain text again.
		Assert.Contains("Native: postTwitter: Match the colours", Said());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GooglePlus_SignsInOpensThePanelSharesAndSignsOut()
	{
		Native.signOutGooglePlus();
		Run("click Title/Button SNS", "wait 0.4");
		Said();
		Run("send SNS OnPushGooglePlus");
		Assert.Contains("Native: signInGooglePlus: signed in", Said());
		Assert.True(Shown("GooglePlus/Button Share") && Shown("GooglePlus/Button SignOut") && Shown("GooglePlus/Button Disconnect"));
		Assert.False(Shown("GooglePlus/Button SignIn"));
		// The fade dims the screen to 0.7 alpha behind the Google+ panel.
		Assert.Equal(0.7f, GameObject.Find("Fade").GetComponent<UISprite>().alpha);
		Run("click GooglePlus/Button Share");
		Assert.Equal(new[] { "Native: SNSTrackPageView: /google", "Native: postGooglePlus: Match the colours and clear the ring! http://example.com/android" }, Lines(Said()));
		Run("click GooglePlus/Button SignOut");
		Assert.False(Native.isConnectedGooglePlus());
		// Signing out hides both the panel and the fade.
		Assert.False(Shown("GooglePlus") || Shown("Fade"));

		// With this variable set to fail, sign-in fails, no panel opens and the share window
		// stays.
		Environment.SetEnvironmentVariable("GAME_GOOGLEPLUS_SIGNIN", "fail");
		try { Run("send SNS OnPushGooglePlus"); }
		finally { Environment.SetEnvironmentVariable("GAME_GOOGLEPLUS_SIGNIN", null); }
		Assert.False(Shown("GooglePlus"));
		Assert.True(Shown("SNS/Window"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void HowTo_LaysOutItsPagesAndTurnsThemOneAtATimeThenCloses()
	{
		Run("click Title/Button HowTo", "wait 0.1");
		var grid = GameObject.Find("HowTo/Grid").transform;
		var pages = grid.Cast<Transform>().OrderBy(t => t.localPosition.x).ToList();
		// Pages are sorted by x; they sit 480 apart.
		Assert.Equal(new[] { 0f, 480f, 960f }, pages.Select(t => t.localPosition.x));
		Assert.Equal(new[] { "bg_howto00", "bg_howto01", "bg_howto02" }, pages.Select(t => t.Find("Sprite").GetComponent<UISprite>().spriteName));
		// Per page, "1" where a button exists: the first page has only Next, the middle page has
		// both, and the last page has only Prev.
		Assert.Equal(new[] { "01", "11", "10" }, pages.Select(t => (t.Find("PrevButtonLocator").childCount > 0 ? "1" : "0") + (t.Find("NextButtonLocator").childCount > 0 ? "1" : "0")));
		// Each page's page marker highlights its own index.
		Assert.Equal(new[] { 0, 1, 2 }, pages.Select(t => t.Cast<Transform>().Where(i => i.Find("Sprite (icon_nowpage)") != null).ToList().FindIndex(i => i.Find("Sprite (icon_nowpage)").gameObject.activeSelf)));
		var howTo = GameObject.Find("HowTo").transform;
		// Two quick Next clicks turn only one page, to -480.
		Run("click NextButtonLocator/Next Button(Clone)", "click NextButtonLocator/Next Button(Clone)", "wait 1.1");
		Assert.Equal(-480f, howTo.localPosition.x, 1);
		Run("click NextButtonLocator/Next Button(Clone)", "wait 1.1", "click PrevButtonLocator/Prev Button(Clone)", "wait 1.1");
		// Next and then Prev come back to the middle page.
		Assert.Equal(-480f, howTo.localPosition.x, 1);
		Run("click HowTo Panel(Clone)/Button Close");
		Assert.False(Shown("HowTo"));
		Assert.True(Shown("Title"));
		Run("click Title/Button HowTo");
		// Reopening starts again at the first page without adding pages to the grid.
		Assert.Equal(0f, howTo.localPosition.x);
		Assert.Equal(3, grid.childCount);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FortuneTelling_OpensFullScreenWithoutAdsAndItsTitleButtonReturnsToTheTitle()
	{
		Said();
		Run("click Title/Button Fortune");
		Assert.False(Shown("Title"));
		Assert.True(Shown("Fortune Telling/Background"));
		// The expected position evaluates to (-216, 400, 0).
		Near(new Vector3(-800f * 480 / 800 / 2 + 24, 400, 0), GameObject.Find("Fortune Telling/Button Title").transform.localPosition);
		Assert.Equal(new[] { "Native: enableAds: false" }, Lines(Said()));
		Run("click Fortune Telling/Button Title");
		Assert.True(Shown("Title/Button Start"));
		Assert.False(Shown("Fortune Telling"));
		Assert.Equal(new[] { "Native: enableAds: true" }, Lines(Said()));
		// The UI camera is enabled again after leaving.
		Assert.True(GameObject.FindGameObjectWithTag("UICamera").camera.enabled);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Sounds_PlayOnceForEachGameEventAlsoAfterARetry()
	{
		StartGame();
		Said();
		// After the retry, each sound must still play once per event, not twice.
		Run("click Game/Button Pause", "click Pause Menu/Button Retry", "wait 1.1");
		WaitFor(() => Started);
		Assert.Equal(1, Count(Said(), "♪ GAME_START"));
		int c = NextBall.id;
		int[] o = Others();
		// The same three-step chain as the item test: REMOVE0 to REMOVE2, then the item appears.
		SetRing(4, o[2], o[1], o[1], o[0], c, c, o[0], o[0], o[1], o[2], c, o[0]);
		Run("tap 240 150", "wait 2");
		string said = Said();
		foreach (var sound in new[] { "LAUNCH", "HIT", "REMOVE0", "REMOVE1", "REMOVE2", "BONUS_ITEM_APPEAR" })
			Assert.True(Count(said, "♪ " + sound) == 1, sound + " in\n" + said);
		// The second drop launches the item, which removes one colour with a single REMOVE0.
		Run("tap 240 150", "wait 2");
		said = Said();
		Assert.True(Count(said, "♪ BONUS_ITEM_LAUNCH") == 1 && Count(said, "♪ REMOVE0") == 1, said);
		ClearRing();
		Assert.Equal(1, Count(Said(), "♪ ALL_REMOVE0"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void Labels_ComeFromTheMessageTablesInTheGameLanguage()
	{
		var tables = new Dictionary<string, string[]>();
		foreach (var file in new[] { "common", "game" })
			foreach (var line in System.IO.File.ReadAllLines(System.IO.Path.Combine(Engine.ResourcesFolder, "Message", file + ".txt")))
				tables[line.Split('\t')[0]] = line.Split('\t');
		foreach (int language in new[] { 0, 1 })
		{
			Property.LanguageIndex = language;
			// The scene is rebuilt so its labels take the newly set language.
			SceneBuilder.Build();
			Commands.Frames(2);
			Run("click Title/Button SNS", "wait 0.1");
			Assert.Equal(tables["GAME_TITLE"][language + 1], Text("Title/Label Title"));
			Assert.Equal(tables["GAMESTART"][language + 1], Text("Title/Button Start/Label"));
			Assert.Equal(tables["HOWTO_TITLE"][language + 1], Text("Title/Button HowTo/Label"));
			Assert.Equal(tables["SNS_BUTTON"][language + 1], Text("SNS/Window/Label Title"));
		}
		// The two languages differ here, so labels that ignored the language would fail the checks
		// above.
		Assert.NotEqual(tables["GAMESTART"][1], tables["GAMESTART"][2]);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void PlayCount_IsSentAndResetWhenTheAppGoesToTheBackground()
	{
		StartGame();
		ClearGame();
		Said();
		Run("background");
		// Going to the background sends the play count, 1 after one game, then resets it.
		Assert.Contains("Native: TrackPageView: /playCount/1", Said());
		Run("background");
		// A second trip to the background sends 0.
		Assert.Contains("Native: TrackPageView: /playCount/0", Said());
		Assert.Empty(Engine.Errors);
	}
}
