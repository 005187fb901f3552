/*
 * A character that checks for food every five seconds and sucks it in. When it is not already
 * eating, it finds every object tagged "Food", plays suck, then chew, then a random idle, and
 * sends each food toward its throat point. Idle clears the eating flag, so a new meal can only
 * start after the chew ends. The animation centre and host transform are static, so all instances
 * share them.
 */
using UnityEngine;
using System;
using System.Collections;

public class Macarou : SpriteStudioCharacterBase
{
	private const float timeBetweenFoodChecks = 5f;

	[SerializeField]
	private SsSprite suckPrefab;
	[SerializeField]
	private SsSprite chewPrefab;
	[SerializeField]
	private SsSprite[] idlePrefabs;

	private bool eating = false;

	private static bool animationCenterPointSet = false;

	private static Vector3 animationCenterPoint;
	private static Vector3 AnimationCenterPoint
	{
		get
		{
			if (animationCenterPointSet)
			{
				return animationCenterPoint;
			}
			Camera overlayCamera = GameObject.FindGameObjectWithTag("OverlayCamera").camera;
			Vector3 circleScreenCenter = Circle.CircleCenterInScreenSpace;
			Vector3 circleCenterPixels = overlayCamera.ScreenToWorldPoint(circleScreenCenter);
			// Places the centre 60 world units below the circle's centre. The result is cached in
			// a static field and never recalculated.
			animationCenterPoint = circleCenterPixels + new Vector3(0f, -60f, 0f);
			animationCenterPointSet = true;
			return animationCenterPoint;
		}
	}

	private static Transform macarouHostTransform;

	private static Vector3 throatCenterOffset = new Vector3(0, 170, 0);
	public static Vector3 ThroatCenterPointWorld
	{
		get
		{
			// Adds (0, 170, 0) scaled by the host's lossy scale; for example, lossyScale (0.5,
			// 0.5, 1) adds 85 in y. Awake must have set macarouHostTransform first.
			return AnimationCenterPoint + Vector3.Scale(throatCenterOffset, macarouHostTransform.lossyScale);
		}
	}

	private void Awake()
	{
		macarouHostTransform = transform;
	}

	private void Start()
	{
		Idle();
		StartCoroutine(_ScanForFood());
	}

	private IEnumerator _ScanForFood()
	{
		while (true)
		{
			yield return new WaitForSeconds(timeBetweenFoodChecks);
			if (eating)
			{
				// While eating, it waits one extra frame before looping back to the next
				// five-second wait.
				yield return null;
				continue;
			}
			Food[] foodItems = GetAllFoodInScene();
			if (foodItems.Length > 0)
			{
				SuckIn();
				eating = true;
				foreach (var foodItem in foodItems)
				{
					foodItem.BeginSuckIn(ThroatCenterPointWorld);
				}
			}
		}
	}

	private void SuckIn() {
		PlayAnim(suckPrefab, suckSprite =>
		         PlayAnim(chewPrefab, chewSprite => Idle()));
	}

	public void Idle() {
		eating = false;
		// The integer Random.Range excludes its maximum, so any idle prefab can be chosen; the
		// array must not be empty.
		var idleType = idlePrefabs[UnityEngine.Random.Range(0, idlePrefabs.Length)];
		PlayAnimLoop(idleType);
	}

	private Food[] GetAllFoodInScene()
	{
		var foodItems = GameObject.FindGameObjectsWithTag("Food");
		return Array.ConvertAll(foodItems, go => go.GetComponent<Food>());
	}

	protected override void RepositionCurrentSprite(SsSprite currentSprite) {
		// Offsets the sprite 10 units in z from the shared centre point.
		currentSprite.transform.position = AnimationCenterPoint + new Vector3(0f, 0f, 10f);
	}
}
