/*
 * Static helpers over Unity objects: lookup of components by interface, asset loading and cloning,
 * reparenting with optional handling of local transform values, hierarchy search, and delayed
 * callbacks run as coroutines on a host component.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Telsatix.GameLibrary
{
	public static class UnityUtility
	{
	    public static T GetInterface<T>(GameObject go) where T : class
	    {
			Contract.AssertArgumentNotNull(go, "go");
			// GetComponent with an interface type returns the first component that implements it,
			// or null.
			return go.GetComponent(typeof(T)) as T;
	    }
		
		public static T FindInterface<T>(GameObject go) where T : class
		{
			Contract.AssertArgumentNotNull(go, "go");
			// Scans every component and returns the first one that is T.
			return Array.Find(go.GetComponents<Component>(), component => component is T) as T;
		}

		public static T Instantiate<T>(T obj) where T : UnityEngine.Object
		{
			Contract.AssertArgumentNotNull(obj, "obj");
			return UnityEngine.Object.Instantiate(obj) as T;
		}
		
		public static T FindObjectOfType<T>() where T : UnityEngine.Object
		{
			return UnityEngine.Object.FindObjectOfType(typeof(T)) as T;
		}
		
		public static void DestroyGameObject(GameObject go)
		{
			// Unity destroys the object at the end of the current frame, not immediately.
			UnityEngine.Object.Destroy(go);
		}
		
		public static void DestroyGameObject(Component component)
		{
			if (component == null)
			{
				return;
			}
			DestroyGameObject(component.gameObject);
		}
		
		public static T LoadAsset<T>(string assetPath, bool enforceExists = false) where T : UnityEngine.Object
		{
			Contract.AssertArgumentNotNull(assetPath, "assetPath");
			
			var asset = Resources.Load(assetPath, typeof(T)) as T;
			// Without enforceExists, a missing asset is returned as null.
			if (enforceExists && asset == null)
			{
				throw new InvalidOperationException(string.Format("Asset not found at `{0}'.", assetPath));
			}
			
			return asset;
		}
		
		public static T InstantiateAsset<T>(string assetPath, bool enforceExists = false) where T : UnityEngine.Object
		{
			Contract.AssertArgumentNotNull(assetPath, "assetPath");

			var asset = LoadAsset<T>(assetPath, enforceExists);
			// This branch is reached only when enforceExists is false.
			if (asset == null)
			{
				return null;
			}
			return Instantiate(asset);
		}

		public static void AttachChild(this Transform transform, Transform child, AttachChildOptions options)
		{
			Contract.AssertArgumentNotNull(transform, "transform");
			Contract.AssertArgumentNotNull(child, "child");
			
			// Keep flags capture the values before reparenting, because setting parent preserves
			// world position and so rewrites the local values. Example: a child at world (1,0,0)
			// moved under a parent at (5,0,0) gets localPosition (-4,0,0); with KeepLocalPosition
			// it stays (1,0,0) and moves to world (6,0,0).
			Vector3? localPosition = null;
			Quaternion? localRotation = null;
			Vector3? localScale = null;

			if ((options & AttachChildOptions.KeepLocalPosition) != 0) {
				localPosition = child.localPosition;
			}
			if ((options & AttachChildOptions.KeepLocalRotation) != 0) {
				localRotation = child.localRotation;
			}
			if ((options & AttachChildOptions.KeepLocalScale) != 0) {
				localScale = child.localScale;
			}

			child.parent = transform;

			if (localPosition != null) {
				child.localPosition = localPosition.Value;
			}
			if (localRotation != null) {
				child.localRotation = localRotation.Value;
			}
			if (localScale != null) {
				child.localScale = localScale.Value;
			}
			// Reset flags are applied after the kept values, so Reset wins when both are set.
			if ((options & AttachChildOptions.ResetLocalPosition) != 0) {
				child.localPosition = Vector3.zero;
			}
			if ((options & AttachChildOptions.ResetLocalRotation) != 0) {
				child.localRotation = Quaternion.identity;		
			}
			if ((options & AttachChildOptions.ResetLocalScale) != 0) {
				child.localScale = Vector3.one;
			}		
		}
		
		public static void AttachChild(this Transform transform, Transform child)
		{
			AttachChild(transform, child, AttachChildOptions.None);
		}

		/// <summary>
		/// Searches depth-first in pre-order, including obj itself, and returns the first match by
		/// name or null.
		/// </summary>
		public static GameObject GameObjectFind(GameObject obj, string name) {
			if (obj.name == name) {
				return obj;
			}
			foreach(Transform t in obj.transform) {
				GameObject o = GameObjectFind(t.gameObject, name);
				if (o != null) {
					return o;
				}
			}
			return null;
		}
		
		
		/// <summary>
		/// Yields all descendants depth-first in pre-order, excluding t itself.
		/// </summary>
		public static IEnumerable<Transform> GetChildren( this Transform t ) {
			foreach(Transform child in t) {
				yield return child;
				foreach(Transform grandchild in GetChildren( child )) {
					yield return grandchild;
				}
			}
		
		}
		
		public static void WaitTimer(MonoBehaviour host, float time, Action callback) {
			// The coroutine stops if host is destroyed or deactivated, and the callback then never
			// runs; WaitForSeconds follows Time.timeScale.
			host.StartCoroutine(_WaitTimer(time, callback));
		}
		
		static System.Collections.IEnumerator _WaitTimer(float time, Action callback) {
			yield return new WaitForSeconds(time);
			callback();
		}
		
		public static void WaitFrames(MonoBehaviour host, int frames, Action callback) {
			host.StartCoroutine(_WaitFrames(frames, callback));
		}
		
		static System.Collections.IEnumerator _WaitFrames(int frames, Action callback) {
			// With frames zero or less, the callback runs at once, before WaitFrames returns,
			// because StartCoroutine runs the iterator up to its first yield.
			for (int i = 0; i < frames; i++) {
				yield return null;
			}
			callback();
		}
	}
}
