/*
 * Carries one spawn batch to FallingObjectsAppeared subscribers; the sequence reference is stored
 * exactly as passed.
 */
using System;
using System.Collections.Generic;

public class FallingObjectsAppearedEventArgs : EventArgs
{
	public readonly IEnumerable<FallingObject> FallingObjects;
	
	public FallingObjectsAppearedEventArgs(IEnumerable<FallingObject> fallingObjects)
	{
		FallingObjects = fallingObjects;
	}
}
