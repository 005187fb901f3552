/*
 * Provides three singleton patterns: Singleton<T> builds a plain object on first access,
 * SingletonBehaviour<T> forwards to SharedMonoBehaviour<T>.Create, and SingletonBehaviours keeps a
 * weak reference per type, searching the scene hierarchy before it creates a GameObject.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Telsatix.GameLibrary
{
	// MonoBehavior 以外で使用するときは
	// class hoge : MonoBehavior はできないので
	// public class Hoge : Singleton<Hoge>
	// とすると、このクラスが Hoge を生成する
	public class Singleton<T> where T:new()
	{
		private static T _sharedInstance;
		public static T sharedInstance
		{
			get
			{
				// The object is created lazily on the first read, and later reads return the same
				// object.
				if (_sharedInstance == null)
				{
					_sharedInstance = Activator.CreateInstance<T>();
				}
				return _sharedInstance;
			}
		}
	}

}

// MonoBehavior で使用するときは manager 自体に
// 自分を保持させるようにすることで UnityEngine 自体に破棄させる
//
// public class hoge : SingletonBehavior<hoge>

public class SingletonBehaviour<T> : MonoBehaviour where T:MonoBehaviour
{
	public static T sharedInstance {
		get {
			// This never searches the scene, and it shares its cache with SharedMonoBehaviour<T>,
			// so both return the same component.
			return Telsatix.GameLibrary.SharedMonoBehaviour<T>.Create(() => "[Singleton] " + typeof(T));
		}
	}
}

// Sigleton なストアを作る
public static class SingletonBehaviours
{
	static Dictionary<Type, System.WeakReference> referenceDictionary;

	static SingletonBehaviours()
	{
		referenceDictionary = new Dictionary<Type, WeakReference>();
	}

	public static T GetSharedInstance<T>() where T : MonoBehaviour, ISingletonBehaviour
	{
		WeakReference entry;
		if (referenceDictionary.TryGetValue(typeof(T), out entry))
		{
			// When the held target has been collected or destroyed, a fresh search or creation is done.
			if ((entry.Target as UnityEngine.Object) == null)
			{
				entry = new WeakReference(FindOrCreateObject<T>());
				referenceDictionary[typeof(T)] = entry;
			}
		}
		else
		{
			entry = new WeakReference(FindOrCreateObject<T>());
			referenceDictionary.Add(typeof(T), entry);
		}
		return (T)entry.Target;
	}

	private static T FindOrCreateObject<T>() where T : MonoBehaviour, ISingletonBehaviour
	{
		T obj = null;
		var roots = FindActiveRootTransforms();
		// The loop does not stop at a match, so the match from the last root that has one is kept;
		// inactive children are searched too.
		foreach (var root in roots)
		{
			var instances = root.GetComponentsInChildren<T>(true);
			if (0 < instances.Length)
			{
				obj = instances[0];
			}
		}
		
		if (obj != null)
		{
			return obj;
		}

		// When nothing is found, the component is added through the GameObject constructor.
		var go = new GameObject("[Singleton] " + typeof (T).Name, new[]{ typeof (T) });
		return go.GetComponent (typeof (T)) as T;
	}

	private static IEnumerable<Transform> FindActiveRootTransforms()
	{
		// Yields, lazily, only the parentless transforms among the active ones Unity lists.
		var activeTransforms = UnityEngine.Object.FindSceneObjectsOfType(typeof(Transform)) as Transform[];
		foreach (var activeTransform in activeTransforms)
		{
			if (activeTransform.parent == null)
			{
				yield return activeTransform;
			}
		}
	}
}
