/*
 * Keeps a ring of balls in a circular linked list, lays them out around the ring's center, and
 * runs the match-three removal and chain logic. Each ball takes an arc in proportion to its size
 * squared, and the ring's radius grows with the sum of those squares. Reposition places every ball
 * and the optional ghost preview, and AddBall inserts a shot ball by its angle. UpdateBalls steps
 * ball animations on each call and, once no ball is still removing, calls EraseBalls to find new
 * runs of three. Removals are reported through onRemoveDelegate, and the rotation is corrected so
 * the center ball keeps its angle as balls come and go.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Circle : MonoBehaviour {

	[SerializeField]
	Ball ballPrefab;

	/// <summary>
	/// Ordered ring of balls; GetNextBallNode and GetPreviousBallNode wrap its ends so the list
	/// acts as a circle.
	/// </summary>
	public LinkedList<Ball> balls;

	Ball ghostBall;
    float currentRotation = 0f;
    float prevCircleRotation = 0f;
	/// <summary>
	/// Accumulated drift of the center ball caused by layout changes; it is subtracted from the
	/// requested rotation so that ball stays put.
	/// </summary>
	float fixRotation = 0f;
	/// <summary>
	/// -1 means no angle of the center ball has been recorded yet, so the next FixRotation only
	/// records one.
	/// </summary>
	float prevBallRotation = -1f;
	/// <summary>
	/// Index of the ball the ghost last snapped to, or -1; a change of index fires
	/// onSnappedDelegate.
	/// </summary>
	int prevGhostIndex = -1;

	public delegate void OnHitDelegate (Ball ball);
	public OnHitDelegate onHitDelegate;

	/// <summary>
	/// Receives the number of balls removed, the balls, the screen-space center of the last removed
	/// run, each ball's screen position, the chain count and whether an item caused the removal.
	/// </summary>
	public delegate void OnRemoveDelegate (int n, Ball[] balls, Vector3 center, Vector3[] positions, int chainCount, bool removeByItem);
	public OnRemoveDelegate onRemoveDelegate;

	public delegate void OnSnappedDelegate ();
	public OnSnappedDelegate onSnappedDelegate;

	public bool warning;

	private enum Direction {
		Prev,
		Next,
	}

	/// <summary>
	/// Screen position of the point where Awake places the circle.
	/// </summary>
	public static Vector3 CircleCenterInScreenSpace {
		get { return Camera.main.WorldToScreenPoint(new Vector3(0f, 0f, Constants.circleCenterOffset)); }
	}

	Ball centerBall;

    /// <summary>
    /// True while any ball is still in its removing, adding or growing animation; RemoveExpect
    /// shows no preview then.
    /// </summary>
    public bool isAnimationPlaying
    {
        get
        {
            foreach (Ball ball in balls)
            {
                if (ball.removing || ball.adding || ball.growing)
                    return true;
            }
			return false;
        }
    }

	/// <summary>
	/// Creates the hidden ghost preview ball as a child of the circle, with in-circle id -1 because
	/// it is never in the list.
	/// </summary>
	void Awake () {
		ghostBall = Utility.GenerateBall(0);
		ghostBall.gameObject.SetActive(false);
		ghostBall.transform.parent = transform;

		ghostBall.name = "Ghost";
		ghostBall.inCircleId = -1;
		ghostBall.isGhost = true;
		transform.position = new Vector3(0f, 0f, Constants.circleCenterOffset);
	}

	/// <summary>
	/// Replaces the ring with the given balls, each starting nearly invisible and growing. Sizes
	/// start just above zero rather than at zero because the circumference is the sum of squared
	/// sizes and Reposition divides by it; at zero it would compute 0 / 0.
	/// </summary>
	public void InitCircle (Ball[] balls) {
		this.balls = new LinkedList<Ball>();

		foreach (Ball ball in balls) {
			this.balls.AddLast(ball);
			ball.transform.parent = transform;

			ball.size = 0.00000001f;
			ball.growing = true;
		}

		// The first ball becomes the center ball and the rotation correction starts over.
		prevBallRotation = -1f;
		fixRotation = 0f;
		centerBall = this.balls.First.Value;

		Reposition(currentRotation);
	}

	/// <summary>
	/// Adds to fixRotation any change in the center ball's angle that the circle's own rotation
	/// doesn't explain. Example: the circle turns 10 degrees and the ball's angle moves from 45 to
	/// 60, so 60 - (45 + 10) = 5 degrees came from balls inserted before it, and fixRotation grows
	/// by 5.
	/// </summary>
	void FixRotation () {
		if (centerBall == null || centerBall.removed) {
			return;
		}

		// The first call after SetCenterBall or InitCircle only records the angle.
		if (prevBallRotation == -1f) {
			prevBallRotation = GetBallRotation(centerBall);
			return;
		}

		float currentBallRotation = GetBallRotation(centerBall);
		float circleRotationDelta = currentRotation - prevCircleRotation;

		float rotationDelta = currentBallRotation - (prevBallRotation + circleRotationDelta);

		fixRotation += rotationDelta;

		// Both angles are read at the uncorrected rotation, because Reposition sets
		// currentRotation to the raw value before calling this.
		prevBallRotation = GetBallRotation(centerBall);
	}

	public void SetCenterBall (Ball ball) {
		centerBall = ball;
		prevBallRotation = -1f;
	}

	/// <summary>
	/// Places the balls with no ghost and forgets the last snap, so the next ghost snap is not
	/// treated as a change.
	/// </summary>
	public void Reposition (float rotation) {
		prevGhostIndex = -1;
		ghostBall.gameObject.SetActive(false);

        Reposition(rotation, null);
	}

	/// <summary>
	/// Lays out every ball around the ring. If ghostPosition is given in world space, it also snaps
	/// the ghost between the nearest ball and its neighbor, just outside the ring.
	/// </summary>
	public void Reposition (float rotation, Vector3? ghostPosition) {
		
		if (ghostPosition != null) {
			// Makes the ghost position relative to the circle's center.
			ghostPosition = (Vector3)ghostPosition - transform.position;
		}

		// Set uncorrected first so FixRotation reads the center ball at the requested rotation.
		currentRotation = rotation;

		FixRotation();

		currentRotation = rotation - fixRotation;
		currentRotation = Utility.NormalizeDegree(currentRotation);

		LinkedListNode<Ball> node = balls.First;

		bool showGhost = ghostPosition != null;

		float circumference = CalculateCircumference();
		float defaultRotation = currentRotation;
		float radius = CalculateRadius();

		float ghostRotationY = 0f;

		if (showGhost) {
			// LookRotation measures yaw from +Z, while balls are placed by rotating +X about Y;
			// subtracting 90 puts both on one scale, e.g. a ghost along +X gives yaw 90 and angle
			// 0.
			ghostRotationY = Quaternion.LookRotation((Vector3) ghostPosition).eulerAngles.y - 90f;
			ghostRotationY = Utility.NormalizeDegree(ghostRotationY);
			ghostBall.gameObject.SetActive(true);
		}

		bool ghostDone = false;

		for (int i = 0; i < balls.Count; i++) {
			// Half of this ball's arc: each ball spans 360 * size^2 / circumference degrees, and
			// the layout steps half before and half after placing it so it sits at its arc's
			// middle. With four balls of size 1 the half-arc is 45, and they sit at rotation + 45,
			// 135, 225 and 315.
			float inverseDeltaDegree = (360f * Mathf.Pow(node.Value.size, 2f)) / circumference / 2f;
			defaultRotation += inverseDeltaDegree;
			float degreeDiff = Utility.CalculateDiffDegree(defaultRotation, ghostRotationY);

			// The ghost snaps to the first ball whose center lies within half an arc of the
			// ghost's angle.
			if (showGhost && !ghostDone && Mathf.Abs(degreeDiff) <= inverseDeltaDegree) {
				// A snap is announced only when it moves to a different ball and no ball is
				// growing.
				if (prevGhostIndex != -1 && prevGhostIndex != i && !IsGrowing() && onSnappedDelegate != null) {
					onSnappedDelegate();
				}

				float ghostDefaultRotation = defaultRotation;

				// The sign of degreeDiff picks which edge of the ball's arc, and so which neighbor
				// gap, the ghost sits in.
				if (degreeDiff <= 0f) {
					ghostDefaultRotation -= inverseDeltaDegree;
				}
				else {
					ghostDefaultRotation += inverseDeltaDegree;
				}

				// Placed half a unit outside the ring to preview the insertion point.
				float snapRadius = radius + 0.5f; 

				Vector3 rotated = Quaternion.Euler(
					0,
					ghostDefaultRotation,
					0) * new Vector3(snapRadius, 0, 0);

				ghostBall.UpdatePosition(rotated);
				ghostDone = true;
				prevGhostIndex = i;
			}

			float thisRadius = radius;

			if (warning) {
				// In warning mode each ball's radius jitters by up to 0.075 either way, using
				// Perlin noise per index over time.
				thisRadius += (Mathf.PerlinNoise(i, Time.time * 20f) - 0.5f) * 0.15f;
			}
			
			Vector3 newRotated = Quaternion.Euler(
				0,
				defaultRotation,
				0) * new Vector3(thisRadius, 0, 0);

			node.Value.UpdatePosition(newRotated);
			// Game objects are renamed to their current order in the ring.
			node.Value.name = i.ToString();

			defaultRotation += inverseDeltaDegree;
			
			node = GetNextBallNode(node);
		}

		// Stores the raw requested rotation as the base for the next FixRotation delta.
		prevCircleRotation = rotation;
	}

	/// <summary>
	/// Repeats Reposition's walk to get the target's center angle at currentRotation; returns 0 if
	/// the target is not in the ring.
	/// </summary>
	float GetBallRotation (Ball target) {
		LinkedListNode<Ball> node = balls.Find(target);
		LinkedListNode<Ball> it = balls.First;

		float circumference = CalculateCircumference();
	
		float defaultRotation = currentRotation;

		for (int i = 0; i < balls.Count; i++) {
			float inverseDeltaDegree = (360f * Mathf.Pow(it.Value.size, 2f)) / circumference / 2f;
			defaultRotation += inverseDeltaDegree;

			if (it == node) {
				return Utility.NormalizeDegree(defaultRotation);
			}

			defaultRotation += inverseDeltaDegree;

			it = GetNextBallNode(it);
		}

		return 0f;
	}

	/// <summary>
	/// Inserts a shot ball next to the ring ball whose center angle is nearest the ball's position,
	/// then lays out the ring again and, unless it is a hard drop, animates the ball in from where
	/// it was.
	/// </summary>
	public void AddBall (Vector3 ballPosition, Ball ball, bool isHardDrop) {
		ballPosition -= transform.position;

		LinkedListNode<Ball> node = balls.First;

		float circumference = CalculateCircumference();
		// Equals the half-arc of a ball of size 1; unlike Reposition, ball sizes are not weighed
		// here.
		float degreePerBall = 360f / circumference / 2f;
		float defaultRotation = currentRotation;

		float ballRotationY = Quaternion.LookRotation(ballPosition).eulerAngles.y - 90f;
		ballRotationY = Utility.NormalizeDegree(ballRotationY);

		ball.transform.parent = this.transform;

		// Read after reparenting, which keeps the world position, so the adding animation starts
		// where the ball was.
		Vector3 worldBallPos = ball.transform.position;

		for (int i = 0; i < balls.Count; i++) {
			defaultRotation += degreePerBall;
			float degreeDiff = Utility.CalculateDiffDegree(defaultRotation, ballRotationY);
			
			if (Mathf.Abs(degreeDiff) <= degreePerBall) {
				// Same sign rule as the ghost snap: the ball goes before or after the matched
				// ball.
				if (degreeDiff <= 0f) {
					balls.AddBefore(node, ball);
				}
				else {
					balls.AddAfter(node, ball);
				}
				break;
			}
			
			node = GetNextBallNode(node);
			defaultRotation += degreePerBall;
		}

		Reposition(currentRotation);

        if (!isHardDrop) {
			ball.PlayAddingAnimation(worldBallPos);
		}
	}

	/// <summary>
	/// Returns the ring ball nearest the given world position, or null if the ring is empty.
	/// </summary>
	public Ball WillHitBall (Vector3 ballPosition) {
		Ball hitBall = null;

		foreach (Ball targetBall in balls) {
			if (hitBall == null) {
				hitBall = targetBall;
			}
			else {
				Vector3 toCenter = ballPosition - targetBall.transform.position;
				Vector3 toCurrent = ballPosition - hitBall.transform.position;
				
				if (toCenter.magnitude < toCurrent.magnitude) {
					hitBall = targetBall;
				}
			}
		}

		return hitBall;
	}

	/// <summary>
	/// Marks every ball with the given id for removal by an item, with chain count 1, and reports
	/// them in one call. The reported center is that of the last unbroken run of such balls in list
	/// order.
	/// </summary>
	public void RemoveId (int id) {
		List<Vector3> nearerNodePositions = new List<Vector3>();
		List<Vector3> positions = new List<Vector3>();
		List<Ball> removedBalls = new List<Ball>();

		Vector3 center = Vector3.zero;

		foreach (Ball ball in balls) {
			if (ball.id == id) {
				ball.removing = true;
				ball.removeByItem = true;
				ball.chainCount = 1;

				removedBalls.Add(ball);
				nearerNodePositions.Add(ball.transform.position);
				// Screen positions go into the report. World positions are kept for the center,
				// which CalculateCenterPosition converts itself.
				positions.Add(Camera.main.WorldToScreenPoint(ball.transform.position));
			}
			else {
				if (nearerNodePositions.Count > 0) {
					center = CalculateCenterPosition(nearerNodePositions.ToArray());
					nearerNodePositions.Clear();
				}
			}
		}

		if (nearerNodePositions.Count > 0) {
			center = CalculateCenterPosition(nearerNodePositions.ToArray());
		}

		if (onRemoveDelegate != null && removedBalls.Count > 0) {
			onRemoveDelegate(removedBalls.Count, removedBalls.ToArray(), center, positions.ToArray(), 1, true);
		}
	}

	/// <summary>
	/// Wraps from the last node to the first, making the list circular.
	/// </summary>
	LinkedListNode<Ball> GetNextBallNode (LinkedListNode<Ball> ball) {
		LinkedListNode<Ball> node = ball.Next;

		if (node == null) {
			node = balls.First;
		}

		return node;
	}
	
	LinkedListNode<Ball> GetPreviousBallNode (LinkedListNode<Ball> ball) {
		LinkedListNode<Ball> node = ball.Previous;

		if (node == null) {
			node = balls.Last;
		}

		return node;
	}

	/// <summary>
	/// Steps every animating ball once per call. Balls whose removing animation ends are unlinked
	/// and destroyed; once no ball is still removing, EraseBalls runs with the highest finished
	/// chain count to find runs formed as the gap closes.
	/// </summary>
	public void UpdateBalls () {
		bool die = false;
		int count = balls.Count;

		LinkedListNode<Ball> it = balls.First;

		int highestChainCount = 0;
		bool removeByItem = false;

		for (int i = 0; i < count; i++) {
			Ball ball = it.Value;
			// Taken before the current node may be removed, since a removed node no longer links
			// to the rest.
			LinkedListNode<Ball> next = GetNextBallNode(it);

			if (ball.removing) {
				ball.UpdateAnimation(Time.deltaTime);

				if (!ball.removing) {
					die = true;

					if (highestChainCount < ball.chainCount) {
						highestChainCount = ball.chainCount;
					}
					
					if (ball.removeByItem) {
						removeByItem = true;
					}

					balls.Remove(it);
					ball.removed = true;
					Destroy(ball.gameObject);
				}
			}
			else if (ball.growing) {
				ball.UpdateAnimation(Time.deltaTime);
			}
            else if (ball.adding)
            {
                ball.UpdateAnimation(Time.deltaTime);
            }
			
			it = next;
		}

		if (die) {
			bool bursting = false;

			foreach (Ball ball in balls) {
				if (ball.removing) {
					bursting = true;
					break;
				}
			}

			if (!bursting) {
				EraseBalls(highestChainCount, removeByItem);
			}
		}
	}

	/// <summary>
	/// Marks each run of three or more same-id balls around the ring with chainCount + 1 and
	/// reports all of them in one call. Example: balls that finished with chain count 1 start a
	/// search whose removals carry 2, so each cascade step counts one higher.
	/// </summary>
	public void EraseBalls (int chainCount, bool removeByItem) {
		// Fewer than three balls can't hold a run.
		if (balls.Count < 3) {
			return;
		}

		List<Vector3> nearerNodePositions = new List<Vector3>();
		List<Ball> removedBalls = new List<Ball>();
		LinkedListNode<Ball> it = balls.First;

		Vector3 center = Vector3.zero;

		for (int i = 0; i < balls.Count; i++) {
			// Balls already marked are skipped, so a run found earlier is not counted again.
			if (it.Value.removing) {
				it = GetNextBallNode(it);
				continue;
			}

			LinkedListNode<Ball> nextBall = GetNextBallNode(it);
			LinkedListNode<Ball> nextNextBall = GetNextBallNode(nextBall);
			

			if (it.Value.id == nextBall.Value.id
				&& nextBall.Value.id == nextNextBall.Value.id)
			{
				LinkedListNode<Ball> tempBall = it;
				List<Vector3> tempPosition = new List<Vector3>();
				

				// Marks forward from the run's first ball until an id differs or an already marked
				// ball is met. Going around the list's end lets a run that spans the end be
				// marked.
				for (int j = 0; j < balls.Count; j++) {
					if (tempBall.Value.id == it.Value.id && !tempBall.Value.removing) {
						tempBall.Value.removing = true;
						tempBall.Value.removeByItem = removeByItem;
						tempBall.Value.chainCount = chainCount + 1;

						tempPosition.Add(tempBall.Value.transform.position);

						Vector3 tempPosScreen = Camera.main.WorldToScreenPoint(tempBall.Value.transform.position);

						nearerNodePositions.Add(tempPosScreen);
						removedBalls.Add(tempBall.Value);
						tempBall = GetNextBallNode(tempBall);
					}
					else {
						// The center reported is that of the last run found.
						center = CalculateCenterPosition(tempPosition.ToArray());
						tempPosition.Clear();
						break;
					}
				}

				if (tempPosition.Count > 0) {
					center = CalculateCenterPosition(tempPosition.ToArray());
					tempPosition.Clear();
				}
			}

			it = GetNextBallNode(it);
		}

		if (onRemoveDelegate != null && removedBalls.Count > 0) {
			onRemoveDelegate(removedBalls.Count, removedBalls.ToArray(), center, nearerNodePositions.ToArray(), chainCount + 1, removeByItem);
		}
	}

	/// <summary>
	/// Sets removeBlink on the balls that the ball about to be shot would clear. An item ball
	/// previews every ball with the id of the ball it would hit; a normal ball previews only when
	/// it would form three, blinking the two matching neighbors.
	/// </summary>
	public void RemoveExpect (Ball willShoot) {
		if (isAnimationPlaying || willShoot == null) {
			foreach (Ball ball in balls) {
				ball.removeBlink = false;
			}

			return;
		}

		Ball hitBall = WillHitBall(willShoot.transform.position);

		LinkedListNode<Ball> hitNode = balls.Find(hitBall);
		
		if (willShoot.isItem) {
			foreach (Ball ball in balls) {
				if (ball.id == hitBall.id) {
					ball.removeBlink = true;
				}
				else {
					ball.removeBlink = false;
				}
			}
		}
		else {
			Ball maxTempForward;
			Ball maxTempForwardMost;
			Ball maxTempBackward;
			Ball maxTempBackwardMost;

			// The sign of the hit ball's x decides which side of it the shot lands on, and so
			// which two balls count as forward and backward neighbors.
			if (hitBall.transform.position.x > 0f) {
				maxTempForward = hitNode.Value;
				maxTempForwardMost = GetNextBallNode(hitNode).Value;
				
				maxTempBackward = GetPreviousBallNode(hitNode).Value;
				maxTempBackwardMost = GetPreviousBallNode(GetPreviousBallNode(hitNode)).Value;
			}
			else {
				maxTempForward = GetNextBallNode(hitNode).Value;
				maxTempForwardMost = GetNextBallNode(GetNextBallNode(hitNode)).Value;

				maxTempBackward = hitNode.Value;
				maxTempBackwardMost = GetPreviousBallNode(hitNode).Value;
			}

			LinkedListNode<Ball> end = null;
			bool willHit = false;
			
			if (willShoot.id == maxTempBackward.id && willShoot.id == maxTempForward.id) {
				maxTempBackward.removeBlink = true;
				maxTempForward.removeBlink = true;
				end = GetNextBallNode(balls.Find(maxTempForward));
				willHit = true;
			}
			else if (willShoot.id == maxTempBackward.id && willShoot.id == maxTempBackwardMost.id) {
				maxTempBackward.removeBlink = true;
				maxTempBackwardMost.removeBlink = true;
				end = GetNextBallNode(balls.Find(maxTempBackward));
				willHit = true;
			}
			else if (willShoot.id == maxTempForward.id && willShoot.id == maxTempForwardMost.id) {
				maxTempForward.removeBlink = true;
				maxTempForwardMost.removeBlink = true;
				end = GetNextBallNode(balls.Find(maxTempForwardMost));
				willHit = true;
			}
			
			if (willHit) {
				// Starting after the blinked pair and walking count - 2 balls clears every other
				// ball's blink.
				for (int i = 0; i < balls.Count - 2; i++) {
					end.Value.removeBlink = false;
					end = GetNextBallNode(end); 
				}
			}
			else {
				foreach (Ball ball in balls) {
					ball.removeBlink = false;
				}
			}
		}
	}

	public void Burst () {
		foreach (Ball ball in balls) {
			ball.bursting = true;
		}
	}

	/// <summary>
	/// Returns the screen position of the middle of the given world positions: the middle entry for
	/// an odd count, or the average of the two middle entries for an even count. Example: with four
	/// positions, entries 1 and 2 are averaged.
	/// </summary>
	Vector3 CalculateCenterPosition (Vector3[] positions) {
		Vector3 final = Vector3.zero;

		if (positions.Length % 2 == 0) {
			int lowerMiddle = (positions.Length - 1) / 2;
			int upperMiddle = ((positions.Length - 1) / 2) + 1;

			if (positions.Length <= 2) {
				lowerMiddle = 0;
				upperMiddle = 1;
			}

			Vector3 firstPosition = positions[lowerMiddle];
			Vector3 mPosition = positions[upperMiddle];
			final = (firstPosition + mPosition) / 2f;
			final = Camera.main.WorldToScreenPoint(final);
		}
		else {
			int middle = (positions.Length - 1) / 2;
			final = positions[middle];

			final = Camera.main.WorldToScreenPoint(final);
		}

		return final;
	}

	public void SetGhost (int id) {
		// Material names come from Constants.ballMaterials indexed by id, and the ghost is tinted
		// white at ghostAlpha.
		Material ghostMaterial = (Material) Resources.Load(Constants.ballMaterials[id]);
        ghostBall.Init(id, ghostMaterial);
		Color clr = Color.white;
		clr.a = Constants.ghostAlpha;
		ghostBall.color = clr;
	}

	/// <summary>
	/// Radius of a circle whose circumference is the sum of squared ball sizes, e.g. four balls of
	/// size 1 give 4 / (2 * pi), about 0.64.
	/// </summary>
	public float CalculateRadius () {
		float circumference = CalculateCircumference();

		return circumference / Mathf.PI / 2f;
	}

	float CalculateCircumference () {
		float circumference = 0f;
		
		foreach (Ball ball in balls) {
			circumference += Mathf.Pow(ball.size, 2f);
		}
		
		return circumference;
	}

	bool IsGrowing () {
		foreach (Ball ball in balls) {
			if (ball.growing) {
				return true;
			}
		}

		return false;
	}

	public void OnHit (Ball ball) {
		if (onHitDelegate != null) {
			onHitDelegate(ball);
		}
	}
}
