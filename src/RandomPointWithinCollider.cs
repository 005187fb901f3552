/*
 * Picks a uniformly random point inside a box collider's scaled extents around its center, then
 * rotates and offsets it by the collider's transform.
 */
using UnityEngine;

public static class  RandomPointWithinCollider {

	public static Vector3 RandomPointWithin(this BoxCollider col) {

		var scale = col.transform.lossyScale;
		// Size (2,4,2) at unit scale gives x and z in [-1,1] and y in [-2,2].
		var halfSize = col.size / 2;
		var scaledHalfSize = Vector3.Scale(halfSize, scale);

		var x = Random.Range(-scaledHalfSize.x,scaledHalfSize.x);
		var y = Random.Range(-scaledHalfSize.y,scaledHalfSize.y);
		var z = Random.Range(-scaledHalfSize.z,scaledHalfSize.z);

		var randPos = new Vector3(x, y, z) + Vector3.Scale(col.center, scale);

		var colliderRotation = col.transform.rotation;
		var rot = colliderRotation * randPos;
		
		
		var center = col.transform.position;
		return rot + center;

	}
	
}
