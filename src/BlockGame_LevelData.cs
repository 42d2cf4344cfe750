/*
 * Holds one level's settings: board seed, piece seeds, piece count, goals and move limit. A cursor
 * walks the piece seeds in a cycle, and SetCurrentPieceSeed moves it to a given seed.
 */
using UnityEngine;

public class BlockGame_LevelData {

  public int numPieces = 5;
  public int boardSeed;
  public int[] pieceSeeds;
  int currentPieceSeedIndex = 0;
  public BlockGame_BoardGenerator.BoardType boardType;
  public int numMoves = 99;
  public int[] goals;

  /// <summary>
  /// Stores the given arrays themselves, not copies. boardType is not set here.
  /// </summary>
  public void Init(int boardSeedRef, int[] pieceSeedsRef, int numPiecesRef, int[] goalsRef, int numMovesRef) {
    boardSeed = boardSeedRef;
    pieceSeeds = pieceSeedsRef;
    numPieces = numPiecesRef;
    goals = goalsRef;
    numMoves = numMovesRef;
  }

  public void IncrementPieceSeedIndex() {
    // Wraps around, e.g. with 3 seeds index 2 goes to 0. An empty array throws
    // DivideByZeroException.
    currentPieceSeedIndex = (currentPieceSeedIndex + 1) % pieceSeeds.Length;
  }
  public int GetCurrentPieceSeed() {
    return pieceSeeds[currentPieceSeedIndex];
  }
  /// <summary>
  /// Moves to the first matching seed. If the seed is not found, the cursor resets to 0.
  /// </summary>
  public void SetCurrentPieceSeed(int newSeed) {
    currentPieceSeedIndex = 0;
    for (int i = 0; i < pieceSeeds.Length; i++) {
      if (pieceSeeds[i] == newSeed) {
        currentPieceSeedIndex = i;
        return;
      }
    }
  }
}
