/*
 * Spawns food when the current game state reports that everything was removed from the circle. Six
 * foods start at the circle centre and each moves to a random point inside a randomly picked child
 * box collider. Subscription happens in Awake only if the app's current state is an AppStateGame
 * at that moment. OnDestroy unsubscribes from whichever game state is current then.
 */
using UnityEngine;
using System;
using Telsatix.GameLibrary;

public class FoodSpawner : MonoBehaviour
{
	[SerializeField]
	private Camera spawnLocationCamera;
	/// <summary>
	/// Enum names are cached once; GenerateRandomFoodType parses a randomly picked name back into
	/// the enum.
	/// </summary>
	private string[] foodTypes = Enum.GetNames(typeof(Food.Type));
	private BoxCollider[] foodSpawnAreas;

	private const int removeAllFoodCount = 6;
	private const string foodPath = "Circle3Match/Food";

	private Food.Type GenerateRandomFoodType()
	{
		// The integer Random.Range excludes its maximum, so the index runs from 0 to Length - 1.
		return (Food.Type)Enum.Parse(typeof(Food.Type), foodTypes[UnityEngine.Random.Range(0, foodTypes.Length)]);
	}

	private AppStateGame GameState
	{
		get { return App.State.CurrentState as AppStateGame; }
	}

	private void Awake()
	{
		var gameState = this.GameState;
		if (gameState != null)
		{
			gameState.RemovedAllFromCircle += HandleGameStateRemovedAllFromCircle;
		}
		// Includes any BoxCollider on this object itself; at least one must exist before the
		// handler runs, since it indexes this array.
		foodSpawnAreas = GetComponentsInChildren<BoxCollider>();
	}

	private void OnDestroy()
	{
		var gameState = this.GameState;
		if (gameState != null)
		{
			gameState.RemovedAllFromCircle -= HandleGameStateRemovedAllFromCircle;
		}
	}

	private void HandleGameStateRemovedAllFromCircle(object sender, RemovedAllFromCircleEventArgs e)
	{
		if (sender != this.GameState)
		{
			// This event was from some other game, not us.
			return;
		}
		
		Vector3 circleCenterPixels = Circle.CircleCenterInScreenSpace;
		// A single start point shared by all six foods, converted from the circle centre's screen
		// coordinates.
		Vector3 startPointWorld = spawnLocationCamera.ScreenToWorldPoint(circleCenterPixels);

		for (int i = 0; i < removeAllFoodCount; i++)
		{
			// Yes, we can have repeats and it's fine
			var foodSpawnArea = foodSpawnAreas[UnityEngine.Random.Range(0, foodSpawnAreas.Length)];
			Vector3 endPointWorld = RandomPointWithinCollider.RandomPointWithin(foodSpawnArea);
			GenerateRandomFood(startPointWorld, endPointWorld);
		}
	}

	private void GenerateRandomFood(Vector3 startPositionWorld, Vector3 endPositionWorld)
	{
		var food = UnityUtility.InstantiateAsset<Food>(foodPath, false);
		food.Init(GenerateRandomFoodType(), startPositionWorld, endPositionWorld);
	}
}
