/*
 * Generic parameterless delegate yielding a T when invoked; it caches nothing itself.
 */
using System;

namespace Telsatix.GameLibrary
{
	public delegate T Lazy<T>();
}
