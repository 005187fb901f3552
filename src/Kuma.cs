/*
 * Plays the Kuma character's animations through the base class. It starts by looping idle. A knock
 * plays once and then returns to the idle loop. Delight loops, and disappointment plays once with
 * no follow-up callback.
 */
using UnityEngine;

public class Kuma : SpriteStudioCharacterBase
{
	[SerializeField]
	private SsSprite idlePrefab;
	[SerializeField]
	private SsSprite knockPrrefab;
	[SerializeField]
	private SsSprite delightedPrefab;
	[SerializeField]
	private SsSprite disappointedPrefab;

	private void Start()
	{
		Idle();
	}

	public void Idle()
	{
		PlayAnimLoop(idlePrefab);
	}

	public void Knock() {
		PlayAnim(knockPrrefab, obj => Idle());
	}

	#region Custom animations and API methods

	public void Delighted() {
		PlayAnimLoop(delightedPrefab);
	}
	
	#endregion

	public void Disappointed() {
		PlayAnim (disappointedPrefab, null);
	}
}
