/*
 * Lays out the block grid for the board manager's current level. Every cell is first marked as
 * needing a block, then a pattern is drawn from a generator reseeded with the level's boardSeed,
 * and that pattern's cells are switched to off-map. All grid writes go through the board manager's
 * SetBlockIndices, and the grid size is read from the board manager. The chosen pattern is stored
 * back on the level data.
 */
using UnityEngine;

public class BlockGame_BoardGenerator {
    /// <summary>
    /// Entries before Total are the patterns GenerateBoard can draw, since it scales Random() by
    /// Total; Test sits after Total and is not reached by that draw while Random() stays below 1.
    /// </summary>
    public enum BoardType       {
        Rectangle,
        Symmetrical,
        Lines,
        CenterSquare,
        Corners,
        RandomSquare,
        Total,
        Test,
    }

    protected RandomManager boardGeneratorRandom = new RandomManager ();
    public int minBlocksWide;
    public int minBlocksHigh;
    public float percentBlocksToRemove = 0.25f;
    protected int blocksWide;
    protected int blocksHigh;
    public int boardSeed;

    /// <summary>
    /// Seeds the generator with a fixed value and clears boardSeed; GenerateBoard sets its own seed
    /// from the level before drawing.
    /// </summary>
    public void Init () {
        boardGeneratorRandom.Init (41);

        boardSeed = 0;
    }

    public void GenerateBoard () {
        BlockGame_LevelData level = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.currentLevel;
        // Reseeding on each call ties the layout to the level's boardSeed rather than to earlier
        // draws.
        boardGeneratorRandom.SetSeed (level.boardSeed);

        int boardSize = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksWide;
        int boardHeight = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh;
        int notOnMap = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.notOnMap;
        int needsBlock = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.needsBlock;

        // Filling the whole grid with needsBlock first means each pattern below only marks the
        // cells it removes.
        for (int i = 0; i < boardSize; i++)
            for (int j = 0; j < boardHeight; j++)
                MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (i, j, needsBlock);

        // Kept in fields because several patterns read blocksWide and blocksHigh instead of the
        // locals.
        blocksWide = boardSize;
        blocksHigh = boardHeight;

        // Example: Random() of 0.5 times Total (6) floors to 3, which is CenterSquare.
        BoardType boardType = (BoardType)(int)Mathf.Floor (boardGeneratorRandom.Random () * (float)BoardType.Total);
        level.boardType = boardType;

        int squareRadius = 0;
        int rowInset = 0;
        int columnInset = 0;

        switch (boardType) {
            case BoardType.Rectangle:
                // Rectangle clears the whole grid, then refills an inner rectangle.
                for (int k = 0; k < boardSize; k++) {
                    for (int j = 0; j < boardHeight; j++)
                        MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (k, j, notOnMap);

                }

                // Each inset is 0 or 1. rowInset trims the first index and columnInset the second,
                // so rowInset 1 on a width of 8 refills x 1 to 6 and leaves x 0 and 7 off-map.
                rowInset = (int)Mathf.Floor (boardGeneratorRandom.Random () * 2f);
                columnInset = (int)Mathf.Floor (boardGeneratorRandom.Random () * 2f);

                for (int k = rowInset; k < boardSize - rowInset; k++) {
                    for (int j = columnInset; j < boardHeight - columnInset; j++)
                        MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (k, j, needsBlock);

                }

                break;

            case BoardType.Symmetrical:
                // keepThreshold falls between 0.65 and 1, so each cell in the five outer columns
                // per side has up to a 35% chance of removal.
                float keepThreshold = 1f - boardGeneratorRandom.Random () * 0.35f;

                for (int j = 0; j < 5; j++) {
                    for (int k = 0; k < blocksHigh; k++)
                        if (boardGeneratorRandom.Random () > keepThreshold) {
                            // The mirror column blocksWide-1-j keeps the two sides matched; on
                            // boards narrower than ten the two ranges overlap.
                            MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (j, k, notOnMap);
                            MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (blocksWide - 1 - j, k, notOnMap);
                        }

                }

                break;

            case BoardType.Lines:
                // lineCount is one more than RandomInt(3).
                int lineCount = boardGeneratorRandom.RandomInt (3) + 1;

                for (int j = 0; j < lineCount; j++) {
                    // A roll above 0.5 clears a full row at a random height; otherwise a full
                    // column at a random x.
                    if (boardGeneratorRandom.Random () > 0.5f) {
                        int k = boardGeneratorRandom.RandomInt (blocksHigh);

                        for (int l = 0; l < blocksWide; l++)
                            MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (l, k, notOnMap);
                    } else {

                        int column = boardGeneratorRandom.RandomInt (blocksWide);

                        for (int l = 0; l < blocksHigh; l++)
                            MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (column, l, notOnMap);
                    }
                }

                break;

            case BoardType.CenterSquare:
                // A radius r clears a square 2r+1 cells wide around the center; radius 0 clears
                // just the center cell. Example: r 2 on an 8 by 8 board, center (4,4), clears x
                // and y from 2 to 6.
                squareRadius = boardGeneratorRandom.RandomInt (4);
                int centerX = (int)Mathf.Floor ((float)boardSize / 2f);
                int centerY = (int)Mathf.Floor ((float)boardHeight / 2f);

                for (int j = -squareRadius; j <= squareRadius; j++) {
                    for (int k = -squareRadius; k <= squareRadius; k++)
                        MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (j + centerX, k + centerY, notOnMap);

                }

                break;

            case BoardType.Corners:
                int cornerCount = boardGeneratorRandom.RandomInt (4) + 1;
                // tSquareStyle turns each corner into a staircase instead of a full square, and
                // allows one larger size.
                bool tSquareStyle = boardGeneratorRandom.Random () > 0.5f;
                int cornerSize = tSquareStyle ? (boardGeneratorRandom.RandomInt (4) + 1) : (boardGeneratorRandom.RandomInt (3) + 1);
                int cornerHeight = cornerSize;
                int rows = 0;
                int width = 0;
                int corner = -1;

                for (int j = 0; j < cornerCount; j++) {
                    // With four corners they are visited 0, 1, 2, 3 in order; with fewer, corners
                    // are drawn at random and may repeat.
                    corner = cornerCount == 4 ? (corner + 1) : boardGeneratorRandom.RandomInt (4);
                    int x;

                    switch (corner) {
                        case 0:
                            width = cornerSize;
                            rows = cornerHeight;

                            for (int k = 0; k < rows; k++) {
                                for (int l = 0; l < width; l++)
                                    MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (l, k, notOnMap);

                                // In staircase style each row is one cell narrower, so size 3
                                // clears rows of 3, 2 and 1 cells at x 0 upward.
                                if (tSquareStyle)
                                    width--;
                            }

                            break;

                        case 1:
                            width = cornerSize;
                            rows = cornerHeight;

                            for (int k = 0; k < rows; k++) {
                                // Same as corner 0, but the rows are anchored at the far x edge.
                                for (x = blocksWide - width; x < blocksWide; x++)
                                    MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (x, k, notOnMap);

                                if (tSquareStyle)
                                    width--;
                            }

                            break;

                        case 2:
                            // Corners 2 and 3 walk the top rows upward, so staircase width starts
                            // at 1 and grows; size 3 gives 1, 2, 3 with the widest row on the last
                            // row, mirroring corners 0 and 1.
                            width = tSquareStyle ? 1 : cornerSize;
                            rows = cornerHeight;

                            for (int k = blocksHigh - rows; k < blocksHigh; k++) {
                                for (x = 0; x < width; x++)
                                    MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (x, k, notOnMap);

                                if (tSquareStyle)
                                    width++;
                            }

                            break;

                        case 3:
                            width = tSquareStyle ? 1 : cornerSize;
                            rows = cornerHeight;

                            for (int k = blocksHigh - rows; k < blocksHigh; k++) {
                                for (x = blocksWide - width; x < blocksWide; x++)
                                    MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (x, k, notOnMap);

                                if (tSquareStyle)
                                    width++;
                            }

                            break;
                    }
                }

                break;

            case BoardType.RandomSquare:
                // One or two squares, each of radius one or two, centered anywhere on the grid.
                int squareCount = boardGeneratorRandom.RandomInt (2) + 1;

                for (int m = 0; m < squareCount; m++) {
                    squareRadius = boardGeneratorRandom.RandomInt (2) + 1;
                    int squareX = boardGeneratorRandom.RandomInt (blocksWide);
                    int squareY = boardGeneratorRandom.RandomInt (blocksHigh);

                    // A center near an edge makes the square's offsets run past the grid bounds.
                    for (int j = -squareRadius; j <= squareRadius; j++) {
                        for (int k = -squareRadius; k <= squareRadius; k++)
                            MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBlockIndices (squareX + j, squareY + k, notOnMap);
                    }
                }

                break;
        }
    }
}
