/*
 * Runs a sequence of serialized controllers one at a time through a game. Starting a game resets
 * the index and makes the first controller appear. Clearing a circle makes the current one
 * disappear and advances to the next, and each newly generated circle makes the current one
 * appear. Falling objects reported by the spawner go only to the current controller. Appear and
 * disappear notifications from the selected controller are re-raised as this manager's own events,
 * while game appear, retry and completion are broadcast to all controllers.
 */
using System;
using UnityEngine;
using Telsatix.GameLibrary;

public class MacarouManager : AppStateGameEventReceiverBase, ISingletonBehaviour {
	
	[SerializeField]
	MacarouController[] macarouControllers;
	
	[SerializeField]
	LayerMask fallingObjectsLayerMask;
	
	MacarouController currentMacarouController;
	
	int currentMacarouControllerId;
	
	public event EventHandler<MacarouAppearEventArgs> MacarouAppear;
	public event EventHandler<MacarouDisappearedEventArgs> MacarouDisappeared;
	
	/// <summary>
	/// Looked up from the shared singleton registry on every access, in both RegisterEvents and
	/// UnregisterEvents.
	/// </summary>
	FallingObjectSpawner ObjectSpawner {
		get { return SingletonBehaviours.GetSharedInstance<FallingObjectSpawner>(); }
	}
	
	public override void RegisterEvents(AppStateGame gameState) {
		gameState.GameAppear += HandleGameStateGameAppear;
		gameState.GameRetry += HandleGameStateGameRetry;
		gameState.GameStarted += HandleGameStateGameStarted;
		gameState.RemovedAllFromCircle += HandleGameStateRemovedAllFromCircle;
		gameState.CircleGenerated += HandleGameStateCircleGenerated;
		gameState.GameCompleted += HandleGameStateGameCompleted;
		
		ObjectSpawner.FallingObjectsAppeared += HandleObjectSpawnerFallingObjectsAppeared;
	}
	
    public override void UnregisterEvents(AppStateGame gameState) {
		gameState.GameAppear -= HandleGameStateGameAppear;
		gameState.GameRetry -= HandleGameStateGameRetry;
		gameState.GameStarted -= HandleGameStateGameStarted;
		gameState.RemovedAllFromCircle -= HandleGameStateRemovedAllFromCircle;
		gameState.CircleGenerated -= HandleGameStateCircleGenerated;
		gameState.GameCompleted -= HandleGameStateGameCompleted;
		
		ObjectSpawner.FallingObjectsAppeared -= HandleObjectSpawnerFallingObjectsAppeared;
	}
	
	/// <summary>
	/// Pushes the serialized layer mask's integer value into every controller so they all share one
	/// setting.
	/// </summary>
	void Awake() {
		CallOnAllMacarouControllers(controller => {
			controller.fallingObjectsLayerMask = this.fallingObjectsLayerMask.value;
		});
	}
	
	void HandleGameStateGameAppear (object sender, GameAppearEventArgs e) {
		BeginWait();
	}
	
	void HandleGameStateGameRetry (object sender, GameRetryEventArgs e) {
		BeginWait();
	}
	
	/// <summary>
	/// Reinit sets the index to -1 so SetNextMacarouController lands on index 0, which is why these
	/// three calls must run in this order.
	/// </summary>
	void HandleGameStateGameStarted (object sender, GameStartedEventArgs e) {
		Reinit();
		SetNextMacarouController();
		StartCurrentMacarou();
	}
	
	/// <summary>
	/// After the last controller disappears, the index runs past the array and
	/// currentMacarouController becomes null, so later falling objects are ignored.
	/// </summary>
	void HandleGameStateRemovedAllFromCircle(object sender, RemovedAllFromCircleEventArgs e) {
		EndCurrentMacarou();
		SetNextMacarouController();
		
		if(currentMacarouController == null) {
			return;
		}
	}
	
	void HandleGameStateCircleGenerated(object sender, CircleGeneratedEventArgs e) {
		StartCurrentMacarou();
	}

	void HandleGameStateGameCompleted (object sender, GameCompletedEventArgs e)
	{
		CallOnAllMacarouControllers(controller => {
			controller.ReappearForEnd();	
		});
	}
	
	/// <summary>
	/// Objects that appear while no controller is current are dropped.
	/// </summary>
	void HandleObjectSpawnerFallingObjectsAppeared(object sender, FallingObjectsAppearedEventArgs e) {
		if(currentMacarouController == null) {
			return;
		}
		currentMacarouController.RegisterItemsToEat(e.FallingObjects);
	}
	
	void Reinit() {
		currentMacarouControllerId = -1;
	}
	
	void BeginWait() {
		CallOnAllMacarouControllers(controller => {
			controller.BeginWaitAtStart();
		});
	}
	
	/// <summary>
	/// Each selection subscribes the forwarding handlers on the new controller. They remove
	/// themselves after firing once, so one selection forwards at most one appear and one
	/// disappear.
	/// </summary>
	void SetNextMacarouController() {
		currentMacarouControllerId++;
		if(currentMacarouControllerId < macarouControllers.Length) {
			currentMacarouController = macarouControllers[currentMacarouControllerId];
			currentMacarouController.MacarouAppear += HandleCurrentMacarouControllerMacarouAppear;
			currentMacarouController.MacarouDisappeared += HandleCurrentMacarouControllerMacarouDisappeared;
		} else {
			currentMacarouController = null;
		}
	}
	
	void CallOnAllMacarouControllers(Action<MacarouController> action) {
		if(action == null) {
			return;
		}
		foreach(var controller in macarouControllers) {
			action(controller);
		}
	}
	
	/// <summary>
	/// Needs a current controller, which becomes null once every controller has been used.
	/// </summary>
	void StartCurrentMacarou() {
		currentMacarouController.Appear();
	}
	
	void EndCurrentMacarou() {
		currentMacarouController.Disappear();
	}
	
	/// <summary>
	/// Unsubscribing before re-raising stops a controller's later appear events from being
	/// forwarded until it is selected again. The sender passed on is the controller itself.
	/// </summary>
	void HandleCurrentMacarouControllerMacarouAppear(object sender, MacarouAppearEventArgs e) {
		var controllerSender = (MacarouController)sender;
		controllerSender.MacarouAppear -= HandleCurrentMacarouControllerMacarouAppear;

		SafeInvokeEvent.SafeInvoke(MacarouAppear, sender, e);
	}

	void HandleCurrentMacarouControllerMacarouDisappeared (object sender, MacarouDisappearedEventArgs e)
	{
		var controllerSender = (MacarouController)sender;
		controllerSender.MacarouDisappeared -= HandleCurrentMacarouControllerMacarouDisappeared;
		
		SafeInvokeEvent.SafeInvoke(MacarouDisappeared, sender, e);
	}
}
