using UnityEngine;

/// <summary>
/// The best move a look-ahead found: the cell to tap and the blocks it scores.
/// </summary>
public struct BlockGame_BotResult
{
	public int numRemoved;
	public int indexI;
	public int indexJ;
}

/// <summary>
/// Plays the board by itself (a dev tool for tuning levels). Each move builds a BlockGame_BotNode
/// look-ahead maxDepth moves deep without visuals, then taps the cell that scores the most. Bot
/// moves spend no moves and count toward no goals; blocksRemoved on the board manager keeps what
/// the run removed per colour.
/// </summary>
public class BlockGame_Bot : MonoBehaviour
{
	public bool running;
	/// <summary>
	/// Set by DoOneMove: the bot stops after that move instead of the board manager asking for
	/// another.
	/// </summary>
	public bool oneMove;
	public bool moveDone;
	/// <summary>
	/// At the deepest level a plain block scores its group size without being played.
	/// </summary>
	public bool leafEarlyExist = true;
	public int maxDepth = 1;
	public int maxMoves = 20;
	public int numPieces = 5;

	public int boardSeed;
	public int pieceSeed;
	public int startBoardSeed;
	public int startPieceSeed;

	protected int currentMoves;
	protected BlockGame_BotNode rootNode;

	public int GetUniqueBoardSeed()
	{
		return boardSeed;
	}

	public void Play()
	{
		currentMoves = 0;
		oneMove = false;
		running = true;
		DoAnotherMove();
	}

	public void DoOneMove()
	{
		currentMoves = maxMoves - 1;
		oneMove = true;
		running = true;
		DoAnotherMove();
	}

	/// <summary>
	/// The look-ahead runs with visuals off and leaves the board as it found it; the chosen move is
	/// then played with the board's own visual setting.
	/// </summary>
	public void DoAnotherMove()
	{
		BlockGame_BoardManager boardManager = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance;
		if (currentMoves >= maxMoves)
		{
			running = false;
			Debug.LogFormat("Bot played {0} moves on board {1} piece seed {2}: removed {3}", currentMoves, boardSeed, pieceSeed, string.Join(",", boardManager.blocksRemoved));
			return;
		}
		currentMoves++;
		moveDone = false;

		if (rootNode == null)
		{
			rootNode = new BlockGame_BotNode();
			rootNode.Init(0);
		}
		bool showVisual = boardManager.showVisual;
		boardManager.showVisual = false;
		rootNode.ClearAllNodes();
		rootNode.DoMove(maxDepth);
		boardManager.showVisual = showVisual;
		rootNode.DoBestMove(maxDepth, showVisual);
	}

	/// <summary>
	/// A move is done once the board waits for input again.
	/// </summary>
	void Update()
	{
		if (running && !moveDone && MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetBoardState() == BlockGame_BoardManager.BoardState.PlayerInput)
		{
			moveDone = true;
			if (oneMove)
			{
				DoAnotherMove();
			}
		}
	}
}
