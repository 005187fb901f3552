/*
 * Holds two public, mutable static int tables of game settings.
 */
using UnityEngine;

public static class GameParams
{
	public static int[] circleBallTypes = { 2, 3, 4, 5 };

	public static int[] circleSizes = { 20, 23, 26 };
}
