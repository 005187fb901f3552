/*
 * Maps game state events to Kuma animations. The appear and retry handlers look Kuma up by tag and
 * set it idling. The launch, completion and game-over handlers only use the stored reference, so
 * one of the first two must have run beforehand. Otherwise kuma is still null.
 */
using UnityEngine;

public class KumaController : AppStateGameEventReceiverBase {
	private Kuma kuma;

	public override void RegisterEvents(AppStateGame gameState)
	{
		gameState.GameAppear += HandleGameStateGameAppear;
		gameState.GameRetry += HandleGameStateGameRetry;
		gameState.DropLaunch += HandleGameStateDropLaunch;
		gameState.GameCompleted += HandleGameStateGameCompleted;
		gameState.GameOver += HandleGameStateGameOver;
	}
	
	public override void UnregisterEvents(AppStateGame gameState)
	{
		gameState.GameAppear -= HandleGameStateGameAppear;
		gameState.GameRetry -= HandleGameStateGameRetry;
		gameState.DropLaunch -= HandleGameStateDropLaunch;
		gameState.GameCompleted -= HandleGameStateGameCompleted;
		gameState.GameOver -= HandleGameStateGameOver;
	}

	private void HandleGameStateGameAppear(object sender, GameAppearEventArgs e)
	{
		FindKuma();
		kuma.Idle();
	}

	private void HandleGameStateGameRetry(object sender, GameRetryEventArgs e)
	{
		FindKuma();
		kuma.Idle();
	}

	private void HandleGameStateDropLaunch(object sender, DropLaunchEventArgs e) {
		kuma.Knock();
	}

	private void HandleGameStateGameCompleted(object sender, GameCompletedEventArgs e) {
		kuma.Delighted();
	}

	private void HandleGameStateGameOver(object sender, GameOverEventArgs e) {
		kuma.Disappointed();
	}

	private void FindKuma()
	{
		// Re-read on every appear or retry, so the reference follows whichever object carries the
		// "Kuma" tag at that moment.
		kuma = GameObject.FindGameObjectWithTag("Kuma").GetComponent<Kuma>();
	}
}
