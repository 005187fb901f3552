/*
 * Destroys its game object when the attached SsSprite finishes its animation.
 */
using UnityEngine;

public class AutoRemover : MonoBehaviour
{
	private void
	Awake()
	{
		var sprite = GetComponent<SsSprite>();
		sprite.AnimationFinished = (s) => {
            Destroy(this.gameObject);
		};
	}
}
