/*
 * ScriptableObject asset holding the single block used for the board border.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/Border", order = 1)]
public class BlockGame_Border : ScriptableObject {
	public BlockGame_Block borderBlock;
}
