using UnityEngine;

/// <summary>
/// Piece art and colour settings for regular game pieces.
/// </summary>
[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/Game Pieces", order = 1)]
public class BlockGame_GamePieces : ScriptableObject {
	public Sprite[] sprites;		// the array of images for each of the game pieces
	public bool tintable;			// do we need to refer to the palette to tint the pieces

	public Vector3[] colorIndices;			// the colors to use when rendering the element
	public Vector2 colorBlindOffset;		// for color blind - what to add to get to the color blind version of the sprite

	public float widthHeightRatio = 1f;
}
