/*
 * On disable, resets every UITweener on this object to its start, sets the object's scale to one
 * and disables the tweens.
 */
using UnityEngine;

public class TweenResetter : MonoBehaviour {
	
	UITweener[] tweens;
	
	// Use this for initialization
	void Awkae () {
		tweens =  GetComponents<UITweener>();
	}
	
	// オブジェクトを見えなくすると Tween 開始値にリセットして次回呼ばれた時に 1から始めて戻る動作
	void OnDisable() {
		// The tweens are fetched here on the first disable when they are still unset.
		if (tweens == null) {
			tweens =  GetComponents<UITweener>();
		}
		
		if (tweens != null) {
			foreach (var tween in tweens) {
				tween.Reset();
				tween.gameObject.transform.localScale = Vector3.one;
				tween.enabled = false;
			}
		}
	}
}
