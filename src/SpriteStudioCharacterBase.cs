using System;
using UnityEngine;

public class SpriteStudioCharacterBase : MonoBehaviour {

	private SsSprite currentSprite;

	private Material[] materials;
	private Texture2D skin;
	
	protected bool hFlip;
	
	//--------------------------------
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update()
	{
		if(currentSprite != null)
		{
			currentSprite.hFlip = this.hFlip;
			
			RepositionCurrentSprite(currentSprite);
		}
	}
	
	//--------------------------------
	/// <summary>
	/// Raises the destroy event.
	/// </summary>
	void OnDestroy()
	{
		DestroyCurrent();
	}
	
	//--------------------------------
	/// <summary>
	/// Plaies the animation loop.
	/// </summary>
	/// <param name='animPrefab'>
	/// Anim prefab.
	/// </param>
	protected void PlayAnimLoop(SsSprite animPrefab)
	{
		PlayAnim(animPrefab, 0, null);
	}
	
	//--------------------------------
	/// <summary>
	/// Plaies the animation.
	/// </summary>
	/// <param name='animPrefab'>
	/// Anim prefab.
	/// </param>
	/// <param name='onAnimationFinished'>
	/// 終了時コールバック（取得したインスタンスのみ有効）
	/// </param>
	protected void PlayAnim(SsSprite animPrefab, System.Action<SsSprite> onAnimationFinished = null)
	{
		PlayAnim(animPrefab, 1, onAnimationFinished);
	}
	
	//--------------------------------
	/// <summary>
	/// Plaies the animation.
	/// </summary>
	/// <param name='animPrefab'>
	/// Anim prefab.
	/// </param>
	/// <param name='playCount'>
	/// 再生回数 -> 0はループ
	/// </param>
	/// <param name='onAnimationFinished'>
	/// 再生終了時
	/// </param>
	protected void PlayAnim(SsSprite animPrefab, int playCount, System.Action<SsSprite> onAnimationFinished)
	{
		PlayAnim(animPrefab, null, playCount, onAnimationFinished);
	}
	
	//--------------------------------
	/// <summary>
	/// Plaies the animation loop.
	/// </summary>
	/// <param name='animPrefab'>
	/// Anim prefab.
	/// </param>
	/// <param name='skin'>
	/// Skin.
	/// </param>
	protected void PlayAnimLoop(SsSprite animPrefab, Texture2D skin)
	{
		PlayAnim(animPrefab, skin, 0, null);
	}
	
	//--------------------------------
	/// <summary>
	/// Plaies the animation.
	/// </summary>
	/// <param name='animPrefab'>
	/// Anim prefab.
	/// </param>
	/// <param name='skin'>
	/// Skin.
	/// </param>
	/// <param name='onAnimationFinished'>
	/// 終了時コールバック
	/// </param>
	protected void PlayAnim(SsSprite animPrefab, Texture2D skin, System.Action<SsSprite> onAnimationFinished = null)
	{
		PlayAnim(animPrefab, skin, 1, onAnimationFinished);
	}
	
	//--------------------------------
	/// <summary>
	/// 再生
	/// </summary>
	/// <param name='animPrefab'>
	/// SsSpriteへの参照
	/// </param>
	/// <param name='skin'>
	/// 適用テクスチャ
	/// </param>
	/// <param name='playCount'>
	/// 再生回数
	/// </param>
	/// <param name='onAnimationFinished'>
	/// 再生終了時
	/// </param>
	protected void PlayAnim(SsSprite animPrefab, Texture2D skin, int playCount, System.Action<SsSprite> onAnimationFinished)
	{
		DestroyCurrent();
		
		SsSprite currentSprite = (SsSprite)SsSprite.Instantiate(animPrefab);
		
		currentSprite.ResetAnimationStatus();
		currentSprite.PlayCount = playCount;
		currentSprite.Play();
		currentSprite.transform.parent = transform;
		currentSprite.transform.localPosition = Vector2.zero;
		currentSprite.transform.localScale = Vector3.one;

		// テクスチャの適用を上書き設定があるか
		if(skin != null)
		{
			// スキンの記録
			this.skin = skin;
			
			// マテリアルを生成
			Material settedMaterial = new Material(currentSprite.renderer.sharedMaterials[0]);
			
			// マテリアルにテクスチャを設定
			settedMaterial.mainTexture = skin;
			
			// 適用
			materials = new Material[currentSprite.renderer.sharedMaterials.Length];
			for(int i=0; i<materials.Length; i++)
			{
				materials[i] = settedMaterial;
			}
		}
		else
		{
			// 書換えは行わない
			materials = null;
		}
		
		
		// 終了時の処理を登録
		currentSprite.AnimationFinished = delegate(SsSprite sprite) {
			if(onAnimationFinished != null)
			{
				onAnimationFinished(sprite);
			}
		};
		
		
		this.currentSprite = currentSprite;
		
		if(currentSprite != null)
		{
			currentSprite.hFlip = this.hFlip;
			
			RepositionCurrentSprite(currentSprite);
		}
	}
	
	//--------------------------------
	/// <summary>
	/// Raises the late update event.
	/// </summary>
	void LateUpdate()
	{
		// スキン書換えがあるか
		if(materials != null)
		{
			// テクスチャの取得
			Texture currentTexture = currentSprite.renderer.sharedMaterials[0].mainTexture;
			
			// テクスチャが違う（更新されている）
			if(currentTexture != this.skin)
			{
				// 再度代入
				currentSprite.renderer.sharedMaterials = this.materials;
			}
		}
	}
	
	//--------------------------------
	/// <summary>
	/// Destroies the current.
	/// </summary>
	void DestroyCurrent()
	{
		if(currentSprite != null)
		{
			Telsatix.GameLibrary.UnityUtility.DestroyGameObject(currentSprite);
		}
		if(materials != null)
		{
			Destroy(materials[0]);
		}
	}
	
	
	protected virtual void RepositionCurrentSprite(SsSprite currentSprite) {}
}
