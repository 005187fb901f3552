/*
 * Drives a character's animations by picking a random sprite prefab from a serialized list for
 * each action. It hands that prefab, with the texture stored by InitTexture, to the base class's
 * PlayAnim or PlayAnimLoop. Looping actions replace whatever is playing, while one-shot actions
 * run a finish callback. Angry, Full and SuckIn chain further clips from those callbacks so
 * several play back to back. Size changes are separate from animation: MakeSmallSize snaps the
 * scale and MakeNormalSize grows it back in a coroutine.
 */
using System;
using UnityEngine;

public class MacarouHost : SpriteStudioCharacterBase {
	[SerializeField]
	SsSprite[] waitingPrefabs;

	[SerializeField]
	SsSprite[] idlePrefabs;

	[SerializeField]
	SsSprite[] walkingPrefabs;
	
	[SerializeField]
	SsSprite[] impatientPrefabs;
	
	[SerializeField]
	SsSprite[] angryPrefabs;
	
	[SerializeField]
	SsSprite[] steamingPrefabs;
	
	[SerializeField]
	SsSprite[] lookingForwardPrefabs;
	
	[SerializeField]
	SsSprite[] banzaiPrefabs;

	[SerializeField]
	SsSprite[] fullPrefabs;
	
	[SerializeField]
	SsSprite[] jumpPrefabs;
	
	[SerializeField]
	SsSprite[] suckInPrefabs;
	
	[SerializeField]
	SsSprite[] chewPrefabs;
	
	Texture2D macarouTexture;

	/// <summary>
	/// Call this before playing animations so the texture is applied; while it is null the base
	/// class leaves the prefab's own materials untouched.
	/// </summary>
	public void InitTexture(Texture2D texture) {
		macarouTexture = texture;
	}
	
	/// <summary>
	/// The base class copies this onto the playing sprite when an animation starts and again in
	/// every Update.
	/// </summary>
	public bool HFlip {
		get { return hFlip; }
		set { hFlip = value; }
	}
	
	public void Wait() {
		PlayAnimLoop(GetRandomAnimation(waitingPrefabs), macarouTexture);
	}
	
	public void Jump(Action onFinished) {
		PlayAnim(GetRandomAnimation(jumpPrefabs), macarouTexture, sprite => {
			if(onFinished != null) {
				onFinished();
			}
		});
	}
	
	public void Idle() {
		PlayAnimLoop(GetRandomAnimation(idlePrefabs), macarouTexture);
	}
	
	public void Walk() {
		PlayAnimLoop(GetRandomAnimation(walkingPrefabs), macarouTexture);
	}
	
	public void Impatient() {
		PlayAnimLoop(GetRandomAnimation(impatientPrefabs), macarouTexture);
	}
	
	/// <summary>
	/// Plays one angry clip, then switches to a looping steaming clip when that clip finishes;
	/// there is no caller callback.
	/// </summary>
	public void Angry() {
		PlayAnim(GetRandomAnimation(angryPrefabs), macarouTexture, sprite => {
			PlayAnimLoop(GetRandomAnimation(steamingPrefabs), macarouTexture);
		});
	}
	
	public void LookForward() {
		PlayAnimLoop(GetRandomAnimation(lookingForwardPrefabs), macarouTexture);
	}
	
	public void Banzai(Action onFinished) {
		PlayAnim(GetRandomAnimation(banzaiPrefabs), macarouTexture, sprite => {
			if(onFinished != null) {
				onFinished();
			}
		});
	}
	
	public void BanzaiRepeat() {
		PlayAnimLoop(GetRandomAnimation(banzaiPrefabs), macarouTexture);
	}
	
	/// <summary>
	/// Enlarges the character and moves it to displayPosition, then plays three randomly chosen
	/// full clips in sequence. Only after the third clip finishes does it restore the saved scale
	/// and position and call onFinished.
	/// </summary>
	public void Full(Vector3 displayPosition, float scale, Action onFinished) {
		Vector3 origScale = gameObject.transform.localScale;
		Vector3 origPosition = gameObject.transform.position;
		
		gameObject.transform.localScale = scale * Vector3.one;
		gameObject.transform.position = displayPosition;
		
		PlayAnim(GetRandomAnimation(fullPrefabs), macarouTexture, sprite => {
			PlayAnim(GetRandomAnimation(fullPrefabs), macarouTexture, _sprite => {
				PlayAnim(GetRandomAnimation(fullPrefabs), macarouTexture, __sprite => {
					gameObject.transform.localScale = origScale;
					gameObject.transform.position = origPosition;
					
					if(onFinished != null) {
						onFinished();
					}
				});
			});
		});
	}
	
	/// <summary>
	/// The chew clip starts only when the suck-in clip finishes, and onFinished runs after the
	/// chew.
	/// </summary>
	public void SuckIn(Action onFinished) {
		PlayAnim(GetRandomAnimation(suckInPrefabs), macarouTexture, sprite => {
			PlayAnim(GetRandomAnimation(chewPrefabs), macarouTexture, _sprite => {
				if(onFinished != null) {
					onFinished();
				}
			});
		});
	}
	
	public void MakeSmallSize() {
		transform.localScale = Constants.MacarouSmallScale;
	}
	
	public void MakeNormalSize() {
		StartCoroutine(_MakeNormalSize());
	}
	
	/// <summary>
	/// Interpolates the scale from small to normal over Constants.jumpTime seconds using elapsed
	/// time. For example, with 0.5 s, after 0.25 s t is 0.5 and the scale is halfway.
	/// </summary>
	System.Collections.IEnumerator _MakeNormalSize() {
		float totalTime = Constants.jumpTime;
        float startTime = Time.time;
        float endTime = startTime + totalTime;
		while(Time.time <= endTime) {
			float currentTime = Time.time - startTime;
			float t = currentTime / (endTime - startTime);
			transform.localScale = Vector3.Lerp(Constants.MacarouSmallScale, Constants.MacarouNormalScale, t);
			yield return null;
		}
		// The last frame inside the loop may have used t below 1, so the exact normal scale is set
		// once more here.
		transform.localScale = Constants.MacarouNormalScale;
	}
	
	/// <summary>
	/// Random.Range with int bounds excludes the upper bound, so every index it returns is valid;
	/// an empty array makes the index 0 lookup throw.
	/// </summary>
	SsSprite GetRandomAnimation(SsSprite[] animationList) {
		return animationList[UnityEngine.Random.Range(0, animationList.Length)];
	}
}
