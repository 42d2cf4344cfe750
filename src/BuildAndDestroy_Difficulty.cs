/*
 * Editor-creatable asset that holds one difficulty entry per level, in array order.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "BuildAndDestroy/Difficulty", order = 1)]
public class BuildAndDestroy_Difficulty : ScriptableObject
{
	public BuildAndDestroy_LevelDifficulty[] levelDifficulty;
}
