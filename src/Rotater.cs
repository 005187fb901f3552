/*
 * Spins its object every frame by rotateEuler degrees per second about its local axes.
 */
using UnityEngine;

public class Rotater : MonoBehaviour {
	
	[SerializeField]
	Vector3 rotateEuler;
	
	void Update () {
		var eulerAngles = rotateEuler * Time.deltaTime;
		transform.localRotation = transform.localRotation * Quaternion.Euler(eulerAngles);
	}
}
