/*
 * Data-free argument types for the MacarouAppear and MacarouDisappeared events.
 */
using UnityEngine;
using System;

public class MacarouAppearEventArgs : EventArgs
{
	public MacarouAppearEventArgs()
	{
	}
}

public class MacarouDisappearedEventArgs : EventArgs
{
	public MacarouDisappearedEventArgs()
	{
	}
}
