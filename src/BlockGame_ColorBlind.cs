using UnityEngine;

/// <summary>
/// Sprites and scrolling settings used for the colour-blind presentation.
/// </summary>
[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/Color Blind", order = 1)]
public class BlockGame_ColorBlind : ScriptableObject {
	public Sprite[] sprites;
	public Vector2 scale;	// the scaling of the scrolling
	public Vector2 atlas;	// the "tiling" of the colors when scrolling
}
