/*
 * Asset type for powerups that adds nothing to its inherited element data.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/Powerup Data", order = 1)]
public class BlockGame_PowerupData : BlockGame_ElementData {
}
