/*
 * Top-level asset that gathers the game's other data assets (palette, pieces, decorations,
 * elements, combos, UI, text and sound) along with a few tuning values, so a single reference to
 * it reaches all of them.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/Game Data", order = 1)]
public class BlockGame_GameData : ScriptableObject {
	public BlockGame_Block gameBlock;

	public BlockGame_Palette palette;
	public BlockGame_DecorationsData decorationsData;
	public Vector3 borderColorIndices;

	public BlockGame_GamePieces gamePieces;
	
	public BlockGame_ColorBlind colorBlind;

	public BlockGame_Border border;
	public Sprite borderSprite;
	public Sprite presentSprite;

	public int minBlocksForPowerupSpawn = 5;
	
	public BlockGame_BoardManager.BlockRemovalType blockRemovalType;

	public BlockGame_GameElements gameElements;

	public BlockGame_ElementData[] powerupData;

	public BlockGame_ElementComboData elementComboData;

	public BlockGame_UIData UIData;

	public BlockGame_Text gameText;

	public CommonSoundData soundData;

}
