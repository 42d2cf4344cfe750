/*
 * Plain data class of bot settings, seeds and move counts; blocksRemoved starts as five zeroed
 * counters.
 */
using UnityEngine;

public class BotServerData {
    public int botVersion;
    public int maxDepth;
    public int boardSeed;
    public int pieceSeed;
    public int numPieces;
    public int currentMoves;
    public int maxPieces;
    public int[] blocksRemoved = new int[5];
}
