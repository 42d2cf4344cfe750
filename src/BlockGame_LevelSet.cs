using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Levels get easier moves and goals depending on the order in which they are added.
/// </summary>
public class BlockGame_LevelSet
{
    public List<BlockGame_LevelData> levels = new List<BlockGame_LevelData>();


    protected int levelDifficultyCounter;
    protected int[] levelDifficultyAmount = { 10, 7, 5, 2, 0 };

    // adding level into list
    public void AddLevel( int boardSeedRef, int[] pieceSeedsRef, int numPiecesRef, int[] goalsRef, int maxMoves )
    {
        // if a level has less goals then the baseline it's easier and the number of moves are less, lower the number of blocks to clear for easy levels and adjust the level moves accordingly
        float diffMult = 1;
        // Levels 0-1 get +20 moves and half goals, levels 2-3 get +15 and 0.75, levels 4-5 get +10
        // and 0.85, and levels 6-7 get +5 and 0.9.
        if (levels.Count < 2 )
        {
            maxMoves += 20;
            diffMult = 0.5f;
        }
        else if (levels.Count < 4)
        {
            maxMoves += 15;
            diffMult = 0.75f;
        }
        else if ( levels.Count < 6 )
        {
            maxMoves += 10;
            diffMult = 0.85f;
        }
        else if ( levels.Count < 8 )
        {
            maxMoves += 5;
            diffMult = 0.9f;
        }
        else
        {
            // From level 8 on, the goals are unchanged and the extra moves cycle through 10, 7, 5,
            // 2, 0.
            maxMoves += levelDifficultyAmount[levelDifficultyCounter];
            levelDifficultyCounter = ( levelDifficultyCounter + 1 ) % levelDifficultyAmount.Length;
        }

        for ( int i = 0; i < goalsRef.Length; i++ )
        {
            // The result is floored, so a goal of 15 at 0.5 becomes 7 and a goal of 1 becomes 0.
            goalsRef[i] = (int)Mathf.Floor( goalsRef[i] * diffMult );
        }

        BlockGame_LevelData newLevel = new BlockGame_LevelData();
        newLevel.Init(boardSeedRef, pieceSeedsRef, numPiecesRef, goalsRef, maxMoves);
        levels.Add(newLevel);
    }

    /// <summary>
    /// Adds all the levels
    /// </summary>
    public virtual void AddLevels()
    {
        
    }
}
