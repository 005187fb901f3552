/*
 * Resolves a type name by searching every loaded assembly, and caches the result by name.
 */
namespace Telsatix.GameLibrary
{
	using System;
	using System.Collections.Generic;

	public static class TypeHelper
	{
		private static Dictionary<string, Type> cache = new Dictionary<string, Type>();

		public static Type GetType(string typeName)
		{
			Type type = null;
			if (cache.TryGetValue(typeName, out type))
			{
				return type;
			}
			
			type = GetTypeImpl(typeName);
			// A null result is cached as well, so a name that was not found is never searched
			// again.
			cache[typeName] = type;
			return type;
		}

		public static Type GetTypeImpl(string typeName)
		{
			var asms = AppDomain.CurrentDomain.GetAssemblies();
			foreach (var asm in asms)
			{
				// The first assembly listed that has the type wins.
				var type = asm.GetType(typeName);
				if (type != null)
				{
					return type;
				}
			}
			return null;
		}
	}
}
