/*
 * A food item that glides from a start point to an end point once initialized. Its texture is
 * chosen in Start from a type-to-name table, and the graphic is scaled to the texture's pixel
 * size. BeginSuckIn pulls it toward a target while shrinking it to zero, then destroys the game
 * object when the animation finishes. Init must run before Start for the texture to match;
 * otherwise Start uses the enum default, DonutPink.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using Telsatix.GameLibrary;

[RequireComponent(typeof(AnimateTransform))]
public class Food : MonoBehaviour
{
	public enum Type
	{
		DonutPink,
		DonutBrown,
		CakeSlice
	}

	private static readonly Dictionary<Type, string> foodTextureNames = new Dictionary<Type, string> {
		{ Type.CakeSlice, "foods_a" },
		{ Type.DonutBrown, "foods_b" },
		{ Type.DonutPink, "foods_c" }
	};

	private const string foodTextureBasePath = "Circle3Match/Food/";

	[SerializeField]
	private Renderer graphicRenderer;

	private AnimateTransform transformAnimation;
	/// <summary>
	/// Fetched on first use and cached; RequireComponent guarantees the component exists on this
	/// object.
	/// </summary>
	private AnimateTransform TransformAnimation
	{
		get
		{
			if (transformAnimation == null)
			{
				transformAnimation = GetComponent<AnimateTransform>();
			}
			return transformAnimation;
		}
	}

	private Food.Type foodType;
	private Vector3 endPositionWorld;
	private bool suckInRequested;

	public void Init(Food.Type foodType, Vector3 startPositionWorld, Vector3 endPositionWorld)
	{
		this.foodType = foodType;
		transform.position = startPositionWorld;
		// Passes 0 as the time argument, whereas BeginSuckIn passes a random value from the
		// timeBeforeSuckInAnim range.
		TransformAnimation.BeginMove(endPositionWorld, 0, (f) => Constants.movementDivisor);
	}

	private void Start()
	{
		AssignTexture(foodType);
	}

	public void BeginSuckIn(Vector3 targetLocationWorld)
	{
		if (suckInRequested)
		{
			// Only allow suck-in to be called once
			return;
		}
		suckInRequested = true;
		float time = UnityEngine.Random.Range(Constants.timeBeforeSuckInAnimMin, Constants.timeBeforeSuckInAnimMax);
		TransformAnimation.BeginMove(targetLocationWorld, time, (f) => Constants.beingSuckedInDivisor);
		// The size lambda returns 1 once f / 250 exceeds 1 and the divisor constant otherwise. For
		// example, f = 300 gives 1.2, so 1 is returned; f = 100 gives 0.4, so
		// beingSuckedInSizeDivisor is returned.
		TransformAnimation.BeginResize(Vector3.zero, time, (f) => f / 250f > 1 ? 1f : Constants.beingSuckedInSizeDivisor);
		// Because of the guard above, this destroy handler is attached at most once per food.
		TransformAnimation.FinishedAnimation += (sender, e) => UnityUtility.DestroyGameObject(this);
	}

	private void AssignTexture(Type foodType)
	{
		// Accessing renderer.material gives this renderer its own material instance, so the
		// texture change does not touch other foods. The sharedMaterial read in
		// ResizeAndRecenterGraphic then sees this instance.
		graphicRenderer.material.mainTexture = GetTextureFromFoodType(foodType);
		ResizeAndRecenterGraphic();
	}

	private void ResizeAndRecenterGraphic()
	{
		Texture graphicTexture = graphicRenderer.sharedMaterial.mainTexture;
		int height = graphicTexture.height;
		int width = graphicTexture.width;
		// The scale equals the texture's pixel size and the offset is minus half of it. For
		// example, a 128x64 texture gives scale (128, 64, 1) and local position (-64, -32, 0).
		graphicRenderer.transform.localScale = new Vector3(width, height, 1);
		graphicRenderer.transform.localPosition = new Vector3(-(width / 2f), -(height / 2f), 0f);
	}

	private Texture2D GetTextureFromFoodType(Type foodType)
	{
		string foodTextureName;
		if (foodTextureNames.TryGetValue(foodType, out foodTextureName))
		{
			// Builds paths such as "Circle3Match/Food/foods_a".
			return UnityUtility.LoadAsset<Texture2D>(Path.Combine(foodTextureBasePath, foodTextureName), true);
		}
		else
		{
			// This is reached only for a Type value missing from foodTextureNames.
			throw new System.ArgumentException("Argument foodType's value does not have an associated Texture name");
		}
	}
}
