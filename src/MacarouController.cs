/*
 * Moves a MacarouHost character, created in Awake and attached as a child, between tagged scene
 * points and makes it eat registered falling objects. BeginWaitAtStart parks it small at its start
 * point. Appear raises MacarouAppear and jumps in, then starts the _AI coroutine. _AI checks once
 * per second, runs to a random registered object's x on the floor line and sucks in every
 * registered object. Disappear stops _AI, hops leftover objects out, plays Full and runs to the
 * exit, raising MacarouDisappeared on arrival. ReappearForEnd runs to the end point and repeats a
 * banzai.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Telsatix.GameLibrary;

public class MacarouController : MonoBehaviour
{
	/// <summary>
	/// Target and arrival callback for one _Run or _JumpTo; TopSpeed and Acceleration are fixed at
	/// 1.
	/// </summary>
	private class MoveContext
	{
		public readonly Vector3 Target;
		public readonly Action WhenArrived;
		public readonly float TopSpeed = 1f;
		public readonly float Acceleration = 1f;

		public MoveContext(Vector3 target, Action whenArrived)
		{
			this.Target = target;
			this.WhenArrived = whenArrived;
		}

		public void OnArrival()
		{
			if (WhenArrived != null)
			{
				WhenArrived();
			}
		}
	}
	
	private const float recheckTime = 1f;
	/// <summary>
	/// Compared with == in _AI, so Angry plays once when the count reaches 10. The count resets
	/// only after a meal.
	/// </summary>
	private const int angryLevel = 10;

	[SerializeField]
	private int index;
	[SerializeField]
	private Texture2D macarouTexture;
	
	[HideInInspector]
	public int fallingObjectsLayerMask;
	
	private MacarouHost macarouHost;
	private Vector3 screenCenter;
	
	private Vector3 startPoint;
	private Vector3 endGamePoint;
	private Vector3 jumpInTargetPoint;
	private Vector3 exitTargetPoint;
	private Vector3 fullPoint;
	private bool waitingToLeave;
	private bool waitingToEnd;

	/// <summary>
	/// Scaled by the host's lossy scale at suck-in time to get the throat point.
	/// </summary>
	private Vector3 throatCenterOffset = new Vector3(0, 170, 0);

	/// <summary>
	/// registeredFallingObjects are eligible to be eaten; suckInObjects are mid-animation and leave
	/// the list when their FinishedAnimation fires. Both are emptied by ClearFallingObjects.
	/// </summary>
	private List<FallingObject> registeredFallingObjects = new List<FallingObject>();
	private List<FallingObject> suckInObjects = new List<FallingObject>();

	private int currentImpatienceLevel;
	private float currentRunSpeed;

	#region Custom events
	
	public event EventHandler<MacarouAppearEventArgs> MacarouAppear;
	public event EventHandler<MacarouDisappearedEventArgs> MacarouDisappeared;
	
	#endregion

	private void Awake()
	{
		macarouHost = UnityUtility.InstantiateAsset<MacarouHost>(Constants.macarouHostPrefab, false);
		macarouHost.InitTexture(macarouTexture);
		// Resetting the local transform puts the host at this controller's position until a move
		// sets it.
		UnityUtility.AttachChild(transform, macarouHost.transform, AttachChildOptions.ResetLocalTransform);
		
		// Every point is read once here, so each tag must match an active object when Awake runs.
		screenCenter = GetPoint(Constants.macarouFloorCenterPointTag);
		startPoint = GetPoint(Constants.GetMacarouStartPointTag(index));
		endGamePoint = GetPoint(Constants.GetMacarouEndGamePointTag(index));
		jumpInTargetPoint = GetPoint(Constants.macarouJumpInTargetTag);
		exitTargetPoint = GetPoint(Constants.macarouExitTargetTag);
		fullPoint = GetPoint(Constants.macarouFullPointTag);
	}

	private void OnDestroy()
	{
		// Uses true, so registered objects are removed at once instead of hopping out.
		ClearFallingObjects(true);
	}

	#region API

	public void BeginWaitAtStart() {
		waitingToLeave = false;
		waitingToEnd = false;
		
		MoveTo(startPoint);
		macarouHost.MakeSmallSize();
		macarouHost.Wait();
	}
	
	public void Appear() {
		OnMacarouAppear(new MacarouAppearEventArgs());
		macarouHost.MakeNormalSize();
		JumpTo(jumpInTargetPoint, () =>
		       {
			// Started by name so that Disappear's StopCoroutine("_AI") can stop it.
			StartCoroutine("_AI");
			macarouHost.Idle();
		});
	}
	
	public void RegisterItemsToEat(IEnumerable<FallingObject> fallingObjects) {
		registeredFallingObjects.AddRange(fallingObjects);
	}
	
	public void Disappear() {
		StopCoroutine("_AI");
		// Registered objects hop out, but objects already being sucked in are removed immediately.
		ClearFallingObjects(false);
		FullAndLeave();
	}
	
	public void ReappearForEnd() {
		End();
	}
	
	#endregion
	
	private void MoveTo(Vector3 point) {
		macarouHost.HFlip = false;
		UpdatePosition(point);
	}
	
	private IEnumerator _AI() {
		bool done = false;
		// done is never set, so the loop runs until StopCoroutine ends it.
		while (!done) {
			yield return new WaitForSeconds(recheckTime);
			FallingObject fallObj = RandomFallingObject();
			if (fallObj == null) {
				// Impatience!
				++currentImpatienceLevel;
				if (currentImpatienceLevel == angryLevel) {
					macarouHost.Angry();
				}
			} else {
				bool wait = true;
				// Snapshots the registered list, moves its objects into suckInObjects and sends
				// each toward the throat point at the current position. The wait flag is cleared
				// only when the host's suck-in animation calls back.
				Action doSuckIn = () =>
				{
					FallingObject[] newSuckInObjects = GetAllRegisteredFallingObjects();
					suckInObjects.AddRange(newSuckInObjects);
					// Actually remove it...
					foreach (var fallingObject in newSuckInObjects)
					{
						// A per-iteration copy so that each handler removes its own object from
						// suckInObjects.
						FallingObject sucked = fallingObject;
						fallingObject.FinishedAnimation += (sender, e) => suckInObjects.Remove(sucked);
						fallingObject.BeginSuckIn(CurrentPosition + Vector3.Scale(throatCenterOffset, macarouHost.transform.lossyScale));
						// The loop walks the array copy, so removing from the list here does not
						// disturb the iteration.
						registeredFallingObjects.Remove(fallingObject);
					}
					
					macarouHost.SuckIn(() =>
					                   {
						macarouHost.Idle();
						wait = false;
					});
				};
				// When either waiting flag is set, it eats in place without running to the object.
				if (waitingToEnd || waitingToLeave)
				{
					doSuckIn();
				}
				else
				{
					BeginRunTo(LevelOutPoint(fallObj.transform.position), () =>
					           doSuckIn());
				}
				// Holds the loop until the suck-in callback, so no new check starts mid-meal.
				while (wait)
				{
					yield return null;
				}
				currentImpatienceLevel = 0;
			}
		}
	}

	private void FullAndLeave()
	{
		macarouHost.HFlip = false;
		StopRunning();
		// Once the Full animation calls back, it runs to the exit, and arrival raises
		// MacarouDisappeared.
		macarouHost.Full(fullPoint, 2f, () =>
				{
			BeginRunTo(exitTargetPoint, () => OnMacarouDisappeared(new MacarouDisappearedEventArgs()));
		});
	}
	
	private void End()
	{
		BeginRunTo(endGamePoint, () => macarouHost.BanzaiRepeat());
	}
	
	private FallingObject[] GetAllRegisteredFallingObjects()
	{
		return registeredFallingObjects.ToArray();
	}
	
	private FallingObject[] GetCloseFallingObjects()
	{
		// Keeps only registered FallingObjects within suckInRange that are on the masked layers.
		Collider[] fallingObjects = Physics.OverlapSphere(CurrentPosition, Constants.suckInRange, fallingObjectsLayerMask);
		List<FallingObject> retVal = new List<FallingObject>();
		foreach (Collider coll in fallingObjects) {
			var sucked = coll.GetComponent<FallingObject>();
			if (sucked != null) {
				if (!registeredFallingObjects.Contains(sucked)) {
					continue;
				}
				retVal.Add(sucked);
			}
		}
		return retVal.ToArray();
	}
	
	private FallingObject RandomFallingObject()
	{
		if (registeredFallingObjects.Count == 0)
			return null;
		// The integer Random.Range excludes its maximum, so every registered object can be chosen.
		return registeredFallingObjects[UnityEngine.Random.Range(0, registeredFallingObjects.Count)];
	}
	
	private void ClearFallingObjects(bool instant)
	{
		foreach (var fob in registeredFallingObjects)
		{
			if (instant)
			{
				fob.RemoveFromScene();
			}
			else
			{
				fob.HopOutIfNotMoving(100, 75, 105);
			}
		}
		registeredFallingObjects.Clear();
		foreach (var fob in suckInObjects)
		{
			fob.RemoveFromScene();
		}
		suckInObjects.Clear();
	}

	#region Point Logic

	private Vector3 LevelOutPoint(Vector3 point) {
		// Keeps the target's x and z but uses the floor centre's y. For example, (3, 5, 0) with a
		// centre y of -2 becomes (3, -2, 0).
		return new Vector3(point.x, screenCenter.y, point.z);
	}

	#endregion

	#region Running logic

	private void BeginRunTo(Vector3 point, Action whenArrived) {
		// Stops any earlier run so only one _Run moves the host; the stopped run's callback never
		// fires.
		StopCoroutine("_Run");
		// Flips the host when the target lies to its right.
		macarouHost.HFlip = (point - CurrentPosition).x > 0f;
		StartCoroutine("_Run", new MoveContext(point, whenArrived));
	}

	private void StopRunning()
	{
		macarouHost.HFlip = false;
		macarouHost.Idle();
		StopCoroutine("_Run");
	}
	
	private IEnumerator _Run(MoveContext context)
	{
		Func<float> distance = () => Vector3.Distance(context.Target, CurrentPosition);

		macarouHost.Walk();
		// Stops once the remaining distance is within one frame's step, without snapping onto the
		// target. Speed grows by 1 per second up to 1 unit per second. A run stopped by
		// StopCoroutine skips the reset below, so the next run starts at that leftover speed.
		while (distance() > currentRunSpeed*Time.deltaTime)
		{
			Vector3 direction = (context.Target - CurrentPosition).normalized;
			UpdatePosition(CurrentPosition + (direction*currentRunSpeed*Time.deltaTime));
			currentRunSpeed += context.Acceleration * Time.deltaTime;
			if (currentRunSpeed > context.TopSpeed)
				currentRunSpeed = context.TopSpeed;
			yield return null;
		}
		macarouHost.Idle();
		currentRunSpeed = 0f;
		context.OnArrival();
	}

	#endregion

	#region Jumping logic

	private void JumpTo(Vector3 endPos, Action onFinish) {
		StopCoroutine("_JumpTo");
		macarouHost.Jump(null);
		macarouHost.HFlip = (endPos-CurrentPosition).x > 0f;
		StartCoroutine("_JumpTo", new MoveContext(endPos, onFinish));
	}
	
	/// <summary>
	/// Uses u = -g * jumpTime / 2, which makes the height return to 0 at t = jumpTime. The peak at
	/// jumpTime / 2 is 9.8 * jumpTime² / 8; for example, jumpTime 1 peaks at 1.225 units.
	/// </summary>
	private IEnumerator _JumpTo(MoveContext context) {
		const float g = -9.8f;
		float t = 0f;
		float u = -g * Constants.jumpTime / 2f;
		Vector3 startPos = CurrentPosition;
		// Yields before the first step, and t is clamped, so the last frame lands exactly on the
		// target with zero height.
		do {
			yield return null;
			t += Time.deltaTime;
			t = Mathf.Clamp(t, 0f, Constants.jumpTime);
			Vector3 pos = Vector3.Lerp(startPos, context.Target, t/Constants.jumpTime);
			pos.y += GetHeight(u, g, t);
			UpdatePosition(pos);
		}
		while( t < Constants.jumpTime);
		context.OnArrival();
	}

	private float GetHeight(float u, float a, float t)
	{
		// Displacement under constant acceleration: u*t + a*t²/2.
		return u * t + a * Mathf.Pow(t, 2) / 2;
	}

	#endregion

	private Vector3 GetPoint(string gameObjectTag) {
		// FindGameObjectWithTag returns null when no active object has the tag, so reading
		// transform would then throw.
		return GameObject.FindGameObjectWithTag(gameObjectTag).transform.position;
	}
	
	private void UpdatePosition(Vector3 point) {
		macarouHost.transform.position = point;
	}

	private Vector3 CurrentPosition
	{
		get { return macarouHost.transform.position; }
	}

	#region Event raisers

	private void OnMacarouAppear(MacarouAppearEventArgs e)
	{
		SafeInvokeEvent.SafeInvoke(MacarouAppear, this, e);
	}

	private void OnMacarouDisappeared(MacarouDisappearedEventArgs e)
	{
		SafeInvokeEvent.SafeInvoke(MacarouDisappeared, this, e);
	}

	#endregion
}
