/*
 * Marker attribute with no data, allowed only on methods.
 */
using System;

namespace Telsatix.GameLibrary
{
	[AttributeUsage(AttributeTargets.Method)]

	public class UnitTestAttribute : Attribute
	{
	    public UnitTestAttribute() {
	    }
	}
}
