/*
 * Keeps one shared component per T in a static field, filled by whichever call succeeds first:
 * Find adopts an object already in the scene, Create builds a new GameObject, and
 * InstantiateFromAsset clones an asset.
 */
using System;
using UnityEngine;

namespace Telsatix.GameLibrary
{
	/// <summary>
	/// MonoBehaviour が1つの GameObject に所属することを想定してるため
	/// Lazy を使わなくても大丈夫
	/// </summary>
	public static class SharedMonoBehaviour<T> where T : MonoBehaviour
	{
		/// <summary>
		/// Unity's overloaded null test treats a destroyed instance as missing, so the next call
		/// replaces it.
		/// </summary>
		private static T _sharedInstance;

		public static T Find()
		{
			if (_sharedInstance != null)
			{
				return _sharedInstance;
			}

			// When several exist, only the first result is kept; if there are none, Find logs an
			// error and returns null without caching anything.
			var objects = UnityEngine.Object.FindObjectsOfType(typeof(T));
			if (0 < objects.Length)
			{
				_sharedInstance = (T) objects[0];
				return _sharedInstance;
			}
			
			Debug.LogError(string.Format("Object of `{0}' not found.", typeof(T)));
			return null;
		}

		public static T Create()
		{
			return Create(new Lazy<string>(GetObjectName));
		}

		public static T Create(Lazy<string> name)
		{
			if (_sharedInstance != null)
			{
				return _sharedInstance;
			}

			// The name delegate runs only here, and never when an instance already exists.
			var go = new GameObject(name());
			_sharedInstance = go.AddComponent<T>();
			return _sharedInstance;
		}

		public static T InstantiateFromAsset(string assetPath)
		{
			Contract.AssertArgumentNotNull(assetPath, "assetPath");

			if (_sharedInstance != null)
			{
				return _sharedInstance;
			}

			// With enforceExists set to true, a missing asset throws instead of yielding null.
			_sharedInstance = UnityUtility.InstantiateAsset<T>(assetPath, true);
			_sharedInstance.name = GetObjectName();
			return _sharedInstance;
		}

		public static T InstantiateFromAsset(Lazy<string> assetPath)
		{
			Contract.AssertArgumentNotNull(assetPath, "assetPath");

			if (_sharedInstance != null)
			{
				return _sharedInstance;
			}

			_sharedInstance = UnityUtility.InstantiateAsset<T>(assetPath(), true);
			_sharedInstance.name = GetObjectName();
			return _sharedInstance;
		}
		
		private static string GetObjectName()
		{
			return string.Format("{0} (Shared)", typeof(T));
		}
	}
}
