/*
 * Cycles a SpriteRenderer through frames that subclasses supply by overriding GetNumSprites and
 * GetSprite. Update counts down spriteAnimationSpeed seconds and then advances spriteIndex,
 * wrapping to zero.
 */
using UnityEngine;

public class BlockGame_FrameAnimation : MonoBehaviour {

	public float spriteAnimationSpeed = 0.1f;

	protected float spriteAnimationCounter = 0;
	protected int spriteIndex = 0;


	public virtual void Awake()
	{
		
	}

	public virtual void Start () {
		UpdateSprite ();
	}

	// Update is called once per frame
	public virtual void Update () {
		int numSprites = GetNumSprites ();
		// The base GetNumSprites returns 0, so the frame never changes here. With three sprites
		// the index runs 0, 1, 2, 0.
		if (numSprites > 1) {
			spriteAnimationCounter -= Time.deltaTime;
			if (spriteAnimationCounter <= 0) {
				spriteAnimationCounter = spriteAnimationSpeed;
				spriteIndex = (spriteIndex + 1) % (numSprites);
				UpdateSprite ();
			}
		}
	}

	public virtual void UpdateSprite()
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer> ();
		Sprite newSprite = GetSprite(spriteIndex);
		sr.sprite = newSprite;
	}

	public virtual int GetNumSprites()
	{
		return 0;
	}

	public virtual Sprite GetSprite(int spriteIndex)
	{
		return null;
	}

}
