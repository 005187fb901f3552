/*
 * Keeps two eye objects on the positions of the sprite parts named shirome and shirome_1, finding
 * the parts' indices once in Start and copying their positions every frame.
 */
using UnityEngine;

public class EyeBall : MonoBehaviour {

	[SerializeField]
	SsSprite macarouSprite;

	const string leftEyeName = "shirome";
	const string rightEyeName = "shirome_1";


	[SerializeField]
	GameObject leftEye;
	[SerializeField]
	GameObject rightEye;

	int leftEyeIndex = -1;
	int rightEyeIndex = -1;

	void Start () {
		SsPart[] parts = macarouSprite.GetParts();

		for (int i = 0; i < parts.Length; i++) {
			if (parts[i]._res.Name == leftEyeName) {
				leftEyeIndex = i;
				// Called so that the part has the _transform that Update reads.
				macarouSprite.GetPart(leftEyeIndex).CreateTransform();
			}
			else if (parts[i]._res.Name == rightEyeName) {
				rightEyeIndex = i;
				macarouSprite.GetPart(rightEyeIndex).CreateTransform();
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		leftEye.transform.position = macarouSprite.GetPart(leftEyeIndex)._transform.position;
		rightEye.transform.position = macarouSprite.GetPart(rightEyeIndex)._transform.position;
	}
}
