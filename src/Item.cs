/*
 * Defines the item kinds and loads textures for two of them from Resources; every other kind gets
 * null.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Item {
	public enum Type {
		RemoveAllOfColor,
		Bomb,
		IncreaseTime,
		IncreaseScore,
		WildBall
	}

	private const string eraseNextIdTexturePath = "Circle3Match/EraseNextId";
	private const string eraseNearBallsTexturePath = "Circle3Match/EraseNearBalls";

	public static Texture2D GetTexture(Type itemType)
	{
		switch(itemType)
		{
		case Type.RemoveAllOfColor:
			// Resources.Load returns null when no asset exists at the path, and the cast then also
			// yields null.
			return (Texture2D)Resources.Load(eraseNextIdTexturePath);
		case Type.Bomb:
			return (Texture2D)Resources.Load(eraseNearBallsTexturePath);
		default:
			return null;
		}
	}

	public static int MoneyCostOfItems(List<Type> items)
	{
		Debug.LogWarning("Calculation of bonus item cost is unimplemented!");
		return 0;
	}
}
