using UnityEngine;

/// <summary>
/// Sprite references shared across the interface.
/// </summary>
[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/UI Data", order = 1)]
public class BlockGame_UIData : ScriptableObject {
	public Sprite starFilled;		// sprite to use for the filled star icon in UI
	public Sprite starEmpty;		// sprite to use for the empty star icon in UI
	public Sprite mapButton;		// sprite to use for the level map button
	public Sprite panelSprite;		// the sprite to use for panels in UI
	public Sprite buttonSprite;		// the sprite to use for buttons in UI
	public Sprite arrow;			// the sprite to use for arrows in UI
}
