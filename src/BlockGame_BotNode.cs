/*
 * Runs an exhaustive look-ahead search over board moves, with one node per depth and a lazily
 * built child for every grid cell. DoMove snapshots the manager's board and seeds, tries a move at
 * each cell, recurses into the child on any removal and restores the snapshot after every cell.
 * GetMostRemoved then walks the recorded counts to find the cell whose move plus best follow-up
 * removes the most, and DoBestMove plays it. ClearAllNodes must come before a fresh search,
 * because children that DoMove skips keep counts from the earlier one, and GetMostRemoved would
 * still add those counts.
 */
using UnityEngine;

public class BlockGame_BotNode {
	/// <summary>
	/// Copy of the manager's first five removal counters, so the manager's array needs at least
	/// five entries.
	/// </summary>
	public int [] blocksRemoved = new int[5];
	private int currentDepth;
	public int[,] blockType;
	public int[,] colorIndex;
    public int boardSeed;
    public int pieceSeed;
	public BlockGame_BotNode[,] nodes;
	public int[,] removed;

	private BlockGame_BotResult result;
	private BlockGame_BotResult tempResult;

	public void Init(int depth)
	{
		currentDepth = depth;
		int blocksWide = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksWide;
		int blocksHigh = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh;
		nodes = new BlockGame_BotNode[blocksWide, blocksHigh];
		blockType = new int[blocksWide, blocksHigh];
		colorIndex = new int[blocksWide, blocksHigh];
		removed = new int[blocksWide, blocksHigh];
	}

	/// <summary>
	/// Both random seeds are captured as well, so LoadBoard also rewinds the board and piece
	/// generators and every trial starts from the same state.
	/// </summary>
	public void SaveBoard()
	{
        boardSeed = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetBoardRandomSeed();
        pieceSeed = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetPieceRandomSeed();

        int blocksWide = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksWide;
		int blocksHigh = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh;
		for(int i = 0; i < blocksWide; ++i)
		{
			for(int j = 0; j < blocksHigh; ++j)
			{
				blockType[i,j] = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocks[i,j].GetBlockType();
				colorIndex[i,j] = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocks[i,j].GetBlockColorIndex();
			}
		}
		for(int i = 0; i < blocksRemoved.Length; ++i)
		{
			blocksRemoved[i] = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksRemoved[i];
		}
    }

	public void LoadBoard()
	{
        MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBoardRandomSeed(boardSeed);
        MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetPieceRandomSeed(pieceSeed);

        int blocksWide = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksWide;
		int blocksHigh = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh;
		for(int i = 0; i < blocksWide; ++i)
		{
			for(int j = 0; j < blocksHigh; ++j)
			{
				// Cells marked notOnMap are skipped, so their saved values are never written back.
				if(MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blockIndices[i,j] != MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.notOnMap)
				{
					MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocks[i,j].Reset(true);
					MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocks[i,j].SetBlockType(blockType[i,j], colorIndex[i,j]);
				}
			}
		}
		for(int i = 0; i < blocksRemoved.Length; ++i)
		{
			MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksRemoved[i] = blocksRemoved[i];
		}
    }

	/// <summary>
	/// Resets this node's best result and every removed count, recursing through all children
	/// already built.
	/// </summary>
	public void ClearAllNodes()
	{
		result.numRemoved = 0;
		result.indexI = 0;
		result.indexJ = 0;

		int blocksWide = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksWide;
		int blocksHigh = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh;
		for(int i = 0; i < blocksWide; ++i)
		{
			for(int j = 0; j < blocksHigh; ++j)
			{
				removed[i,j] = 0;
				if(nodes[i,j] != null)
				{
					nodes[i,j].ClearAllNodes();
				}
			}
		}
	}

	public void DoMove(int maxDepth)
	{
		int blocksWide = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksWide;
		int blocksHigh = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh;

		// Children one level past maxDepth are still created and called, but they return here,
		// which bounds the recursion. With root depth 0 and maxDepth 1, the root and its children
		// search, and the grandchildren stop at once.
		if(currentDepth > maxDepth)
		{
			return;
		}

		result.numRemoved = 0;
		// The snapshot is taken once, and the LoadBoard after each cell restores it. A child's own
		// DoMove leaves the post-move board in place, and this node's LoadBoard then undoes it.
		SaveBoard();
		for(int i = 0; i < blocksWide; ++i)
		{
			for(int j = 0; j < blocksHigh; ++j)
			{
				if(nodes[i,j] == null)
				{
					nodes[i,j] = new BlockGame_BotNode();
					nodes[i,j].Init(currentDepth + 1);
				}
				// This is BotDoMove's leaf flag, not a visual one: at the deepest level a plain block
				// scores its group without being played. The look-ahead runs with the board's
				// showVisual off (BlockGame_Bot.DoAnotherMove).
				bool leaf = (currentDepth == maxDepth);
				int numRemoved = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.BotDoMove(i, j, leaf);
				removed[i,j] = numRemoved;
				if(numRemoved > 0)
				{
					nodes[i,j].DoMove(maxDepth);
					// The strict comparison keeps the first cell in scan order on ties.
					if(numRemoved > result.numRemoved)
					{
						result.indexI = i;
						result.indexJ = j;
						result.numRemoved = numRemoved;
					}
				}
				LoadBoard();
			}
		}
	}

	public void DoBestMove(int maxDepth, bool showVisual)
	{
		result = GetMostRemoved(maxDepth);

        if (showVisual)
        {
            MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.DoPreMove(result.indexI, result.indexJ);
            MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.DoMove(result.indexI, result.indexJ);
        }
        else
        {
            // Passing false means even a plain block is played rather than only scored.
            MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.BotDoMove(result.indexI, result.indexJ, false);
        }
    }

	public BlockGame_BotResult GetMostRemoved(int maxDepth)
	{		
		int blocksWide = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksWide;
		int blocksHigh = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh;

		// Only the count is reset; the indices keep their previous values when no cell removes
		// anything.
		result.numRemoved = 0;
		for(int i = 0; i < blocksWide; ++i)
		{
			for(int j = 0; j < blocksHigh; ++j)
			{
				if(nodes[i,j] != null)
				{
					// A cell scores the larger of its single move and its move plus the child's
					// best total. For example, cell (2,3) removing 4 with a child best of 6 totals
					// 10, which beats cell (1,1) at 7 plus 2.
					if(result.numRemoved < removed[i,j])
					{
						result.numRemoved = removed[i,j];
						result.indexI = i;
						result.indexJ = j;
					}
					if(currentDepth < maxDepth)
					{
						tempResult = nodes[i,j].GetMostRemoved(maxDepth);
						if(tempResult.numRemoved + removed[i,j] > result.numRemoved)
						{
							result.numRemoved = tempResult.numRemoved + removed[i,j]; 
							result.indexI = i;
							result.indexJ = j;
						}
					}
				}
			}
		}
		return result;
	}

	public void PrintRemovedMatrix(int maxDepth)
	{
		int blocksWide = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksWide;
		int blocksHigh = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh;

		if(currentDepth > maxDepth)
		{
			return;
		}

		Debug.LogFormat("currentDepth {0}", currentDepth);
		// Logs one line per row j with each column's count, then recurses into the children whose
		// move removed blocks.
		for(int j = 0; j < blocksHigh; ++j)
		{
			string line = "";
			for(int i = 0; i < blocksWide; ++i)
			{
				line += removed[i,j] + " ";
			}
			Debug.Log(line);
		}

		for(int j = 0; j < blocksHigh; ++j)
		{
			for(int i = 0; i < blocksWide; ++i)
			{
				if(nodes[i,j] != null && (removed[i,j] > 0))
				{
					Debug.LogFormat("Calling PrintRemovedMatrix on {0},{1}", i, j);
					nodes[i,j].PrintRemovedMatrix(maxDepth);
				}
			}
		}
	}
}
