/*
 * Models a sliding-block board as a grid of ints, where 0 is empty and piece i fills its cells
 * with i + 1, so piece 0, the special car, shows as 1. A parallel array keeps each piece's origin
 * cell in x and y and its orientation in z. RandomizeBoard clears and reseeds, lays the special
 * car on the special row, then places a random set of other pieces. TryRandomMove then slides
 * random pieces one cell at a time until the special car reaches the last column or the loop
 * budget runs out. Piece sizes and the generator come through the game manager singleton, so it
 * and its board manager must be set up before construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class RushHour_GameBoard
{
    /// <summary>
    /// Indexed [x, y]; 0 marks an empty cell and piece i fills its cells with i + 1.
    /// </summary>
    public int[,]       gameBoard;
    public int          gridWidth;
    public int          gridHeight;

    /// <summary>
    /// Per piece, x and y hold the origin cell and z the orientation. A piece that could not be
    /// placed keeps the zero vector ClearBoard gave it.
    /// </summary>
    public Vector3[]    inGamePieces;

    /// <summary>
    /// Lower bound for how many non-special pieces RandomizeBoard tries to place.
    /// </summary>
    public int          minimumCars     = 8;

    // Random Generator
    private RandomManager              levelRandomGenerator;

    public int          loopCheck;
    public int          loopLimit       = 10000;

    public RushHour_GameBoard(int width, int height, int numGamePieces)
    {
        gridWidth                           = width;
        gridHeight                          = height;

        // The generator is fetched through the game manager, so its boardManager must be assigned
        // before a board is constructed.
        RushHour_BoardManager boardManager  = MonoBehaviourSingleton<RushHour_GameManager>.Instance.boardManager;
        levelRandomGenerator                = boardManager.levelRandomGenerator;

        gameBoard                           = new int[gridWidth, gridHeight];
        inGamePieces                        = new Vector3[numGamePieces];
        ClearBoard();
    }

    public void ClearBoard()
    {
        for(int x = 0; x < gridWidth; x++)
        {
            for(int y = 0; y < gridHeight; y++)
            {
                gameBoard[x, y]             = 0;
            }
        }

        for(int i = 0; i < inGamePieces.Length; i++)
        {
            inGamePieces[i]                 = Vector3.zero;
        }

        loopCheck                           = 0;
    }

    public void RandomizeBoard(RushHour_GameData gameData, int randomSeed)
    {
        // Clearing resets the grid, positions and step counter; reseeding then ties the layout to
        // the seed.
        ClearBoard();
        levelRandomGenerator.SetSeed(randomSeed);

        //  Place player in starting position
        int startGridX                      = (int)Mathf.Floor(levelRandomGenerator.Random() * (gridWidth - gameData.gamePieces[0].x));
        for(int i = 0; i < gameData.gamePieces[0].x; i++)
        {
            // The grid was just cleared, so the special car is written directly without a fit
            // check.
            gameBoard[i + startGridX, gameData.specialRow]  = 1;
        }
        inGamePieces[0].x               = startGridX;
        inGamePieces[0].y               = gameData.specialRow;
        inGamePieces[0].z               = 0;

        // E.g. 12 pieces and minimumCars 8 gives RandomInt(4) + 8. The distinct-index loop below
        // can only finish if this count does not exceed gamePieces.Length - 1, the number of
        // non-special pieces.
        int numCars                     = levelRandomGenerator.RandomInt(gameData.gamePieces.Length - minimumCars) + minimumCars;
        Queue<int> carIndexes           = new Queue<int>();
        while(carIndexes.Count < numCars)
        {
            // The + 1 keeps index 0, the special car, out of the draw, and Contains rejects
            // repeats.
            int randomCarIndex          = levelRandomGenerator.RandomInt(gameData.gamePieces.Length-1) + 1;
            if( !carIndexes.Contains(randomCarIndex))
            {
                carIndexes.Enqueue(randomCarIndex);
            }
        }

        while(carIndexes.Count > 0)
        {
            int randomCarIndex          = carIndexes.Dequeue();
            // A piece that finds no free spot is skipped, so the board can hold fewer pieces than
            // numCars.
            PlacePieceOnBoardRandomly(randomCarIndex);
        }

        Debug.LogFormat("starting board:");
        PrintBoard();
    }

    public void PlacePieceOnBoardRandomly(int pieceIndex)
    {
        RushHour_GameData gameData      = MonoBehaviourSingleton<RushHour_GameManager>.Instance.gameData;

        // Orientation is drawn once; the retries below vary only the position.
        int pieceOrientation            = (int)Mathf.Floor(levelRandomGenerator.Random() * 2);

        // This local counter shadows the loopCheck field and caps placement at 15 position draws.
        int maxLoopCheck                = 15;
        int loopCheck                   = 0;
        Vector3 attemptedPosition       = new Vector3(0, 0, pieceOrientation);
        do
        {
            loopCheck++;
            // On giving up the piece is left off the board: its position stays the zero vector and
            // IsOnBoard reports false for it.
            if(loopCheck > maxLoopCheck)
            {
                return;
            }

            float   positionX           = levelRandomGenerator.RandomInt(gridWidth);
            float   positionY           = levelRandomGenerator.RandomInt(gridHeight);

            attemptedPosition.x         = positionX;
            attemptedPosition.y         = positionY;
        }
        while(!PieceFitsOnBoard(pieceIndex, attemptedPosition));

        inGamePieces[pieceIndex]        = attemptedPosition;
        PlacePieceOnBoardAtPosition(pieceIndex, attemptedPosition);
    }

    /// <summary>
    /// Erases every cell holding the piece's value, then stamps its footprint at the new position,
    /// so it serves both placing and moving; it checks neither bounds nor overlap, which callers do
    /// first. E.g. a 3-by-1 piece with index 3 at (1, 2, 1) fills cells (1,2), (1,3) and (1,4) with
    /// 4.
    /// </summary>
    public void PlacePieceOnBoardAtPosition(int pieceIndex, Vector3 piecePosition)
    {
        RushHour_GameData gameData      = MonoBehaviourSingleton<RushHour_GameManager>.Instance.gameData;

        for(int x = 0; x < gridWidth; x++)
        {
            for(int y = 0; y < gridHeight; y++)
            {
                if(gameBoard[x,y] == pieceIndex + 1)
                {
                    gameBoard[x,y]      = 0;
                }
            }
        }

        for(int x = 0; x < gameData.gamePieces[pieceIndex].x; x++)
        {
            for(int y = 0; y < gameData.gamePieces[pieceIndex].y; y++)
            {
                int gX = x + (int)piecePosition.x;
                int gY = y + (int)piecePosition.y;

                // Orientation 1 swaps the axes, so the piece's x extent runs along the grid's y
                // axis.
                if((int)piecePosition.z == 1)
                {
                    gX = y + (int)piecePosition.x;
                    gY = x + (int)piecePosition.y;
                }

                gameBoard[gX, gY]       = pieceIndex + 1;
            }
        }
    }

    /// <summary>
    /// Returns false at the first footprint cell outside the grid or already taken. A piece's own
    /// cells count as taken, so this suits first placement; TryMovingPiece does its own check for
    /// moves.
    /// </summary>
    public bool PieceFitsOnBoard(int pieceIndex, Vector3 position)
    {
        RushHour_GameData gameData      = MonoBehaviourSingleton<RushHour_GameManager>.Instance.gameData;

        for(int x = 0; x < gameData.gamePieces[pieceIndex].x; x++)
        {
            for(int y = 0; y < gameData.gamePieces[pieceIndex].y; y++)
            {
                int     gridX           = x + (int)position.x;
                int     gridY           = y + (int)position.y;

                if((int)position.z == 1)
                {
                    gridX               = y + (int)position.x;
                    gridY               = x + (int)position.y;
                }

                if(gridX < 0 || gridX > gridWidth-1 || gridY < 0 || gridY > gridHeight-1)
                {
                    return false;
                }

                if(gameBoard[gridX, gridY] != 0)
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Keeps picking random pieces until one on the board moves, then recurses. Each step counts against
    /// loopLimit, so a board is abandoned after 10000 tries. The recursion depth grows by one for
    /// every successful move.
    /// </summary>
    public bool TryRandomMove()
    {
        RushHour_GameData gameData  = MonoBehaviourSingleton<RushHour_GameManager>.Instance.gameData;

        int randomPiece             = 0;
        do
        {
            loopCheck++;
            if(loopCheck > loopLimit)
            {
                Debug.LogFormat("loopCheck early exit");
                return false;
            }

            // Checked before each draw, so a board that is already solved returns true before any
            // move.
            if(CheckBoardComplete() == true)
            {
                return true;
            }

            randomPiece             = levelRandomGenerator.RandomInt(gameData.gamePieces.Length);
        }
        while(!IsOnBoard(randomPiece) || !TryMovingPiece(randomPiece));

        return TryRandomMove();
    }

    /// <summary>
    /// A piece left off the board holds no cell of the grid.
    /// </summary>
    public bool IsOnBoard(int pieceIndex)
    {
        // Scans the whole grid, width times height cells, on every call.
        foreach(int cell in gameBoard)
        {
            if(cell == pieceIndex + 1)
            {
                return true;
            }
        }

        return false;
    }

    public bool CheckBoardComplete()
    {
        RushHour_GameData gameData  = MonoBehaviourSingleton<RushHour_GameManager>.Instance.gameData;

        // Solved once the special car's value reaches the last column of its row, e.g. cell [5,
        // specialRow] on a 6-wide grid.
        if(gameBoard[gridWidth-1, gameData.specialRow] == 1)
        {
            Debug.LogFormat("Exit found!");
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reports, without moving anything, whether every cell from just right of the special car to
    /// the grid edge is empty or the car itself. E.g. a car at column 1 with length 2 gives xStart
    /// 3, so columns 3 to 5 are checked.
    /// </summary>
    public bool TryMovingSpecialCar()
    {
        RushHour_GameData gameData  = MonoBehaviourSingleton<RushHour_GameManager>.Instance.gameData;

        int xStart                  = (int)inGamePieces[0].x + (int)gameData.gamePieces[0].x;
        int yStart                  = (int)inGamePieces[0].y;
        bool exitFound              = true;

        for(int x = xStart; x < gridWidth; x++)
        {
            if( gameBoard[x, yStart] != 0 && gameBoard[x, yStart] != 1)
            {
                exitFound           = false;
            }
        }

        Debug.LogFormat("TryMovingSpecailCar {0}", exitFound);

        return exitFound;
    }

    public bool TryMovingPiece(int pieceIndex)
    {
        RushHour_GameData gameData  = MonoBehaviourSingleton<RushHour_GameManager>.Instance.gameData;

        // A piece moves one cell along its own axis: a RandomInt(2) result of 0 becomes -1 and 1
        // stays +1, while the other axis stays 0. Orientation 0 moves along x, orientation 1 along
        // y.
        int     attemptedX          = (int)inGamePieces[pieceIndex].z == 0 ? levelRandomGenerator.RandomInt(2) : 0;
        int     attemptedY          = (int)inGamePieces[pieceIndex].z == 1 ? levelRandomGenerator.RandomInt(2) : 0;
        attemptedX                  = (int)inGamePieces[pieceIndex].z == 0 && attemptedX == 0 ? -1 : attemptedX;
        attemptedY                  = (int)inGamePieces[pieceIndex].z == 1 && attemptedY == 0 ? -1 : attemptedY;

        // Every shifted footprint cell must lie inside the grid and be either empty or already
        // this piece's, which lets a piece slide into cells it partly covers.
        for(int x = 0; x < gameData.gamePieces[pieceIndex].x; x++)
        {
            for(int y = 0; y < gameData.gamePieces[pieceIndex].y; y++)
            {
                int     gridX           = x + attemptedX + (int)inGamePieces[pieceIndex].x;
                int     gridY           = y + attemptedY + (int)inGamePieces[pieceIndex].y;

                if((int)inGamePieces[pieceIndex].z == 1)
                {
                    gridX               = y + attemptedX + (int)inGamePieces[pieceIndex].x;
                    gridY               = x + attemptedY + (int)inGamePieces[pieceIndex].y;
                }

                if(gridX > -1 && gridX < gridWidth && gridY > -1 && gridY < gridHeight)
                {
                    if(gameBoard[gridX, gridY] != 0 && gameBoard[gridX, gridY] != pieceIndex + 1)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        // The stored origin is updated before redrawing, keeping the position array and the grid
        // in step.
        inGamePieces[pieceIndex].x      += attemptedX;
        inGamePieces[pieceIndex].y      += attemptedY;
        PlacePieceOnBoardAtPosition(pieceIndex, inGamePieces[pieceIndex]);

        return true;
    }

    /// <summary>
    /// Logs one row per y value with tab-separated columns, so the output reads in grid
    /// orientation.
    /// </summary>
    public void PrintBoard()
    {
        string      boardStr    = "";
        for(int i = 0; i < gridHeight; i++)
        {
            for(int j = 0; j < gridWidth; j++)
            {
                boardStr        += gameBoard[j,i] +  (j < gridWidth-1 ? "\t" : "");
            }
            boardStr            += "\n";
        }

        Debug.LogFormat("{0}",boardStr);
    }

}
