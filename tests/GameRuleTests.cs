/*
 * Drives the whole game scene through GameDriver. It checks ring dealing, score conversion for the
 * ranking, sending from the result screens to a local ranking server, a network failure, money
 * spending, sound fades and state changes. Most tests end by confirming that no engine error was
 * logged.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// The rules, branches and error paths that the game's jobs rest on, in the host's scene.
public class GameRuleTests : GameDriver
{
	[Fact]
	public void AppStateGame_DealsEachStepsRingSizeAndColoursWithNoThreeAlike()
	{
		StartGame();
		for (int step = 0; step < GameParams.circleSizes.Length; step++)
			for (int seed = 1; seed <= 40; seed++)
			{
				// Balls from the previous pass are destroyed first, so each generated ring is
				// counted on its own.
				foreach (var b in Ring.balls) Object.DestroyImmediate(b.gameObject);
				// Fixed seeds make each step/seed case repeatable, and the failure message names
				// the case and its ids.
				Random.seed = seed;
				// currentCircleStep is set by reflection so that GenerateCircle deals that step's
				// ring.
				EngineFixture.Set(Game, "currentCircleStep", step);
				Call(Game, "GenerateCircle");
				var ids = Ids(Ring.balls);
				Assert.Equal(GameParams.circleSizes[step], ids.Count);
				Assert.True(ids.Max() < GameParams.circleBallTypes[step] && NoThreeAlike(ids), step + "/" + seed + ": " + string.Join(",", ids));
			}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GameController_SendsTheHighScoreInHundredthsAndShowsItBackWithOneDecimal()
	{
		// The high score is sent in hundredths with the remainder dropped, so 12.345 becomes 1234;
		// the shown score keeps one decimal, "12.3s".
		PlayerPrefs.SetFloat("HighScore", 12.345f);
		App.GameControl.SendMessage("OnRequestCreateRankingSendData");
		Assert.Equal(1234, SaveData.SystemSaveData.CurrentRankingPoint);
		App.GameControl.SendMessage("OnRequestCreateMyHighScore");
		Assert.Equal("12.3s", App.GameControl.RankingHighScore);

		// With no saved high score, the point sent is 99990.
		PlayerPrefs.DeleteKey("HighScore");
		App.GameControl.SendMessage("OnRequestCreateRankingSendData");
		Assert.Equal(99990, SaveData.SystemSaveData.CurrentRankingPoint);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void UIResultClear_WithASavedNameSendsAtOnceAndNeverAsksButAGameOverSendsNothing()
	{
		using (var server = new RankingServer())
		{
			Property.ApiUrl = server.Url;
			SaveData.SystemSaveData.UserName = "Ann";
			PlayerPrefs.SetFloat("HighScore", 42.5f);
			// A game over stores ERROR_SCORE as the point, and Retry neither sends nor asks for a
			// name; it only sets RegisterFlag.
			App.UI.CreateGameOverResult();
			Assert.Equal(RankingController.ERROR_SCORE, SaveData.SystemSaveData.CurrentRankingPoint);
			Run("click Panel Rank/Button Retry");
			Assert.False(Shown("Register Ranking"));
			Assert.True(SaveData.SystemSaveData.RegisterFlag);
			Run("wait 1.1");

			// The flag is cleared so that the clear result below has to set it again.
			SaveData.SystemSaveData.RegisterFlag = false;
			// With a saved user name, the clear result sends at once, and the server's reply (rank
			// 1 with the best score) shows up in the log.
			App.UI.CreateResult("42.5s", "Gale", true);
			WaitFor(() => Out.ToString().Contains("Ranking Rank: 1 / Best Score: 42.5s"));
			Run("click Panel Rank/Button Title");
			Assert.False(Shown("Register Ranking"));
			Assert.True(SaveData.SystemSaveData.RegisterFlag);
			Run("wait 1.1");
			// 1.1 s after Title, the result window is gone.
			Assert.False(Shown("Result(Clone)"));
		}
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RankingController_LogsANetworkErrorAndGoesOn()
	{
		string url;
		// The server is disposed right after its address is taken, so requests to it fail.
		using (var server = new RankingServer()) url = server.Url;
		Property.ApiUrl = url;
		SaveData.SystemSaveData.UserName = "Ann";
		PlayerPrefs.SetFloat("HighScore", 42.5f);
		App.UI.CreateResult("42.5s", "Gale", true);
		// The failure is logged as a warning, no rank is shown, and no engine error follows.
		WaitFor(() => Out.ToString().Contains("Warning: A network error occurred"));
		Assert.DoesNotContain("Ranking Rank", Out.ToString());
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SaveData_SpendsOnlyMoneyThatIsThereAndKeepsItUnderTheVersionedKey()
	{
		var save = SaveData.SystemSaveData;
		// A fresh save starts with 1000.
		Assert.Equal(1000, save.Money);
		// Negative amounts and amounts above the balance are refused, while 0 and the whole
		// balance are allowed.
		Assert.False(save.CanSpendMoney(-1) || save.CanSpendMoney(1001));
		Assert.True(save.CanSpendMoney(0) && save.CanSpendMoney(1000));
		// A failed spend leaves the balance as it was.
		Assert.False(save.TrySpendMoney(1001));
		Assert.Equal(1000, save.Money);
		Assert.True(save.TrySpendMoney(300));
		Assert.Equal(700, save.Money);
		Assert.False(save.TrySpendMoney(-5));
		// Each field is stored in PlayerPrefs with the save version as a key prefix, and the bool
		// flag is stored as 1.
		Assert.Equal(700, PlayerPrefs.GetInt(Property.SaveVersion() + "Money"));
		save.UserName = "Ann";
		save.RegisterFlag = true;
		Assert.Equal("Ann", PlayerPrefs.GetString(Property.SaveVersion() + "UserName"));
		Assert.Equal(1, PlayerPrefs.GetInt(Property.SaveVersion() + "RegisterFlag"));
	}

	[Fact]
	public void SoundManager_StopsOnlyWhatPlaysFadingFirstAndAReplayCancelsTheFade()
	{
		var sound = App.Sound;
		// Said() drains the sound log, so each later call returns only what was said since the
		// last one.
		Said();
		sound.PlayBGM("MENU", 1f, SoundManager.SOUND_KIND.BGM_00);
		// Stopping a BGM that isn't playing prints nothing, and an unknown name only warns.
		sound.StopBGM("PLAYING", 0f, SoundManager.SOUND_KIND.BGM_00);
		sound.PlayBGM("NO_SUCH_SOUND", 1f, SoundManager.SOUND_KIND.BGM_00);
		Assert.Equal(new[] { "Warning: Sound not found: NO_SUCH_SOUND" }, Lines(Said()));
		// With a 0.5 s fade, nothing has stopped at 0.3 s, and the stop appears by 0.6 s.
		sound.StopBGM("MENU", 0.5f, SoundManager.SOUND_KIND.BGM_00);
		Run("wait 0.3");
		Assert.Empty(Lines(Said()));
		Run("wait 0.3");
		Assert.Equal(new[] { "♪ stop MENU" }, Lines(Said()));
		// With no fade, playing a second BGM on the same channel stops the first before the new
		// one starts.
		sound.PlayBGM("PLAYING", 0f, SoundManager.SOUND_KIND.BGM_00);
		sound.PlayBGM("MENU", 0f, SoundManager.SOUND_KIND.BGM_00);
		Assert.Equal(new[] { "♪ PLAYING", "♪ stop PLAYING", "♪ MENU" }, Lines(Said()));

		// Stopping HIT before it plays says nothing. Replaying HIT 0.3 s into its 0.5 s fade
		// cancels the fade, so no stop follows even 0.8 s after the fade began.
		sound.StopSE("HIT", 0f);
		sound.PlaySE("HIT", -1f, 0f, true);
		sound.StopSE("HIT", 0.5f);
		Run("wait 0.3");
		sound.PlaySE("HIT", -1f, 0f, true);
		Run("wait 0.5");
		Assert.Equal(new[] { "♪ HIT", "♪ HIT" }, Lines(Said()));
		sound.StopSE("HIT", 0f);
		// SNAP, played with its 0.5 arguments, is heard only after the 0.6 s wait, while the HIT
		// stop before it comes at once.
		sound.PlaySE("SNAP", 0.5f, 0.5f, false);
		Assert.Equal(new[] { "♪ stop HIT" }, Lines(Said()));
		Run("wait 0.6");
		Assert.Equal(new[] { "♪ SNAP" }, Lines(Said()));
	}

	[Fact]
	public void ApplicationManager_LeavesTheOldStateBeforeEnteringTheNewAndKeepsOnlyItEnabled()
	{
		var menu = App.State.GetComponent<AppStateMenu>();
		var game = App.State.GetComponent<AppStateGame>();
		// HowTo is opened first, so the change to GAME must hide it as well as Title.
		Run("click Title/Button HowTo");
		App.State.Change(ApplicationManager.STATE.GAME);
		Assert.Same(game, App.State.CurrentState);
		Assert.True(game.enabled && !menu.enabled);
		Assert.False(Shown("Title") || Shown("HowTo"));
		Assert.True(Shown("Game/Button Pause"));
		// The game's event receivers, made during OnEnter, found the new state already current.
		var launch = (Delegate)typeof(AppStateGame).GetField("DropLaunch", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(game);
		Assert.Contains(launch.GetInvocationList(), d => d.Target is GameSEPlayer);

		// Going back to MENU removes the game UI, the in-game objects and every ball.
		App.State.Change(ApplicationManager.STATE.MENU);
		Assert.Same(menu, App.State.CurrentState);
		Assert.True(menu.enabled && !game.enabled);
		Assert.True(Shown("Title/Button Start"));
		Assert.False(Shown("Game") || Shown("InGameObjects(Clone)"));
		Assert.Null(Object.FindObjectOfType(typeof(Ball)));
		Assert.Empty(Engine.Errors);
	}
}
