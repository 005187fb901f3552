/*
 * Turns balls removed from the game's circle into falling objects. For each RemovedFromCircle
 * event it takes one object per removed ball from the cache. It places each object at that ball's
 * screen position, gives it the ball's material and starts a hop. It then announces the whole
 * batch through FallingObjectsAppeared. Objects are handed back to the cache through
 * FallingObjectRemoved.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Telsatix.GameLibrary;

public class FallingObjectSpawner : AppStateGameEventReceiverBase, ISingletonBehaviour
{
	[SerializeField]
	private Camera spawnLocationCamera;
	[SerializeField]
	private FallingObject fallingObjectSource;
	[SerializeField]
	private ObjectCache fallingObjectCache;

#region Custom events
	
	public event EventHandler<FallingObjectsAppearedEventArgs> FallingObjectsAppeared;
	
#endregion
	
	public override void RegisterEvents(AppStateGame gameState)
	{
		gameState.RemovedFromCircle += HandleGameStateRemovedFromCircle;
	}
	
	public override void UnregisterEvents(AppStateGame gameState)
	{
		gameState.RemovedFromCircle -= HandleGameStateRemovedFromCircle;
	}
	
	private void HandleGameStateRemovedFromCircle(object sender, RemovedFromCircleEventArgs e)
	{
		// e.AllPositionsScreen and e.RemovedBalls are both read at index i, so each must hold at
		// least RemovedCount entries. With a count of zero the event still fires with an empty
		// list.
		List<FallingObject> newFallingObjects = new List<FallingObject>(e.RemovedCount);
		for (int i = 0; i < e.RemovedCount; i++)
		{
			GameObject go = fallingObjectCache.GetObject();
			FallingObject newFallingObject = go.GetComponent<FallingObject>();
			// The parent is set before the position, so the local z written below is measured in
			// the spawner's space.
			newFallingObject.transform.parent = transform;
			newFallingObject.transform.position = spawnLocationCamera.ScreenToWorldPoint(e.AllPositionsScreen[i]);
			Vector3 localPosition = newFallingObject.transform.localPosition;
			// Keeps the x and y that came from the screen-to-world conversion, but forces local z
			// to -10 whatever depth the camera conversion produced.
			newFallingObject.transform.localPosition = new Vector3(localPosition.x, localPosition.y, -10f);
			newFallingObject.Hop(100f, 45f, 135f);
			Material ballRendererMaterial = e.RemovedBalls[i].RendererMaterial;
			newFallingObject.Init(ballRendererMaterial, this);
			newFallingObjects.Add(newFallingObject);
		}
		OnFallingObjectsAppeared(new FallingObjectsAppearedEventArgs(newFallingObjects));
	}
	
	public void FallingObjectRemoved(FallingObject fallingObject)
	{
		// Returns the game object to the same cache the handler draws from, so later spawns can
		// reuse it.
		fallingObjectCache.ReturnObject(fallingObject.gameObject);
	}
	
	private void OnFallingObjectsAppeared(FallingObjectsAppearedEventArgs e)
	{
		SafeInvokeEvent.SafeInvoke(FallingObjectsAppeared, this, e);
	}
}
