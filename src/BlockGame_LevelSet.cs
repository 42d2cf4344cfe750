/*
 * Builds the ordered list of level definitions. AddLevel adjusts each definition by its position
 * in the list before storing it: the first eight levels get extra moves and a smaller share of
 * blocks to clear, and later levels get a moves bonus taken in turn from a repeating table. The
 * goals array passed in is scaled in place, and then all values go into a new level data object
 * appended to the list. AddLevels supplies the fixed definitions in play order, so the order of
 * calls decides each level's adjustment.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockGame_LevelSet
{
    /// <summary>
    /// A level's position in this list is its level index, and AddLevel reads Count to pick the
    /// adjustment tier, so levels must be added in play order.
    /// </summary>
    public List<BlockGame_LevelData> levels = new List<BlockGame_LevelData>();


    /// <summary>
    /// Cycles 0 to 4 over the bonus table, so the ninth level gets +10 moves, the tenth +7, the
    /// eleventh +5, the twelfth +2, the thirteenth +0, and the fourteenth starts again at +10.
    /// </summary>
    protected int levelDifficultyCounter;
    protected int[] levelDifficultyAmount = { 10, 7, 5, 2, 0 };

    // adding level into list
    public void AddLevel( int boardSeedRef, int[] pieceSeedsRef, int numPiecesRef, int[] goalsRef, int maxMoves )
    {
        // if a level has less goals then the baseline it's easier and the number of moves are less, lower the number of blocks to clear for easy levels and adjust the level moves accordingly
        float diffMult = 1;
        // Count is the number of levels already added, so the first and second levels land here.
        // For example, the first level's goals of 20 and 20 with 10 moves become 10 and 10 with 30
        // moves.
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
            // From the ninth level on, diffMult stays 1 and only moves change. For example, the
            // ninth call passes 22 moves and stores 32.
            maxMoves += levelDifficultyAmount[levelDifficultyCounter];
            levelDifficultyCounter = ( levelDifficultyCounter + 1 ) % levelDifficultyAmount.Length;
        }

        for ( int i = 0; i < goalsRef.Length; i++ )
        {
            // Floor rounds the scaled goal down. For example, 25 at 0.85 gives 21.25, which is
            // stored as 21. Zero goals stay zero, so colours without a goal are unaffected.
            goalsRef[i] = (int)Mathf.Floor( goalsRef[i] * diffMult );
        }

        BlockGame_LevelData newLevel = new BlockGame_LevelData();
        newLevel.Init(boardSeedRef, pieceSeedsRef, numPiecesRef, goalsRef, maxMoves);
        levels.Add(newLevel);
    }

    /// <summary>
    /// Adds all the levels: board seed, piece seeds (a failed try moves on to the next), number of
    /// colours, goals per colour and moves.
    /// </summary>
    public virtual void AddLevels()
    {
        // Each value here is the one before AddLevel's adjustment, since every call goes through
        // the tier logic based on its position.
        AddLevel(11, new int[] { 20511, 8470, 24406 }, 3, new int[] { 20, 20, 0, 0, 0 }, 10);
        AddLevel(48, new int[] { 11848, 26156, 22724 }, 3, new int[] { 24, 0, 24, 0, 0 }, 10);
        AddLevel(85, new int[] { 30982, 27674, 24344 }, 4, new int[] { 20, 20, 0, 0, 0 }, 12);
        AddLevel(122, new int[] { 21465, 30322, 17468 }, 4, new int[] { 0, 24, 24, 0, 0 }, 12);
        AddLevel(159, new int[] { 1050, 27636, 15357 }, 4, new int[] { 20, 20, 20, 0, 0 }, 15);
        AddLevel(196, new int[] { 25526, 31011, 8260 }, 4, new int[] { 0, 25, 0, 25, 0 }, 14);
        AddLevel(233, new int[] { 21365, 1799, 29620 }, 5, new int[] { 20, 20, 0, 0, 0 }, 18);
        AddLevel(270, new int[] { 5239, 3809, 12282 }, 5, new int[] { 0, 20, 20, 20, 0 }, 20);
        AddLevel(307, new int[] { 15470, 28557, 8179 }, 4, new int[] { 0, 0, 12, 12, 0 }, 22);
        AddLevel(344, new int[] { 8270, 529, 24059 }, 4, new int[] { 0, 14, 0, 14, 0 }, 19);
        AddLevel(381, new int[] { 30126, 28524, 25191 }, 4, new int[] { 13, 0, 0, 13, 0 }, 19);
        AddLevel(418, new int[] { 20348, 20332, 14676 }, 4, new int[] { 13, 13, 0, 0, 0 }, 18);
        AddLevel(455, new int[] { 6963, 25449, 7160 }, 4, new int[] { 16, 16, 0, 0, 0 }, 20);
        AddLevel(492, new int[] { 31605, 6617, 17769 }, 4, new int[] { 15, 15, 0, 0, 0 }, 21);
        AddLevel(529, new int[] { 9890, 806, 11935 }, 4, new int[] { 17, 0, 17, 17, 0 }, 16);
        AddLevel(566, new int[] { 10974, 9974, 26884 }, 4, new int[] { 15, 15, 15, 0, 0 }, 18);
        AddLevel(603, new int[] { 11744, 26921, 10129 }, 5, new int[] { 19, 0, 19, 19, 0 }, 22);
        AddLevel(640, new int[] { 23190, 5871, 1967 }, 5, new int[] { 18, 0, 18, 0, 18 }, 22);
        AddLevel(677, new int[] { 692, 18091, 25912 }, 5, new int[] { 0, 17, 17, 17, 0 }, 22);
        AddLevel(714, new int[] { 1631, 23291, 6028 }, 5, new int[] { 18, 18, 0, 0, 18 }, 22);
        AddLevel(751, new int[] { 11384, 16893, 11725 }, 5, new int[] { 0, 18, 18, 0, 18 }, 23);
        AddLevel(788, new int[] { 24623, 25691, 26223 }, 5, new int[] { 21, 0, 21, 0, 21 }, 19);
        AddLevel(825, new int[] { 6931, 11265, 16906 }, 5, new int[] { 21, 0, 21, 0, 21 }, 21);
        AddLevel(862, new int[] { 30384, 23123, 17963 }, 5, new int[] { 21, 0, 21, 21, 0 }, 21);
        AddLevel(899, new int[] { 5915, 26274, 2662 }, 5, new int[] { 0, 21, 21, 0, 21 }, 24);
        AddLevel(936, new int[] { 1690, 2752, 19782 }, 5, new int[] { 21, 0, 0, 21, 21 }, 24);
        AddLevel(973, new int[] { 19562, 11366, 27176 }, 5, new int[] { 0, 0, 24, 24, 24 }, 20);
        AddLevel(1010, new int[] { 1925, 30117, 21016 }, 5, new int[] { 22, 22, 0, 22, 0 }, 20);
        AddLevel(1047, new int[] { 24075, 18582, 31222 }, 5, new int[] { 23, 23, 0, 23, 0 }, 22);
        AddLevel(1084, new int[] { 12322, 4990, 2025 }, 5, new int[] { 25, 0, 25, 25, 0 }, 23);
    }
}
