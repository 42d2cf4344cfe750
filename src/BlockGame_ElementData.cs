using UnityEngine;

/// <summary>
/// Plain pairing of element data with a colour index, not an asset.
/// </summary>
public class BlockGame_ElementDataContainer {
	public BlockGame_ElementData powerupData;	// powerups have hardcoded functionality (not arbitrary)
	public int colorIndex;		// color index of the element
}

/// <summary>
/// Shared definition for blocks, compressed blocks and powerups; BlockGame_PowerupData only
/// subclasses it.
/// </summary>
[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/Element Data", order = 1)]
public class BlockGame_ElementData : ScriptableObject {
	// Elements can be blocks, compressed blocks or powerups
	public int hp = 1;			// the health of the element (1 = 1 hit to remove)
	public BlockGame_BoardManager.ElementRemovalPattern removePattern;	// how should the element remove others (horizontal line, vertical line, explosion, multi-color)?
	public BlockGame_BoardManager.ElementTrigger trigger;				// what should trigger the element?
	/// <summary>
	/// With hp above 1, this array needs one entry per health level, so hp 3 needs at least three
	/// indices.
	/// </summary>
	public int[] spriteIndices;		// the sprite index for the element (or multiple indices for healths 2 - 5)
	public int removeSize = 1;		// the amount of spaces affected when the element removes others (except for BlockGame_BoardManager.ElementRemovalPattern.explode)
	public bool affectedByGravity = true;		// is this element affected by gravity
	public int comboPriority;		// element with higher combo priority takes precedence on a board
	public int[] comboReplaceElementIndices;	// if this element's index is in this comboReplaceElementIndices, it will replace this element
	/// <summary>
	/// Default of -1 means no hint is attached.
	/// </summary>
	public int hintIndex = -1;	// hints that we are to show the player when they get this one
	public int removeAnimationIndex = -1;	// which animation will be played when this element is removed (-1 means no animation)
	public enum RemoveAnimationDirection {
		LeftRight,		// trigger animation(s) from left to right
		UpDown,			// trigger animation(s) from up to down
		Cross,			// trigger animation(s) from left to right AND up to down
		None			// no animation
	}
	public RemoveAnimationDirection removeAnimationDirection = RemoveAnimationDirection.None;	// how will the animation be triggered

}
