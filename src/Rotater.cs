using UnityEngine;

public class Rotater : MonoBehaviour {
	
	[SerializeField]
	Vector3 rotateEuler;
	
	void Update () {
		var eulerAngles = transform.localRotation.eulerAngles + rotateEuler * Time.deltaTime;
		transform.localRotation = Quaternion.Euler(eulerAngles);
	}
}
