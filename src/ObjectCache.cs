/*
 * Keeps a fixed-size stack of prefab instances so objects are reused instead of instantiated each
 * time. InstantiateCache fills the stack in a coroutine that yields a frame whenever _cacheTimeout
 * real seconds pass, then calls onFinish. GetObject pops the top entry and ReturnObject pushes one
 * back, both moving stackPosition, which is -1 when the stack is empty. An object pushed onto a
 * full stack is destroyed. prefab and a _cacheSize of at least 1 must be set before the first
 * fill.
 */
using UnityEngine;
using System.Collections;

public class ObjectCache : MonoBehaviour {

	[SerializeField]	private GameObject prefab			= null;

	/// <summary>
	/// Allocated once, at _cacheSize, on the first fill or push; changing _cacheSize later does not
	/// resize it.
	/// </summary>
	private GameObject[] objectCache;

	/// <summary>
	/// total cache size - must be at least 1
	/// </summary>
	[SerializeField]	private int _cacheSize 				= 128;
	
	/// <summary>
	/// how many to instantiate per step when cache is empty (doesnt affect initial instantiation) - minimum = 1
	/// </summary>
	[SerializeField]	private int _cacheTopupAmount 		= 10;
	
	/// <summary>
	/// timeout per _cacheTopupAmount
	/// </summary>
	[SerializeField]	private float _cacheTimeout			= 0.01f;

	[SerializeField]	private bool disableCachedObjects	= true;

	/// <summary>
	/// store cached objects as child of this component's gameobject, or detach
	/// </summary>
	[SerializeField]	private bool storeInOwnTransform	= true;
	
	/// <summary>
	/// controls the read and write in the cache array and is very important!
	/// </summary>
	private int stackPosition = -1; // top of cache stack is reduced sent down and increased when object is returned

	/// <summary>
	/// fills the whole cache without a completion notifier.
	/// </summary>
	public void InstantiateCache(){
		InstantiateCache(delegate{});
	}

	/// <summary>
	/// fills the whole cache and calls onFinish when done.
	/// </summary>
	public void InstantiateCache(System.Action onFinish){
		InstantiateCache(_cacheSize, onFinish);
	}
	
	public void InstantiateCache(int amount, System.Action onFinish){
		// Unity runs the coroutine right away up to its first yield, so a fill that fits in one
		// time slice is complete when this returns.
		StartCoroutine(CR_InstantiateCache(amount, onFinish));
	}

	/// <summary>
	/// instantiates a cache in a timeout manner to keep the framerate stable. functional coroutine - the caller waits until the functional result was reached.
	/// </summary>
	private IEnumerator CR_InstantiateCache(int amount, System.Action onFinish){

		// safety check so the author knows what's wrong when he misses a call.
		if(_cacheSize < 1){
			throw new System.Exception("InstantiateCache called for cache-size == 0!");
		}
		if(prefab == null){
			throw new System.Exception("InstantiateCache called without setting a prefab!");
		}
		if(objectCache == null){
			objectCache = new GameObject[_cacheSize];
		}
		// t marks the start of the current time slice, and realtimeSinceStartup is unaffected by
		// timeScale.
		float t = Time.realtimeSinceStartup; var count = 0; // keeper to create cache at stable framerate.
		for(int i = 0; i < amount; i++){
			// instantiate a new GameObject, if it was not yet pushed, destroy its instantiation because the cache is full.
			GameObject go = (GameObject)Instantiate(prefab);
			// A failed push means the stack is full, so asking for more objects than there are
			// free slots fills only up to capacity.
			if(!PushObject(go)){
				Destroy(go);
				break;
			}
			// increment a instantiation counter that we can manually see the flow without digging into the inspector.
			count++;
			// give the time back to Unity if desired _cacheTimeout is reached
			if(Time.realtimeSinceStartup >= t + _cacheTimeout){
				yield return null; // wait a frame
				t = Time.realtimeSinceStartup;
				count = 0;
			}
		}
		onFinish();
		yield break;
	}

	/// <summary>
	/// Returns a new or pre-generated GameObject (-reference) that was instantiated from a previous call of InstantiateCache
	/// </summary>
	public GameObject GetObject(){
		// check for an error that may happen when the user omits instantiating of a cache.
		if(objectCache == null || objectCache.Length == 0 || stackPosition == -1){
			// Each loop pass pushes an object before it checks the time, so the synchronous start
			// of the coroutine puts at least one object on the stack before the read below.
			InstantiateCache(_cacheTopupAmount, delegate{});
		}
		GameObject go = objectCache[stackPosition];
		// Clearing the slot keeps every entry above stackPosition null, and FreeMemory relies on
		// that to find the end.
		objectCache[stackPosition] = null;
		// dont yield-wait here. coroutine was set with the a special timeout that will free Unity's time sooner or later.
		// enable
		if(disableCachedObjects){
			go.SetActive(true);
		}
		stackPosition--;
		return go;
	}
	
	/// <summary>
	/// stores an object back in the existing cache, if it is full, the object is destroyed. 
	/// note: will cause a null-exception error when stack-size was set to cache-size 0, caller has do manually set the stack to size and use a manual expansion method.
	/// </summary>
	public void ReturnObject(GameObject obj){
		if(prefab == null){
			throw new System.Exception("[ObjectCache:ReturnObject] No prefab set!");
		}
		// A push onto a full stack destroys obj instead of storing it.
		PushObject(obj);
	}
	
	/// <summary>
	/// helper method for pushing new objects on the cache (should not be called by hand)
	/// </summary>
	private bool PushObject(GameObject obj){
		if(objectCache == null){
			// A zero-amount fill only allocates the array and runs to its end at once, so
			// objectCache exists for the check below.
			InstantiateCache(0, delegate{});
		}
		// stack position changes when limits are reached
		if(stackPosition + 1 == objectCache.Length){
			// cache is full, destroy this object.
			Destroy(obj);
			// Reached when stackPosition + 1 equals the length: with size 128, index 127 holds the
			// last object, and the next push ends here.
			return false;
		}
		// make invisible and parent to this
		if(disableCachedObjects){
			obj.SetActive(false);
		}
		if(storeInOwnTransform){
			obj.transform.parent = transform;
		}
		// increment stacklevel at first, since it was set to -1 before.
		stackPosition++;
		// The index is raised before the write, so the empty value -1 becomes 0 for the first
		// object.
		objectCache[stackPosition] = obj;
		return true;
	}
	
	/// <summary>
	/// Frees up some memory that was taken by the cache
	/// </summary>
	public void FreeMemory(){
		if(objectCache == null){
			return;
		}
		// Stored objects sit contiguously from index 0, so the first null marks the end of the
		// run.
		for(int i = 0; i < objectCache.Length; i++){
			// objectCache[i] was set to null when it was counted off the stackPosition manually via Return-/GetObject.
			if(objectCache[i] == null){break;}
			Destroy(objectCache[i]);
			objectCache[i] = null;
		}
		stackPosition = -1;
	}
}
