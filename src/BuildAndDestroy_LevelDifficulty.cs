/*
 * Serializable pair of animation indices for one level's floor and obstacles.
 */
using UnityEngine;

[System.Serializable]
public class BuildAndDestroy_LevelDifficulty
{
    public int floorAnimationIndex;
    public int obstacleAnimationIndex;
}
