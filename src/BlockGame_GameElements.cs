using UnityEngine;

/// <summary>
/// Element art and colours, kept separate from the regular piece art.
/// </summary>
[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/Game Elements", order = 1)]
public class BlockGame_GameElements : ScriptableObject {
	public Sprite[] sprites;		// the array of images for each of the game pieces
	public bool tintable;			// do we need to refer to the palette to tint the pieces

	/// <summary>
	/// Each Vector3 appears to hold three palette indices, not an RGB colour.
	/// </summary>
	public Vector3[] elementColors;			// the colors to use when rendering the element

	public BlockGame_SpecialEffectsAnimation[] powerupAnimations;	// animations that belong to powerups

	public GameObject canBeCombinedAnimation;

	public float widthHeightRatio = 1f;
}
