/*
 * Keeps handlers in a list without keeping their subscribers alive; Invoke calls them by
 * reflection and drops entries whose subscriber was collected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Telsatix.GameLibrary
{
	class EntryBase
	{
		public WeakReference subscriber;
		public MethodInfo method;
		public WeakReference target;

		public override bool Equals(object other)
		{
			var entry = other as EntryBase;
			if (entry == null)
			{
				return false;
			}
			// Equality ignores the subscriber and needs both targets alive, but for a static
			// method, whose target is null.
			return method == entry.method &&
				(method.IsStatic || target.IsAlive && entry.target.IsAlive) &&
				target.Target == entry.target.Target;
		}

		public override int GetHashCode()
		{
			// Hashes only the method, which matches the Equals rule.
			return method.GetHashCode();
		}
	}

	/// <summary>
	/// weak な参照を持ったアクションリストです
	/// </summary>
	public class WeakAction<T>
	{
		class Entry : EntryBase
		{
			object actionHolder;

			public Entry(object subscriber, Action<T> action)
			{
				// A compiler-generated target holds a lambda's captured variables; keeping the
				// delegate strongly stops it from being collected while the entry exists.
				bool keepAlive = action.Target != null && action.Target.GetType().GetCustomAttributes(typeof(CompilerGeneratedAttribute), false).Count() > 0;

				this.subscriber = new WeakReference(subscriber);
				this.method = action.Method;
				this.target = new WeakReference(action.Target);

				if (keepAlive) {
					actionHolder = action;
				}
			}
		}

		List<EntryBase> entries = new List<EntryBase>();

		public void Add(object subscriber, Action<T> action)
		{
			entries.Add(new Entry(subscriber, action));
		}

		public bool Remove(object subscriber, Action<T> action)
		{
			return entries.Remove(new Entry(subscriber, action));
		}

		public void Invoke(T param)
		{
			var parameters = new object[] { param };
			var removeList = new List<EntryBase>();

			// Iterates over a copy, so handlers may add or remove entries during Invoke.
			var tempEntries = new List<EntryBase>(this.entries);
			foreach (Entry wrap in tempEntries)
			{
				if (wrap.subscriber.IsAlive)
				{
					// Liveness is judged by the subscriber, not by the target.
					wrap.method.Invoke(wrap.target.Target, parameters);
				}
				else
				{
					removeList.Add(wrap);
				}
			}	

			foreach (Entry wrap in removeList)
			{	
				entries.Remove(wrap);
			}
		}
	}
}
