/// <summary>
/// Turns game-state events into sound effects. RegisterEvents attaches one handler per event and
/// UnregisterEvents detaches the same method groups, so the two lists must stay in step or a
/// handler keeps firing after teardown. Each handler picks an effect name, sometimes built from the
/// event arguments, and passes it to App.Sound.PlaySE with the same fixed trailing arguments.
/// </summary>
public class GameSEPlayer : AppStateGameEventReceiverBase {
	
	/// <summary>
	/// Highest suffix used for chain-removal effect names; longer chains reuse the REMOVE7 effect.
	/// </summary>
	const int MAX_REMOVE_SE_NUM = 7;
	
	public override void RegisterEvents(AppStateGame gameState) {
		gameState.DropLaunch += HandleGameStateDropLaunch;
		gameState.DropHit += HandleGameStateDropHit;
		gameState.RemovedFromCircle += HandleGameStateRemovedFromCircle;
		gameState.CircleSnapped += HandleGameStateCircleSnapped;
		gameState.RemovedAllFromCircle += HandleGameStateRemovedAllFromCircle;
		gameState.GameStarted += HandleGameStateGameStarted;
		gameState.GameCompleted += HandleGameStateGameCompleted;
		gameState.GameOver += HandleGameStateGameOver;
		gameState.DisplayReady += HandleGameStateDisplayReady;
		gameState.DisplayGo += HandleGameStateDisplayGo;
		gameState.ItemAppearing += HandleGameStateItemAppearing;
	}
	
	public override void UnregisterEvents(AppStateGame gameState) {
		gameState.DropLaunch -= HandleGameStateDropLaunch;
		gameState.DropHit -= HandleGameStateDropHit;
		gameState.RemovedFromCircle -= HandleGameStateRemovedFromCircle;
		gameState.CircleSnapped -= HandleGameStateCircleSnapped;
		gameState.RemovedAllFromCircle -= HandleGameStateRemovedAllFromCircle;
		gameState.GameStarted -= HandleGameStateGameStarted;
		gameState.GameCompleted -= HandleGameStateGameCompleted;
		gameState.GameOver -= HandleGameStateGameOver;
		gameState.DisplayReady -= HandleGameStateDisplayReady;
		gameState.DisplayGo -= HandleGameStateDisplayGo;
		gameState.ItemAppearing -= HandleGameStateItemAppearing;
	}
	
	/// <summary>
	/// Item drops and ordinary drops use separate hit effects, chosen by e.IsItem.
	/// </summary>
	void HandleGameStateDropHit(object sender, DropHitEventArgs e) {
		if(e.IsItem) {
			App.Sound.PlaySE("BONUS_ITEM_HIT", -1f, 0f, false);
		} else {
			App.Sound.PlaySE("HIT", -1f, 0f, false);
		}
	}
	
	void HandleGameStateDropLaunch(object sender, DropLaunchEventArgs e) {
		if(e.IsItem) {
			App.Sound.PlaySE("BONUS_ITEM_LAUNCH", -1f, 0f, false);
		} else {
			App.Sound.PlaySE("LAUNCH", -1f, 0f, false);
		}
	}
	
	void HandleGameStateRemovedFromCircle (object sender, RemovedFromCircleEventArgs e) {
		// The chain count is shifted down by one, so a chain of 3 plays REMOVE2 and a chain of 12
		// is capped to REMOVE7; only the upper end is capped.
		var n = e.ChainCount - 1;
		if(n > MAX_REMOVE_SE_NUM) {
			n = MAX_REMOVE_SE_NUM;
		}
		App.Sound.PlaySE("REMOVE" + n.ToString(), -1f, 0f, false);
	}
	
	void HandleGameStateCircleSnapped (object sender, CircleSnappedEventArgs e) {
		App.Sound.PlaySE("SNAP", -1f, 0f, false);
	}
	
	void HandleGameStateRemovedAllFromCircle (object sender, RemovedAllFromCircleEventArgs e) {
		// The effect name carries the current circle step, so step 2 plays ALL_REMOVE2 and every
		// step value that can occur needs its own effect.
		App.Sound.PlaySE("ALL_REMOVE" + e.CurrentCircleStep.ToString(), -1f, 0f, false);
	}
	
	void HandleGameStateGameStarted (object sender, GameStartedEventArgs e) {
		App.Sound.PlaySE("GAME_START", -1f, 0f, false);
	}
	
	void HandleGameStateGameCompleted (object sender, GameCompletedEventArgs e) {
		// On completion the PLAYING background track on the BGM_00 channel is stopped before the
		// clear effect plays.
		App.Sound.StopBGM("PLAYING", 1f, SoundManager.SOUND_KIND.BGM_00 );
		App.Sound.PlaySE("GAME_CLEAR", -1f, 0f, false);
	}
	
	void HandleGameStateGameOver (object sender, GameOverEventArgs e) {
		App.Sound.PlaySE("GAME_OVER", -1f, 0f, false);
	}
	
	void HandleGameStateDisplayReady (object sender, DisplayReadyEventArgs e) {
	}
	
	void HandleGameStateDisplayGo (object sender, DisplayGoEventArgs e) {
	}

	void HandleGameStateItemAppearing (object sender, ItemAppearingEventArgs e) {
		App.Sound.PlaySE("BONUS_ITEM_APPEAR", -1f, 0f, false);
	}
}
