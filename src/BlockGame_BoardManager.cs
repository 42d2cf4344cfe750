/*
 * Runs one board of a tap-to-clear colour block game as a per-frame state machine. CreateBoard and
 * the scaling methods build the grid of block objects and a ring of border tiles one cell wider
 * than the board. LoadLevel and RandomizeBoard fill the grid from the level's map and piece seed,
 * and StartGame enters the drop phase. A tap at PlayerInput goes through DoPreMove and DoMove,
 * which mark a same-colour group or an element's pattern with numbered removal waves. Update then
 * removes wave after wave, spawns and fires elements, shifts columns down with new random blocks,
 * waits for the drop and checks that a move exists before input opens again. All these steps share
 * the block grid, the flood-fill scratch arrays, the wave counter removeCounter and the goal
 * counts, and BotDoMove runs the same loop synchronously for the bot.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Random = System.Random;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using System.Linq;

public class BlockGame_BoardManager : MonoBehaviourSingleton<BlockGame_BoardManager>
{
    #region Declarations

    /// <summary>
    /// blocksWide and blocksHigh size the per-cell arrays when CreateBoard runs, and aStar when
    /// Start runs, so changing them later leaves those arrays at their old size until CreateBoard
    /// runs again.
    /// </summary>
    public int blocksWide = 9;
    public int blocksHigh = 9;
    public int maxPossibleColors = 5;
    /// <summary>
    /// Sentinels stored in blockIndices. notOnMap marks a hole, which IsValidBlock,
    /// MarkBlockForRemoval and RandomizeBoard treat as off the board. needsBlock is the value
    /// ClearBoardMap and CreateBoard write for a cell that holds a block.
    /// </summary>
    [HideInInspector] public int notOnMap = -1;
    [HideInInspector] public int needsBlock = -2;

    /// <summary>
    /// Current phase of the move pipeline. Change it through SetBoardState, because that method
    /// runs the entry work for VisuallyCombineBlocks, DropBlocks and PlayerInput.
    /// </summary>
    protected BoardState boardState;

    /// <summary>
    /// pieceRandom supplies block colours and random booster spots. boardRandom's seed is only read
    /// and set here, through its accessors.
    /// </summary>
    protected RandomManager boardRandom = new RandomManager();
    protected RandomManager pieceRandom = new RandomManager();

    [HideInInspector] public BlockGame_Block[,] blocksBackround;
    [HideInInspector] public BlockGame_Block[,] blocks;
    /// <summary>
    /// Per-cell map value. Only the difference between notOnMap and any other value is tested in
    /// this class.
    /// </summary>
    [HideInInspector] public int[,] blockIndices;
    /// <summary>
    /// Size of the same-colour group each cell belongs to, filled by CalculateBoardChainSizes. It
    /// is 0 for a non-tap element and 1 for a tap element or a lone block. DoMove and the group
    /// fill read it, so it must be recomputed after the board changes and before a tap.
    /// </summary>
    public int[,] blockChainSize;

    /// <summary>
    /// blockFallSpeed is set to blockCombinedSpeed on entering VisuallyCombineBlocks and to 0 on
    /// entering DropBlocks, then grows by blockFallAcceleration per second while blocks drop.
    /// </summary>
    public float blockFallSpeed = 8f;
    public float blockCombinedSpeed = 8f;
    public float blockFallAcceleration = 0.1f;
    public float scaleSpeed = 0.1f;

    public GameObject gameBoard;
    public GameObject borderBoard;
    public GameObject blockBoard;
    public GameObject gridObject;
    public GameObject blocksContainer;
    public GameObject blocksBackgroundContainer;
    Vector3 tempPosition;
    Vector3 tempScale;

    public Vector2 blockSpawnPosition;

    protected float blockZ = 5f;
    protected float blockBackgroundZ = 6f;

    /// <summary>
    /// Block type codes: -1 is an empty cell, 0 a plain coloured block, and elementStartIndex plus
    /// a powerupData index an element. With the value 1, powerup 2 is stored as type 3.
    /// </summary>
    protected int elementStartIndex = 1;
    /// <summary>
    /// The cell of the current move, set by DoPreMove. RemoveBlock does not fire an element on this
    /// cell, because DoMove has already made it act.
    /// </summary>
    protected int selectedIndexI = -1;
    protected int selectedIndexJ = -1;

    protected Vector3 chainVector = new Vector3(0f, 0f, 0f);

    public int movesAddedForMovie;
    public Text movesAddedButtonText;
    public Text movesAddedDescriptionText;

    protected float blockSize = 1f;

    BlockGame_Block sampleBlock;
    BlockGame_Block borderBlock;

    protected BlockGame_BoardGenerator boardGenerator = new BlockGame_BoardGenerator();

    public GameObject gameBoardCanvas;

    /// <summary>
    /// removeCounter is the removal wave being processed: a cell marked with wave n goes when the
    /// counter reaches n. spawnCounter plays the same role for element-spawn marks in the two combo
    /// states.
    /// </summary>
    protected bool okToRemove;
    protected int removeCounter;
    protected int spawnCounter;

    /// <summary>
    /// Scratch storage shared by every CountAndMarkBlockChain call. Each entry of chainQueue is
    /// (column, row, score). aStar keeps the last fill's scores until the next call, and DoMove
    /// relies on that.
    /// </summary>
    protected Queue<Vector3> chainQueue;
    protected int[,] aStar;

    Vector2 resolution;

    /// <summary>
    /// Both arrays are indexed by colour index. LoadLevel sets each goal to the level's count, or
    /// to -1 when the level has none, and RemoveBlock counts a goal down only while it is above 0.
    /// </summary>
    public int[] blocksRemoved = new int[5];
    public int[] blocksGoal = new int[5];
    /// <summary>
    /// Plain blocks removed since the last DoPreMove. BotDoMove returns this count as the move's
    /// score.
    /// </summary>
    protected int numBlocksRemoved;

    /// <summary>
    /// FixNoMoves clears this flag so that the reshuffle does not count towards goals, and
    /// CheckForWhichElementsToSpawn sets it again.
    /// </summary>
    bool countRemovalTowardsGoal = true;

    [HideInInspector] public int totalMoves;
    [HideInInspector] public int continues;

    /// <summary>
    /// Set from the level in LoadLevel. When it reaches 0 at PlayerInput with a goal still open,
    /// SetBoardState sends the game to the out-of-moves screen.
    /// </summary>
    [HideInInspector] public int movesLeft = 99;
    public int extraMoves = 5;

    public Vector3 testBoundsSize = Vector3.zero;

    public BlockGame_LevelData currentLevel;
    [HideInInspector] public int levelIndex;

    public BlockGame_Bot bot;

    public BlockGame_InGame_TopPanel topPanel;
    public BlockGame_InGame_BottomPanel bottomPanel;

    public Text debugText;

    /// <summary>
    /// Written by CalculateBoardChainSizes and read in CheckNoMoves. It is true when the board has
    /// no group of two or more and no tap element.
    /// </summary>
    protected bool noMovesFound;

    public BlockGame_Menu_Notification congratulationsNotification;
    public float congratulationsTimer = 1f;
    protected float congratulationsTimerCurrent;

    public BlockGame_Menu_Notification[] inGameNotifications;
    /// <summary>
    /// Both timer arrays are indexed by NotificationState: slot 0 is Congratulations and slot 1 is
    /// MovesAdded.
    /// </summary>
    public float[] notificationTimer = { 1f, 1f };
    protected float[] notificationTimerCurrent = new float[2];

    /// <summary>
    /// When false, the pipeline does not wait for the combine animation, removal waves or combo
    /// spawn waves, and no effect animations start. The SpawnElements and DropBlocks phases still
    /// wait on FinishedMoving.
    /// </summary>
    public bool showVisual = true;

    public enum BlockRemovalType
    {
        Shrink,
        ShrinkAndSpin,
        Pop,
        Explode,
        None
    }

    /// <summary>
    /// Usual path of a move: PlayerInput, VisuallyCombineBlocks, RemoveBlocks, then
    /// SpawnComboElements and TriggerSpawnedComboElements back to RemoveBlocks when a colour combo
    /// spread elements. Otherwise the move goes on through SpawnElements, ShiftBlocks, DropBlocks
    /// and CheckNoMoves back to PlayerInput.
    /// </summary>
    public enum BoardState
    {
        None,
        StartingGame,
        PlayerInput,
        VisuallyCombineBlocks,
        RemoveBlocks,
        SpawnComboElements,
        TriggerSpawnedComboElements,
        ActivateElements,
        SpawnElements,
        ShiftBlocks,
        DropBlocks,
        CheckNoMoves,
        LevelCompleted
    }

    public ObjectPool<BlockGame_SpecialEffectsAnimation>[] removeElementAnimationPools;

    /// <summary>
    /// PlaceBooster and DoMove use these values as powerupData indices when they add an element, so
    /// the order of this enum must follow powerupData.
    /// </summary>
    public enum BoosterType
    {
        RemoveColumn,
        RemoveRow,
        Remove3x3,
        RemoveAllColor,
        None
    }

    public BoosterType placeBooster = BoosterType.None;

    public enum NotificationState
    {
        Congratulations,
        MovesAdded,
        None
    }

    public enum ElementTrigger
    {
        Tap,
        NearChain,
        Combo
    }

    /// <summary>
    /// Single and ElementOnColor have no case in ElementDoAction, so an element with either pattern
    /// hits only its own cell there.
    /// </summary>
    public enum ElementRemovalPattern
    {
        Single,
        Row,
        Column,
        Square,
        Diamond,
        Cross,
        Color,
        ElementOnColor,
        All
    }

    /// <summary>
    /// Ordered pattern table for one border slot. Get returns the texture index of the first
    /// pattern of the same length as the key whose characters all match, where '?' matches any
    /// character. It returns -1 when nothing matches. Example: key "11 10" fails "10 00" and
    /// matches "?1 10", giving 9.
    /// </summary>
    private class BorderTextureIndex
    {
        public List<string> blocksString = new List<string>();
        public List<int> textureIndex = new List<int>();

        public void Add(string key, int value)
        {
            blocksString.Add(key);
            textureIndex.Add(value);
        }

        public int Get(string key)
        {
            for (int i = 0; i < blocksString.Count; i++)
            {
                string pattern = blocksString[i];
                if (key.Length == pattern.Length)
                {
                    bool matches = true;
                    for (int c = 0; c < key.Length; c++)
                    {
                        if (pattern[c] != '?' && key[c] != pattern[c])
                        {
                            matches = false;
                        }
                    }

                    if (matches)
                    {
                        return textureIndex[i];
                    }
                }
            }

            return -1;
        }
    }

    /// <summary>
    /// Rectangle of neighbour offsets read for one border slot. x and z are the smallest and
    /// largest column offset; y and w are the smallest and largest row offset.
    /// </summary>
    private struct BlockCheck
    {
        public Vector4 blocks;
    }
    #endregion

    public float timerStart;
    public float timerEnd;
    /// <summary>
    /// Hides every notification panel so that only ShowNotification turns them on. It points
    /// currentLevel at the first level until LoadLevel replaces it.
    /// </summary>
    protected override void Awake()
    {
        timerStart = Time.realtimeSinceStartup;

        base.Awake();

        for (int i=0; i<inGameNotifications.Length; i++)
        {
            inGameNotifications[i].animationObject.parentObject.SetActive(false);
        }

        currentLevel = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.levelSet.levels[0];
    }

    protected virtual void Start()
    {
        // The containers are scaled before CreateBoard because CreateBoard takes the cell size
        // from the grid's bounds after this scaling.
        ScaleBlockAndBorderContainers();

        BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
        MonoBehaviourSingleton<SoundManager>.Instance.SetSoundData(gameData.soundData);

        if (chainQueue == null)
        {
            // Each cell joins a group at most once and queues four neighbours, so a 9 by 9 fill
            // queues at most 4 × 81 + 1 = 325 entries, well under the 1024 (0x400) reserved here.
            chainQueue = new Queue<Vector3>(0x400);
        }

        if (aStar == null)
        {
            aStar = new int[blocksWide, blocksHigh];
        }

        for (int indexJ = 0; indexJ < blocksWide; indexJ++)
        {
            for (int indexI = 0; indexI < blocksHigh; indexI++)
            {
                aStar[indexJ, indexI] = -1;
            }
        }

        for (int i = 0; i < blocksRemoved.Length; i++)
        {
            blocksRemoved[i] = 0;
        }

        // Both generators start from the same seed. RandomizeBoard later reseeds pieceRandom from
        // the level.
        boardRandom.Init(41);
        pieceRandom.Init(41);


        boardGenerator.Init();
        CreateBoard(gameData.gameBlock, gameData.border.borderBlock);

        resolution = new Vector2(Screen.width, Screen.height);

        // One pool per powerup animation prefab, each holding one instance per board cell (81 on a
        // 9 by 9 board). The instances are created stopped under the block container, and
        // StartElementSpecialEffectsAnimation draws from these pools.
        removeElementAnimationPools = new ObjectPool<BlockGame_SpecialEffectsAnimation>[gameData.gameElements.powerupAnimations.Length];
        for (int i=0; i< gameData.gameElements.powerupAnimations.Length; i++)
        {
            removeElementAnimationPools[i] = new ObjectPool<BlockGame_SpecialEffectsAnimation>();
            removeElementAnimationPools[i].Allocate(blocksWide * blocksHigh);

            for(int j=0; j< removeElementAnimationPools[i].Size(); j++)
            {
                var pooledObject = removeElementAnimationPools[i].GetByIndex(j);
                pooledObject.value = Instantiate(gameData.gameElements.powerupAnimations[i]);
                pooledObject.value.transform.SetParent(blocksContainer.transform);
                pooledObject.value.StopAnimating();
            }
        }

        // The board stays hidden until ShowGameBoard is called.
        HideGameBoard();

        timerEnd = Time.realtimeSinceStartup;
        Debug.LogFormat("BlockGame_BoardManager startup time = {0}", timerEnd - timerStart);

        movesAddedButtonText.text = "+"+movesAddedForMovie+" moves";
        movesAddedDescriptionText.text = "Add " + movesAddedForMovie + " moves to continue";
    }

    public void HideGameBoard()
    {
        if (gameBoard.activeSelf)
        {
            gameBoard.SetActive(false);
        }

        if (borderBoard.activeSelf)
        {
            borderBoard.SetActive(false);
        }

        if (blockBoard.activeSelf)
        {
            blockBoard.SetActive(false);
        }

        if (topPanel.gameObject.activeSelf)
        {
            topPanel.gameObject.SetActive(false);
        }

        if (bottomPanel.gameObject.activeSelf)
        {
            bottomPanel.gameObject.SetActive(false);
        }
    }

    public void ShowGameBoard()
    {
        if (gameBoard.activeSelf == false)
        {
            gameBoard.SetActive(true);
        }

        if (borderBoard.activeSelf == false)
        {
            borderBoard.SetActive(true);
        }

        if (blockBoard.activeSelf == false)
        {
            blockBoard.SetActive(true);
        }

        if (topPanel.gameObject.activeSelf == false)
        {
            topPanel.gameObject.SetActive(true);
        }

        if (bottomPanel.gameObject.activeSelf == false)
        {
            bottomPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The entry work runs only on a real change, so setting the current state again does nothing.
    /// Entering DropBlocks recomputes group sizes, which also decides noMovesFound for
    /// CheckNoMoves. Entering PlayerInput resets per-turn values, restarts waves at 1, and ends the
    /// level when goals are met or no moves are left.
    /// </summary>
    public void SetBoardState(BoardState newBoardState)
    {
        if (newBoardState != boardState)
        {
            boardState = newBoardState;

            if (boardState == BlockGame_BoardManager.BoardState.VisuallyCombineBlocks)
            {
                blockFallSpeed = blockCombinedSpeed;
            }

            if (boardState == BlockGame_BoardManager.BoardState.DropBlocks)
            {
                blockFallSpeed = 0f;
                CalculateBoardChainSizes();

                if (showVisual)
                {
                    ShowPowerupHint();
                }
            }

            if (boardState == BoardState.PlayerInput)
            {
                for (int i = 0; i < blocksWide; i++)
                {
                    for (int j = 0; j < blocksHigh; j++)
                    {
                        blocks[i, j].ResetTurnValues();
                    }
                }

                removeCounter = 1;

                // A goal of -1 (none set) or 0 (collected) counts as done. Example: {0,-1,3,-1,-1}
                // is not complete because colour 2 still needs 3 blocks.
                bool goalComplete = true;
                for (int i = 0; i < blocksGoal.Length; i++)
                {
                    if (blocksGoal[i] > 0)
                    {
                        goalComplete = false;
                    }
                }

                if (goalComplete)
                {
                    // ShowCongratulationsNotification calls back into
                    // SetBoardState(LevelCompleted). The nested change works because boardState
                    // already holds PlayerInput at this point.
                    ShowCongratulationsNotification();
                }
                else if (movesLeft <= 0)
                {
                    MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GoToOutOfMoves();
                }
            }
        }
    }

    public void ShowCongratulationsNotification()
    {
        BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
        int numStars = GetNumStarsForMovesLeft();
        // numStars runs from 1 to 3, so the congratulation text array needs at least three
        // entries.
        congratulationsNotification.SetNotificationText(gameData.gameText.levelFinishedCongratulations[numStars - 1]);
        SetBoardState(BoardState.LevelCompleted);
        ShowNotification(NotificationState.Congratulations);
    }

    public void ShowNotification(NotificationState notificationState)
    {
        inGameNotifications[(int)notificationState].animationObject.parentObject.SetActive(true);
        
        notificationTimerCurrent[(int)notificationState] = notificationTimer[(int)notificationState];
        inGameNotifications[(int)notificationState].PlayEnterAnimation();
    }

    /// <summary>
    /// Example: 7 or more moves left give 3 stars, 4 to 6 give 2, and fewer than 4 give 1.
    /// </summary>
    public int GetNumStarsForMovesLeft()
    {
        int numStars = 1;
        if (movesLeft >= 7)
        {
            numStars = 3;
        }
        else if (movesLeft >= 4)
        {
            numStars = 2;
        }
        return numStars;
    }

    public BoardState GetBoardState()
    {
        return this.boardState;
    }

    public float GetBlockSize()
    {
        return this.blockSize;
    }

    public int GetElementStartIndex()
    {
        return elementStartIndex;
    }

    public int numStartBoostersFromAd=3;

    /// <summary>
    /// Each successful AddRandomBoosterToBoard counts towards num. A failed random try is simply
    /// repeated.
    /// </summary>
    public void AddStartBoosterToBoard(int num)
    {
        int numAdded = 0;
        while (true)
        {
            if (AddRandomBoosterToBoard())
            {
                numAdded++;
                if (numAdded == num)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A random cell gets a random powerup only if it is a plain block and none of its four
    /// neighbours holds an element. Otherwise the try returns false. Both draws come from
    /// pieceRandom, the generator GetNextBlockColor also uses.
    /// </summary>
    public bool AddRandomBoosterToBoard()
    {
        // add a random booster at a valid place on the board
        Queue<Vector2> tileNeighbors = new Queue<Vector2>();

        RandomManager rm = pieceRandom;
        int x = rm.RandomInt(blocksWide);
        int y = rm.RandomInt(blocksHigh);

        bool boosterAdjacent = false;
        tileNeighbors.Enqueue(new Vector2(x - 1, y));
        tileNeighbors.Enqueue(new Vector2(x + 1, y));
        tileNeighbors.Enqueue(new Vector2(x, y - 1));
        tileNeighbors.Enqueue(new Vector2(x, y + 1));
        while (tileNeighbors.Count > 0)
        {
            Vector2 point = tileNeighbors.Dequeue();
            // IsValidBlock skips neighbours that are off the board or on holes.
            if (IsValidBlock((int)point.x, (int)point.y))
            {
                if (blocks[(int)point.x, (int)point.y].GetBlockType() >= elementStartIndex)
                {
                    boosterAdjacent = true;
                    break;
                }
            }
        }

        if (!boosterAdjacent)
        {
            if (IsValidBlock(x, y))
            {
                if (blocks[x, y].GetBlockType() == 0)
                {
                    BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
                    int randIndex = rm.RandomInt(gameData.powerupData.Length);
                    AddElementToBoard(x, y, randIndex);
                    blocks[x, y].SpawnElement();
                    return true;
                }
            }
        }

        return false;
    }

    public void AddElementToBoard(int indexI, int indexJ, int elementIndex)
    {
        blocks[indexI, indexJ].SetElementSpawnType(elementIndex + elementStartIndex);
    }

    /// <summary>
    /// Puts the booster chosen in the bottom panel on a plain block and spends one; the panel goes
    /// back to choosing. Any other cell leaves the choice as it is.
    /// </summary>
    public void PlaceBooster(int indexI, int indexJ)
    {
        if (blocks[indexI, indexJ].GetBlockType() == 0)
        {
            AddElementToBoard(indexI, indexJ, (int)placeBooster);
            blocks[indexI, indexJ].SpawnElement();
            MonoBehaviourSingleton<BlockGame_GameManager>.Instance.DecrementBooster((int)placeBooster);
            bottomPanel.UpdateBoosterText();
            bottomPanel.GoToBoosterSelection();
            // Group sizes and hints are recomputed because the new element splits the group it sat
            // in and carries a hint of its own.
            CalculateBoardChainSizes();
            ShowPowerupHint();
        }
    }

    public void LoadStartGameWithBooster()
    {
        // LoadStartGame has already entered DropBlocks, which computed group sizes and hints
        // before the boosters existed. That is why both are computed again after the boosters are
        // added.
        LoadStartGame();
        AddStartBoosterToBoard(numStartBoostersFromAd);
        CalculateBoardChainSizes();
        ShowPowerupHint();

        Singleton<BlockGame_Analytics>.Instance.SendLevelEventData("Start with boosters");
    }

    public void LoadStartGame()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("menu select");

        StartGame();

        // start background music
        MonoBehaviourSingleton<BlockGame_MusicController>.Instance.PlayInGameMusic(MonoBehaviourSingleton<BlockGame_GameManager>.Instance.changeInGameMusic);
        MonoBehaviourSingleton<BlockGame_GameManager>.Instance.SetGameState(BlockGame_GameManager.GameState.InGame);
    }

    public virtual void StartGame()
    {
        // scale so blocks are 1 unit wide
        ScaleBlocksInBoard();

        MonoBehaviourSingleton<BlockGame_LevelScroll>.Instance.HideMapButtons(true);

        topPanel.InitGoals();

        SetBoardState(BoardState.DropBlocks);

        // Levels at index 0 to 9 hide the boosters; from index 10 the panel opens on booster
        // selection.
        if (levelIndex < 10)
        {
            bottomPanel.HideBoosters();
        }
        else
        {
            bottomPanel.GoToBoosterSelection();
        }
    }

    public void DecrementMoves()
    {
        // Moves played by the bot leave movesLeft and totalMoves untouched.
        if (bot.running == false)
        {
            movesLeft--;
            totalMoves++;
            topPanel.UpdateMoves();
        }
    }

    [ContextMenu("AddMoreMoves")]
    public void AddMoreMoves()
    {
    }

    private void onAppLovinEventReceived(string ev)
    {
        // An approved reward while out of moves adds extraMoves, counts one continue and puts the
        // game back in play.
        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            if (MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GetGameState() == BlockGame_GameManager.GameState.OutOfMoves)
            {
                movesLeft += extraMoves;
                continues++;
                topPanel.UpdateMoves();
                MonoBehaviourSingleton<BlockGame_GameManager>.Instance.SetGameState(BlockGame_GameManager.GameState.InGame);
            }
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
            movesLeft += 2;
            topPanel.UpdateMoves();
            MonoBehaviourSingleton<BlockGame_GameManager>.Instance.SetGameState(BlockGame_GameManager.GameState.InGame);
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
            movesLeft += 3;
            topPanel.UpdateMoves();
            MonoBehaviourSingleton<BlockGame_GameManager>.Instance.SetGameState(BlockGame_GameManager.GameState.InGame);
        }
    }

    public void SetLevelIndex(int newLevelIndex)
    {
        levelIndex = newLevelIndex;
    }

    public void LoadLevel()
    {
        // The level index must be set first with SetLevelIndex. The steps run in this order
        // because RandomizeBoard reads the map that GenerateBoard writes.
        currentLevel = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.levelSet.levels[levelIndex];
        movesLeft = currentLevel.numMoves;

        totalMoves = 0;
        continues = 0;

        for (int i = 0; i < blocksRemoved.Length; i++)
        {
            blocksRemoved[i] = 0;
        }

        for (int i = 0; i < blocksGoal.Length; i++)
        {
            // Example: level goals {10,0,5,0,0} become {10,-1,5,-1,-1}. currentLevel.goals needs
            // at least as many entries as blocksGoal (5).
            blocksGoal[i] = currentLevel.goals[i] > 0 ? currentLevel.goals[i] : -1;
        }

        boardGenerator.GenerateBoard();
        RandomizeBoard();
    }

    /// <summary>
    /// Each frame runs the branch for the current state. A branch that changes state lets a later
    /// branch run in the same frame; for example, ShiftBlocks hands over to DropBlocks, whose
    /// branch follows at once.
    /// </summary>
    public virtual void Update()
    {
        // check for resize changes
        if (!Mathf.Approximately(resolution.x, Screen.width) || !Mathf.Approximately(resolution.y, Screen.height))
        {
            resolution.x = Screen.width;
            resolution.y = Screen.height;
        }



        // Waits until every non-empty block has finished its combine movement. With showVisual
        // off, the wait is skipped.
        if (boardState == BlockGame_BoardManager.BoardState.VisuallyCombineBlocks)
        {
            bool visualCombineDone = true;

            if (showVisual)
            {
                for (int indexJ = 0; indexJ < blocksWide; indexJ++)
                {
                    for (int indexI = 0; indexI < blocksHigh; indexI++)
                    {
                        if (blocks[indexJ, indexI].GetBlockType() > -1)
                        {
                            if (!blocks[indexJ, indexI].FinishedMoving())
                            {
                                visualCombineDone = false;
                            }
                        }
                    }
                }
            }

            if (visualCombineDone)
            {
                SetBoardState(BlockGame_BoardManager.BoardState.RemoveBlocks);
            }
        }

        if (boardState == BlockGame_BoardManager.BoardState.RemoveBlocks)
        {
            bool blocksStillRemoving = false;

            // minCounter finds the lowest wave still marked; 1000 stands for none found.
            int minCounter = 1000;

            for (int indexJ = 0; indexJ < blocksWide; indexJ++)
            {
                for (int indexI = 0; indexI < blocksHigh; indexI++)
                {
                    BlockGame_Block currentBlock = blocks[indexJ, indexI];
                    if (currentBlock.GetBlockType() > -1)
                    {
                        if (currentBlock.IsMarkedForRemoval() > 0)
                        {
                            blocksStillRemoving = true;

                            if (currentBlock.IsMarkedForRemoval() < minCounter)
                            {
                                minCounter = currentBlock.IsMarkedForRemoval();
                            }
                        }

                        // A mark above 1 but below the current wave means a wave was passed while
                        // cells were still in it. The case is logged and Debug.Break pauses the
                        // editor.
                        if (currentBlock.GetBlockType() > -1 && currentBlock.IsMarkedForRemoval() > 1 && currentBlock.IsMarkedForRemoval() < removeCounter)
                        {
                            Debug.LogErrorFormat("block {0},{1} is marked for removal {2} but counter {3} has passed it",
                                indexJ, indexI, currentBlock.IsMarkedForRemoval(), removeCounter);
                            Debug.Break();
                        }
                    }
                }
            }

            // Jumps over empty waves. With the counter at 2 and the lowest remaining mark at 5, it
            // moves straight to 5.
            if (minCounter < 1000 && minCounter > removeCounter)
            {
                removeCounter = minCounter;
            }

            // When no marks remain, the pipeline still waits for the remove animations to end.
            if (blocksStillRemoving == false)
            {
                for (int indexJ = 0; indexJ < blocksWide; indexJ++)
                {
                    for (int indexI = 0; indexI < blocksHigh; indexI++)
                    {
                        if (blocks[indexJ, indexI].PlayingRemoveAnimation())
                        {
                            blocksStillRemoving = true;
                        }
                    }
                }
            }

            if (blocksStillRemoving == false)
            {
                CheckForWhichElementsToSpawn();
            }
            else
            {
                // Passes repeat until one removes nothing. An element fired by RemoveBlock can
                // mark more cells in the same wave, including its own cell at distance 0.
                bool removeDone = false;
                while (removeDone == false)
                {
                    removeDone = UpdateRemoveBlocks(removeCounter);
                }

                // With visuals, one wave goes per frame, so a removal ripples outward; the loop
                // below pauses the editor if a cell of this wave survived. Without visuals, the
                // first pass took every marked cell, so spawning follows at once.
                if (showVisual)
                {
                    for (int indexJ = 0; indexJ < blocksWide; indexJ++)
                    {
                        for (int indexI = 0; indexI < blocksHigh; indexI++)
                        {
                            if (blocks[indexJ, indexI].GetBlockType() > -1)
                            {
                                if (blocks[indexJ, indexI].IsMarkedForRemoval() == removeCounter)
                                {
                                    Debug.Break();
                                }
                            }
                        }
                    }

                    removeCounter++;
                }
                else
                {
                    CheckForWhichElementsToSpawn();
                }
            }
        }

        if (boardState == BlockGame_BoardManager.BoardState.SpawnComboElements)
        {
            // Each frame, cells whose spawn mark equals spawnCounter spawn their element. The
            // state ends once no marked spawn is left and spawnCounter has passed 1.
            bool foundNextSpawn = false;

            for (int indexJ = 0; indexJ < blocksWide; indexJ++)
            {
                for (int indexI = 0; indexI < blocksHigh; indexI++)
                {
                    if (blocks[indexJ, indexI].GetElementSpawnType() > -1)
                    {
                        if (blocks[indexJ, indexI].IsMarkedForElementSpawn() == spawnCounter)
                        {
                            blocks[indexJ, indexI].SpawnElement();
                        }

                        if (blocks[indexJ, indexI].GetElementSpawnType() > -1 && blocks[indexJ, indexI].IsMarkedForElementSpawn() > -1)
                        {
                            foundNextSpawn = true;
                        }
                    }
                }
            }

            if (foundNextSpawn == false && spawnCounter > 1)
            {
                SetBoardState(BlockGame_BoardManager.BoardState.TriggerSpawnedComboElements);
                spawnCounter = 0;
            }
            else
            {
                spawnCounter++;
            }
        }

        // Spawned elements fire in the same distance order as they spawned. Each clears its mark
        // and acts from wave 1. With showVisual off, every marked cell fires in the first frame,
        // and RemoveBlocks then clears what they marked.
        if (boardState == BlockGame_BoardManager.BoardState.TriggerSpawnedComboElements)
        {
            bool foundNextSpawn = false;

            for (int indexJ = 0; indexJ < blocksWide; indexJ++)
            {
                for (int indexI = 0; indexI < blocksHigh; indexI++)
                {
                    if (blocks[indexJ, indexI].IsMarkedForElementSpawn() == spawnCounter || (blocks[indexJ, indexI].IsMarkedForElementSpawn() > -1 && showVisual == false))
                    {
                        blocks[indexJ, indexI].MarkForElementSpawn(-1, false);
                        ElementDoAction(indexJ, indexI, 1, false);

                        // The fired elements mark cells from wave 1 plus their distance, so the
                        // wave counter restarts at 1 to reach them.
                        removeCounter = 1;
                    }

                    if (blocks[indexJ, indexI].IsMarkedForElementSpawn() > -1)
                    {
                        foundNextSpawn = true;
                    }
                }
            }

            if (foundNextSpawn == false && spawnCounter > 1)
            {
                SetBoardState(BlockGame_BoardManager.BoardState.RemoveBlocks);
                spawnCounter = 0;
            }
            else
            {
                spawnCounter++;
            }
        }

        if (boardState == BlockGame_BoardManager.BoardState.SpawnElements)
        {
            // Pending spawn types, such as the powerup DoMove left on the tapped cell, become
            // elements here. Blocks that have finished moving snap back to their slot.
            UpdateSpawnElements();

            bool finishedSpawn = true;
            for (int indexJ = 0; indexJ < blocksWide; indexJ++)
            {
                for (int indexI = 0; indexI < blocksHigh; indexI++)
                {
                    if (blocks[indexJ, indexI].GetBlockType() > -1)
                    {
                        if (blocks[indexJ, indexI].FinishedMoving())
                        {
                            blocks[indexJ, indexI].ResetLocation();
                        }
                        else
                        {
                            finishedSpawn = false;
                        }
                    }
                }
            }

            if (finishedSpawn)
            {
                SetBoardState(BlockGame_BoardManager.BoardState.ShiftBlocks);
            }
        }

        if (boardState == BlockGame_BoardManager.BoardState.ShiftBlocks)
        {
            // Runs in a single frame.
            UpdateShiftBlocks();

            SetBoardState(BlockGame_BoardManager.BoardState.DropBlocks);
        }

        if (boardState == BlockGame_BoardManager.BoardState.DropBlocks)
        {
            // The speed was set to 0 on entering DropBlocks and grows each frame while blocks
            // fall.
            blockFallSpeed += blockFallAcceleration * Time.deltaTime;

            bool finishedSpawn = true;
            for (int indexJ = 0; indexJ < blocksWide; indexJ++)
            {
                for (int indexI = 0; indexI < blocksHigh; indexI++)
                {
                    if (blocks[indexJ, indexI].GetBlockType() > -1)
                    {
                        if (!blocks[indexJ, indexI].FinishedMoving())
                        {
                            finishedSpawn = false;
                        }
                    }
                }
            }

            if (finishedSpawn)
            {
                SetBoardState(BlockGame_BoardManager.BoardState.CheckNoMoves);
            }
        }

        if (boardState == BlockGame_BoardManager.BoardState.CheckNoMoves)
        {
            // FixNoMoves starts removing every plain block, so the board refills and the pipeline
            // returns here for another check.
            if (noMovesFound)
            {
                MonoBehaviourSingleton<BlockGame_GameManager>.Instance.ShowNoMovesPossiblePopup(true);
                FixNoMoves();
            }
            else
            {
                SetBoardState(BlockGame_BoardManager.BoardState.PlayerInput);
                MonoBehaviourSingleton<BlockGame_GameManager>.Instance.ShowNoMovesPossiblePopup(false);
            }
        }

        if(boardState == BlockGame_BoardManager.BoardState.LevelCompleted)
        {
            if (congratulationsTimerCurrent > 0f)
            {
                congratulationsTimerCurrent -= Time.deltaTime;
                if (congratulationsTimerCurrent <= 0d)
                {
                    congratulationsNotification.PlayExitAnimation();
                }
            }

            UpdateNotificationTimer(NotificationState.Congratulations);
        }

        if (boardState == BlockGame_BoardManager.BoardState.PlayerInput)
        {
            if (bot.running)
            {
                if (bot.oneMove == false)
                {
                    if (bot.moveDone)
                    {
                        bot.DoAnotherMove();
                    }
                }
            }

            UpdateNotificationTimer(NotificationState.MovesAdded);

            // A tap on the board plays the cell under it.
            if (Input.GetMouseButtonDown(0) && bot.running == false
                && MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GetGameState() == BlockGame_GameManager.GameState.InGame
                && MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GameBoardInputOK())
            {
                // Maps the tap to a cell. It offsets the local point by half the grid, divides by
                // one cell (grid height over blocksHigh, used for both axes), and flips the row so
                // 0 is the top. Example: a 9 by 9 grid 9 units high with a tap at (-4.2, 4.2)
                // gives column floor(0.3) = 0 and row 8 - floor(8.7) = 0.
                Vector2 gridBounds = GetGridBounds();
                Vector3 tap = blocksContainer.transform.InverseTransformPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                int indexI = Mathf.FloorToInt((tap.x + gridBounds.x / 2f) / (gridBounds.y / blocksHigh));
                int indexJ = blocksHigh - 1 - Mathf.FloorToInt((tap.y + gridBounds.y / 2f) / (gridBounds.y / blocksHigh));
                // A booster chosen in the bottom panel takes the tap; otherwise the tap plays a
                // move. A tap outside the board does nothing.
                placeBooster = bottomPanel.GetBoosterType();
                if (IndicesInBoard(indexI, indexJ) && placeBooster != BoosterType.None)
                {
                    PlaceBooster(indexI, indexJ);
                }
                else if (IndicesInBoard(indexI, indexJ))
                {
                    DoPreMove(indexI, indexJ);
                    DoMove(indexI, indexJ);
                }
            }
        }
    }

    /// <summary>
    /// The exit animation starts in the frame the timer drops to 0 or below. After that the timer
    /// stays at or below 0, so the animation plays once per ShowNotification.
    /// </summary>
    public void UpdateNotificationTimer(NotificationState notificationState)
    {
        if (notificationTimerCurrent[(int)notificationState] > 0f)
        {
            notificationTimerCurrent[(int)notificationState] -= Time.deltaTime;
            if (notificationTimerCurrent[(int)notificationState] <= 0d)
            {
                inGameNotifications[(int)notificationState].PlayExitAnimation();
            }
        }
    }

    /// <summary>
    /// Takes the combo path when any cell carries an element-spawn mark, as CombineElements sets
    /// for a colour combo; otherwise it goes to plain spawning and refill. Either way, goal
    /// counting is switched back on.
    /// </summary>
    public void CheckForWhichElementsToSpawn()
    {
        bool foundElementToSpawn = false;
        for (int indexJ = 0; indexJ < blocksWide; indexJ++)
        {
            for (int indexI = 0; indexI < blocksHigh; indexI++)
            {
                if (blocks[indexJ, indexI].IsMarkedForElementSpawn() > -1)
                {
                    foundElementToSpawn = true;
                }
            }
        }

        if (foundElementToSpawn)
        {
            SetBoardState(BlockGame_BoardManager.BoardState.SpawnComboElements);
            spawnCounter = 0;
            countRemovalTowardsGoal = true;
        }
        else
        {
            SetBoardState(BlockGame_BoardManager.BoardState.SpawnElements);
            countRemovalTowardsGoal = true;
        }
    }

    /// <summary>
    /// Visits columns left to right and rows bottom to top. Without visuals, every marked cell is
    /// removed whatever its wave. Returns true when the pass removed nothing.
    /// </summary>
    public bool UpdateRemoveBlocks(int removeCounter)
    {
        bool removeDone = true;

        for (int indexJ = 0; indexJ < blocksWide; indexJ++)
        {
            for (int indexI = blocksHigh - 1; indexI > -1; indexI--)
            {
                if (blocks[indexJ, indexI].IsMarkedForRemoval() == removeCounter || (blocks[indexJ, indexI].IsMarkedForRemoval() > -1 && showVisual == false))
                {
                    RemoveBlock(indexJ, indexI, true);

                    removeDone = false;
                }
            }
        }

        return removeDone;
    }

    public void UpdateSpawnElements()
    {

        for (int indexJ = 0; indexJ < blocksWide; indexJ++)
        {
            for (int indexI = 0; indexI < blocksHigh; indexI++)
            {
                if (blocks[indexJ, indexI].GetElementSpawnType() > -1)
                {
                    blocks[indexJ, indexI].SpawnElement();
                }
            }
        }
    }

    /// <summary>
    /// Scans each column top to bottom and shifts the part above each cleared cell down by one. Two
    /// cleared cells in a column therefore give two shifts and two new blocks at the top.
    /// </summary>
    public void UpdateShiftBlocks()
    {
        for (int indexJ = 0; indexJ < blocksWide; indexJ++)
        {
            for (int indexI = 0; indexI < blocksHigh; indexI++)
            {
                if (blocks[indexJ, indexI].GetBlockType() > -1 && blocks[indexJ, indexI].NeedsToBeMoved())
                {
                    ShiftBlocks(indexJ, indexI);
                }
            }
        }
    }

    /// <summary>
    /// Leaves the grid object active. Its renderer's world size drives the cell size, the tap
    /// mapping and the block scaling.
    /// </summary>
    public Vector2 GetGridBounds()
    {
        if (gridObject.activeSelf == false)
        {
            gridObject.SetActive(true);
        }

        return (Vector2)gridObject.GetComponent<SpriteRenderer>().bounds.size;
    }

    public BlockGame_Block CloneBlock()
    {
        return Instantiate(sampleBlock);
    }

    /// <summary>
    /// -1 (empty) has no sprite. Elements pick a sprite through their powerupData sprite index
    /// list; tintable pieces all share sprite 0.
    /// </summary>
    public virtual Sprite GetSpriteForBlockIndex(int blockIndex, int spriteIndex)
    {
        if (blockIndex < 0)
        {
            return null;
        }

        BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;

        // elements
        if (blockIndex >= elementStartIndex)
        {

            int elementType = blockIndex - elementStartIndex;
            int spriteElementIndex = gameData.powerupData[elementType].spriteIndices[spriteIndex];
            return gameData.gameElements.sprites[spriteElementIndex];
        }
        else
        {
            // block colors
            if (gameData.gamePieces.tintable)
                return gameData.gamePieces.sprites[0];
            else
                return gameData.gamePieces.sprites[blockIndex];
        }
    }

    public Sprite GetElementAnimationFrame(int blockIndex, int frameIndex)
    {
        BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;

        return null;

    }

    // Gets board ready
    public void ClearBoardMap()
    {
        for (int i = 0; i < blocksWide; i++)
        {
            for (int j = 0; j < blocksHigh; j++)
            {
                blockIndices[i, j] = needsBlock;
            }
        }
    }

    /// <summary>
    /// Walks a ring one cell wider than the board. Inner cells get a block, and every cell, the
    /// ring included, gets a background tile. Rows are flipped with j = blocksHigh - 1 - jj, and
    /// backgrounds are stored one cell in, so loop cell (-1, -1) lands at blocksBackround[0,
    /// blocksHigh + 1].
    /// </summary>
    public void CreateBoard(BlockGame_Block sampleBlockRef, BlockGame_Block borderBlockRef)
    {
        Vector2 boardSize = GetGridBounds();

        Debug.Log("CreateBoard() boardSize " + boardSize.ToString("F4"));

        sampleBlock = sampleBlockRef;
        borderBlock = borderBlockRef;
        // Cell size in world units is the grid width over the columns; for example, 5.4 / 9 = 0.6.
        blockSize = boardSize.x / blocksWide;

        blockIndices = new int[blocksWide, blocksHigh];
        blockChainSize = new int[blocksWide, blocksHigh];
        blocks = new BlockGame_Block[blocksWide, blocksHigh];
        blocksBackround = new BlockGame_Block[blocksWide + 2, blocksHigh + 2];

        for (int ii = -1; ii < blocksWide + 1; ii++)
        {
            for (int jj = -1; jj < blocksHigh+1; jj++)
            {
                int i = ii;
                int j = blocksHigh - 1 - jj;

                if (IndicesInBoard(ii, jj))
                {
                    blockIndices[i, j] = needsBlock;

                    BlockGame_Block block = CloneBlock();
                    block.ScaleBlock(new Vector3(1f, 1f, 1f), 1f);
                    block.transform.SetParent(blocksContainer.transform);
                    block.ScaleBlock(new Vector3(1f, 1f, 1f), 1f);

                    blocks[i, j] = block;
                }

                tempPosition.z = blockBackgroundZ;

                BlockGame_Block backBlock = Instantiate(borderBlock);
                backBlock.ScaleBlock(new Vector3(1f, 1f, 1f), 1f);
                backBlock.transform.SetParent(blocksBackgroundContainer.transform);

                BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
                backBlock.GetSpriteRenderer().sprite = gameData.borderSprite;

                blocksBackround[i + 1, j + 1] = backBlock;
            }
        }

        ScaleBlocksInBoard();
    }

    /// <summary>
    /// Puts each block and background at its slot. Block z is blockBackgroundZ minus the row
    /// counted from the bottom, so with blockBackgroundZ at 6 the bottom row sits at 6 and the top
    /// of nine rows at -2. Backgrounds stay at 6.
    /// </summary>
    public void PositionBlocksOnBoard()
    {
        for (int ii = -1; ii < blocksWide + 1; ii++)
        {
            for (int jj = -1; jj < blocksHigh + 1; jj++)
            {
                int i = ii;
                int j = blocksHigh - 1 - jj;

                if (IndicesInBoard(ii, jj))
                {
                    BlockGame_Block block = blocks[i, j];
                    block.SetIndices(i,j);
                    block.SetZPosition(blockBackgroundZ - jj);
                    block.SetLocationByIndex(i,j); 
                    block.SetTargetByIndex(i,j);
                }

                BlockGame_Block blockBackground = blocksBackround[i + 1, j + 1];
                blockBackground.SetIndices(i,j);
                blockBackground.SetZPosition(blockBackgroundZ);
                blockBackground.SetLocationByIndex(i,j);
                blockBackground.SetTargetByIndex(i,j);
            }
        }
    }

    /// <summary>
    /// Fills every cell on the map with a colour drawn from the level's current piece seed, empties
    /// the cells off the map and sets the border around them.
    /// </summary>
    public virtual void RandomizeBoard()
    {
        pieceRandom.SetSeed(currentLevel.GetCurrentPieceSeed());
        for (int i = 0; i < blocksWide; i++)
        {
            for (int j = 0; j < blocksHigh; j++)
            {
                blocks[i, j].Reset(true);
                // A hole becomes an empty cell with type and colour -1. Every other cell is a
                // plain block and takes one colour draw, so the colours depend on the map as well
                // as on the seed. GenerateBoard must have filled blockIndices first.
                bool onMap = blockIndices[i, j] != notOnMap;
                blocks[i, j].SetBlockType(onMap ? 0 : -1, onMap ? GetNextBlockColor() : -1);
            }
        }
        GenerateBorder9Piece();
    }

    /// <summary>
    /// Covers the outer ring as well, because the border tiles sit around the board.
    /// </summary>
    public void GenerateBorder9Piece()
    {

        for (int i = -1; i < blocksWide + 1; i++)
        {
            for (int j = -1; j < blocksHigh + 1; j++)
            {
                GenerateBlockBorder9Piece(i, j);
            }
        }
    }

    /// <summary>
    /// Writes outside the board are ignored.
    /// </summary>
    public void SetBlockIndices(int indexI, int indexJ, int value)
    {
        if (indexI < 0 || indexI >= blocksWide || indexJ < 0 || indexJ >= blocksHigh)
        {
            return;
        }

        blockIndices[indexI, indexJ] = value;
    }

    /// <summary>
    /// Fills the nine shader slots of one background tile. A board cell gets 16 in every slot, and
    /// a tile with no board cell in its 3 by 3 neighbourhood keeps -1 in every slot. Any other tile
    /// picks a texture index per slot from the neighbours that slot touches.
    /// </summary>
    public void GenerateBlockBorder9Piece(int indexI, int indexJ)
    {

        BlockGame_Block border = blocksBackround[indexI + 1, indexJ + 1];

        float[] borderIndices = { -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f, -1f };

        for (int i = 0; i < 9; i++)
        {
            borderIndices[i] = -1f;
        }

        if (IsValidBlock(indexI, indexJ))
        {
            for (int i = 0; i < 9; i++)
            {
                borderIndices[i] = 16f;
            }
        }
        else
        {
            bool noneFound = true;
            for (int i = -1; i < 2; i++)
            {
                for (int j = -1; j < 2; j++)
                {
                    int targetI = indexI + i;
                    int targetJ = indexJ + j;

                    if (IsValidBlock(targetI, targetJ))
                    {
                        noneFound = false;
                    }
                }
            }

            if (!noneFound)
            {

                BlockCheck[] blockCheck = new BlockCheck[8];
                BorderTextureIndex[] borderTextureIndices = new BorderTextureIndex[8];

                for (int i = 0; i < 8; i++)
                {
                    blockCheck[i] = new BlockCheck();
                    borderTextureIndices[i] = new BorderTextureIndex();
                }

                // Table of all possible borders based on the four corners, each cell are corners of the sprite   
                //     x2 y2    x1 y2  
                // x2 y1 x3 y1     
                //    x2 y0    x1 y0  
                //       
                //    x3 y3   

                blockCheck[0].blocks = new Vector4(-1f, -1f, 0f, 0f);
                blockCheck[1].blocks = new Vector4(0f, -1f, 0f, 0f);
                blockCheck[2].blocks = new Vector4(0f, -1f, 1f, 0f);
                blockCheck[3].blocks = new Vector4(-1f, 0f, 0f, 0f);
                blockCheck[4].blocks = new Vector4(0f, 0f, 1f, 0f);
                blockCheck[5].blocks = new Vector4(-1f, 0f, 0f, 1f);
                blockCheck[6].blocks = new Vector4(0f, 0f, 0f, 1f);
                blockCheck[7].blocks = new Vector4(0f, 0f, 1f, 1f);

                borderTextureIndices[0].Add("10 00", 3);
                borderTextureIndices[0].Add("?1 10", 9);
                borderTextureIndices[0].Add("?1 00", 1);
                borderTextureIndices[0].Add("?0 10", 7);

                borderTextureIndices[1].Add("1 0", 1);

                borderTextureIndices[2].Add("01 00", 0);
                borderTextureIndices[2].Add("1? 01", 10);
                borderTextureIndices[2].Add("1? 00", 1);
                borderTextureIndices[2].Add("0? 01", 4);

                borderTextureIndices[3].Add("10", 7);

                borderTextureIndices[4].Add("01", 4);

                borderTextureIndices[5].Add("00 10", 15);
                borderTextureIndices[5].Add("10 ?1", 5);
                borderTextureIndices[5].Add("00 ?1", 13);
                borderTextureIndices[5].Add("10 ?0", 7);

                borderTextureIndices[6].Add("0 1", 13);

                borderTextureIndices[7].Add("00 01", 12);
                borderTextureIndices[7].Add("01 1?", 6);
                borderTextureIndices[7].Add("00 1?", 13);
                borderTextureIndices[7].Add("01 0?", 4);

                // Builds each slot's key row by row over the slot's neighbour rectangle, writing 1
                // for a board cell and 0 otherwise, with rows joined by a space. Example: slot 1
                // reads the cell above and the tile itself. Since the tile is not a board cell,
                // the key is "1 0" (index 1) when the cell above is on the board, and "0 0" (no
                // match, -1) otherwise.
                int blockIndex = 0;
                for (int j = 0; j < 3; j++)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        if (!(i == 1 && j == 1))
                        {
                            string borders = "";
                            for (int k = (int)blockCheck[blockIndex].blocks.y; k <= blockCheck[blockIndex].blocks.w; k++)
                            {
                                for (int l = (int)blockCheck[blockIndex].blocks.x; l <= blockCheck[blockIndex].blocks.z; l++)
                                {
                                    borders += (IsValidBlock(indexI + l, indexJ + k) == true) ? "1" : "0";
                                }
                                borders += k < blockCheck[blockIndex].blocks.w ? " " : "";
                            }

                            int definedTextureIndex = borderTextureIndices[blockIndex].Get(borders);
                            // (2 - j) flips rows: checks on the row above (j = 0) fill slots 6 to
                            // 8, and checks on the row below fill slots 0 to 2.
                            borderIndices[(2 - j) * 3 + i] = definedTextureIndex;
                            blockIndex += 1;
                        }
                    }
                }

            }

        }

        SpriteRenderer spriteRenderer = border.GetSpriteRenderer();
        // Renderer.material gives this renderer its own material instance, so each tile keeps its
        // own indices and tints.
        spriteRenderer.material.SetFloatArray("_borderIndices", borderIndices);


        BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;

        // Each of the three tints is the palette piece colour that the matching borderColors entry
        // indexes.
        int borderColorIndexRed = (int)gameData.palette.borderColors[0];
        Color colorRed = gameData.palette.pieceColors[borderColorIndexRed];
        spriteRenderer.material.SetColor("_ColorRedTint", colorRed);

        int borderColorIndexGreen = (int)gameData.palette.borderColors[1];
        Color colorGreen = gameData.palette.pieceColors[borderColorIndexGreen];
        spriteRenderer.material.SetColor("_ColorGreenTint", colorGreen);

        int borderColorIndexBlue = (int)gameData.palette.borderColors[2];
        Color colorBlue = gameData.palette.pieceColors[borderColorIndexBlue];
        spriteRenderer.material.SetColor("_ColorBlueTint", colorBlue);
    }

    /// <summary>
    /// True for an in-bounds cell whose map value is not notOnMap.
    /// </summary>
    public bool IsValidBlock(int indexI, int indexJ)
    {
        bool valid = indexI > -1 && indexI < blocksWide && indexJ > -1 && indexJ < blocksHigh &&
                blockIndices[indexI, indexJ] != notOnMap;

        return valid;
    }

    [ContextMenu("ScaleBlocksInBoard")]
    public void ScaleBlocksInBoard()
    {
        Debug.LogFormat("ScaleBlocksInBoard()");

        ScaleBlockAndBorderContainers();

        Vector2 boardSize = GetGridBounds();

        for (int ii = -1; ii < blocksWide + 1; ii++)
        {
            for (int jj = -1; jj < blocksHigh + 1; jj++)
            {
                // set rects for blocks
                if (IndicesInBoard(ii, jj))
                {

                    BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
                    // With tintable pieces, every block is scaled as a piece. Otherwise, empty
                    // cells (-1) keep scale 1.
                    int blockType = gameData.gamePieces.tintable ? 0 : blocks[ii, jj].GetBlockType();
                    float scale = 1f;
                    if (blockType > -1)
                    {
                        scale = gameData.gamePieces.widthHeightRatio;
                    }
                    ReScaleBlock(blocks[ii, jj], boardSize, scale);
                }

                // set rects for backgrounds
                ReScaleBlock(blocksBackround[ii + 1, jj + 1], boardSize, 1f);
            }
        }

        PositionBlocksOnBoard();
    }

    private void ReScaleBlock(BlockGame_Block block, Vector2 boardSize, float scale)
    {
        Vector3 blockSize = GetBlockScale(boardSize, block);
        block.ScaleBlock(blockSize, scale);
    }

    /// <summary>
    /// The block is reset to unit scale so that the measured sprite size is its natural size. The
    /// scale then fits blocksWide sprites across the board. Example: a board 9 wide with a sprite
    /// 0.5 wide and 9 columns gives 9 / (0.5 × 9) = 2, used for x and y alike.
    /// </summary>
    private Vector3 GetBlockScale(Vector2 boardSize, BlockGame_Block block)
    {
        block.ScaleBlock(new Vector3(1f, 1f, 1f), 1f);
        Vector2 blockSize = (Vector2)block.child.GetComponent<SpriteRenderer>().bounds.size;
        Vector3 tempScale = new Vector3();
        tempScale.x = boardSize.x / (blockSize.x * blocksWide);
        tempScale.y = tempScale.x;
        tempScale.z = 1f;
        return tempScale;
    }

    /// <summary>
    ///  Scales all of our 'block containers'.
    /// </summary>
    public void ScaleBlockAndBorderContainers()
    {
        // Screen width in world units for the orthographic camera is 2 × size × width / height; at
        // size 5 and 1080 by 1920 that is 5.625. A grid sprite 9 units wide then gets scale 5.625
        // / 9 × 0.9 = 0.5625, filling 90% of the width.
        float cvsWidth = gridObject.GetComponent<SpriteRenderer>().sprite.bounds.size.x;
        float scrWidth = Camera.main.orthographicSize * 2f / (float)Screen.height * (float)Screen.width;

        Vector3 gridScale = gridObject.transform.localScale;
        gridScale.x = gridScale.y = (scrWidth / cvsWidth) * 0.9f;
        gridObject.transform.localScale = gridScale;

        tempScale = Vector3.zero;
        // The three boards take the inverse of the canvas scale, which cancels it.
        tempScale.x = 1f / gameBoardCanvas.transform.localScale.x;
        tempScale.y = 1f / gameBoardCanvas.transform.localScale.y;
        tempScale.z = 1f;

        gameBoard.transform.localScale = tempScale;
        borderBoard.transform.localScale = tempScale;
        blockBoard.transform.localScale = tempScale;
    }

    /// <summary>
    /// Runs a full flood fill from every cell, so the cost grows with the square of the cell count.
    /// noMovesFound stays true only if no group of two or more and no tap element is found.
    /// </summary>
    public void CalculateBoardChainSizes()
    {
        BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;

        noMovesFound = true;
        for (int indexI = 0; indexI < blocksWide; indexI++)
        {
            for (int indexJ = 0; indexJ < blocksHigh; indexJ++)
            {
                int chainSize = CountAndMarkBlockChain(indexI, indexJ, false);

                blockChainSize[indexI, indexJ] = chainSize;
                if (chainSize > 1)
                {
                    noMovesFound = false;
                }

                if (blocks[indexI, indexJ].GetBlockType() >= elementStartIndex)
                {
                    int elementIndex = blocks[indexI, indexJ].GetBlockType() - elementStartIndex;
                    if (gameData.powerupData[elementIndex].trigger == ElementTrigger.Tap)
                    {
                        noMovesFound = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Marks each powerup on the board that has a hint with its hint pattern.
    /// </summary>
    public virtual void ShowPowerupHint()
    {
        for (int i = 0; i < blocksWide; i++)
        {
            for (int j = 0; j < blocksHigh; j++)
            {
                if (blocks[i, j].GetBlockType() >= elementStartIndex && blocks[i, j].GetElementData().hintIndex > -1)
                {
                    blocks[i, j].SetBlockPowerupOrColorBlindHint(0, blocks[i, j].GetElementData().hintIndex);
                }
            }
        }
    }

    /// <summary>
    /// Marks every plain block for removal in waves from the bottom: wave blocksHigh - j gives the
    /// bottom row 1 and the top of nine rows 9. Elements stay where they are, and these removals do
    /// not count towards goals.
    /// </summary>
    public void FixNoMoves()
    {
        removeCounter = 1;
        countRemovalTowardsGoal = false;
        for (int i = 0; i < blocksWide; i++)
        {
            for(int j=0; j<blocksHigh; j++)
            {
                if(blocks[i,j].GetBlockType() == 0)
                {
                    MarkBlockForRemoval(i, j, blocksHigh - j);
                }
            }
        }
        SetBoardState(BlockGame_BoardManager.BoardState.RemoveBlocks);
    }

    /// <summary>
    /// Breadth-first fill from the cell over same-coloured plain blocks, returning the group size.
    /// The score is 1 at the start and grows by one per step. aStar holds -1 for unvisited cells, 0
    /// for visited non-members and the score for members. Scores never drop in breadth-first order,
    /// so each cell is counted once.
    /// </summary>
    public int CountAndMarkBlockChain(int indexI, int indexJ, bool markForRemoval)
    {
        int chainSize = 0;

        int blockType = blocks[indexI, indexJ].GetBlockType();
        int blockColorIndex = blocks[indexI, indexJ].GetBlockColorIndex();

        if (blockType == -1)
        {
            return 0;
        }

        BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;

        if (blockType >= elementStartIndex)
        {
            int elementIndex = blockType - elementStartIndex;
            if (gameData.powerupData[elementIndex].trigger == ElementTrigger.Tap)
            {
                // A tap element counts as a one-cell move on its own.
                return 1;
            }
        }

        chainQueue.Clear();

        for (int indexJ2 = 0; indexJ2 < blocksWide; indexJ2++)
        {
            for (int indexI2 = 0; indexI2 < blocksHigh; indexI2++)
            {
                aStar[indexJ2, indexI2] = -1;
            }
        }

        Vector3 startVector = Vector3.zero;
        startVector.x = indexI;
        startVector.y = indexJ;
        startVector.z = 1f;
        chainQueue.Enqueue(startVector);

        while (chainQueue.Count > 0)
        {
            Vector3 currentVector = chainQueue.Dequeue();
            int currentI = (int)currentVector.x;
            int currentJ = (int)currentVector.y;
            int currentScore = (int)currentVector.z;

            if (IndicesInBoard(currentI, currentJ))
            {
                if (aStar[currentI, currentJ] == -1 || aStar[currentI, currentJ] > currentScore)
                { // or aStarScore is higher
                    aStar[currentI, currentJ] = 0;
                    // Elements never join a group, since their type fails the second test.
                    if (blocks[currentI, currentJ].GetBlockColorIndex() == blockColorIndex &&
                            blocks[currentI, currentJ].GetBlockType() < GetElementStartIndex())
                    {
                        aStar[currentI, currentJ] = currentScore;

                        //show block as chain is possible
                        if (markForRemoval)
                        {
                            // The score becomes the removal wave, so a tapped group clears from
                            // the tapped cell outward: wave 1 at the cell, wave 2 for its
                            // neighbours, and so on.
                            blocks[currentI, currentJ].MarkForRemoval(currentScore);
                            
                            // Uses blockChainSize from before the move. In a group large enough
                            // for a powerup, every member animates into the tapped cell.
                            if (blockChainSize[currentI, currentJ] >= gameData.minBlocksForPowerupSpawn)
                            {
                                CombineBlockAnimation(currentI, currentJ, indexI, indexJ);
                            }
                        }

                        chainSize++;

                        chainQueue.Enqueue(new Vector3(currentI + 1, currentJ, currentScore + 1));
                        chainQueue.Enqueue(new Vector3(currentI - 1, currentJ, currentScore + 1));
                        chainQueue.Enqueue(new Vector3(currentI, currentJ + 1, currentScore + 1));
                        chainQueue.Enqueue(new Vector3(currentI, currentJ - 1, currentScore + 1));
                    }
                }
            }
        }

        return chainSize;
    }

    /// <summary>
    /// Sends the block towards the target cell with the combine animation and a ShrinkAndSpin
    /// removal for this removal only.
    /// </summary>
    public void CombineBlockAnimation(int indexI, int indexJ, int targetI, int targetJ)
    {
        if(IndicesInBoard(indexI, indexJ))
        {
            blocks[indexI, indexJ].SetTargetByIndex(targetI, targetJ);
            blocks[indexI, indexJ].ShowCombineAnimation();

            blocks[indexI, indexJ].SetTemporaryRemovalType(BlockRemovalType.ShrinkAndSpin);
        }

    }

    public bool IndicesInBoard(int indexI, int indexJ)
    {
        if (indexI >= 0 && indexI < blocksWide && indexJ >= 0 && indexJ < blocksHigh)
        {
            return true;
        }
        return false;
    }

    public void RemoveBlock(int indexI, int indexJ, bool playRemoveAnimation)
    {
        BlockGame_Block block = blocks[indexI, indexJ];

        bool elementActivated = false;
        // When the tapped cell holds a tap element, that element already acted in DoMove, so here
        // it is only removed. Other elements with hit points left fire their pattern instead of
        // going at once; ElementDoAction marks their own cell in the current wave, so a later pass
        // removes them.
        if (indexI != selectedIndexI || indexJ != selectedIndexJ)
        {
            if (block.GetHP() > 0)
            {
                if (block.GetBlockType() >= elementStartIndex)
                {
                    ElementDoAction(indexI, indexJ, removeCounter, false);
                    elementActivated = true;
                }
            }
        }

        if (!elementActivated)
        {
            block.RemoveBlock(playRemoveAnimation);
        }

        int blockType = blocks[indexI, indexJ].GetBlockType();
        int blockColorIndex = blocks[indexI, indexJ].GetBlockColorIndex();

        // counted stops one block from adding twice. Goals skip bot play and the no-moves
        // reshuffle.
        if (blockType == 0 && block.counted == false)
        {
            block.counted = true;

            blocksRemoved[blockColorIndex]++;
            numBlocksRemoved++;

            if (blocksGoal[blockColorIndex] > 0 && bot.running==false && countRemovalTowardsGoal)
            {
                blocksGoal[blockColorIndex]--;
                topPanel.UpdateBlockCount();
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("goal blocks collected");
            }
        }
    }

    /// <summary>
    /// Shifts the column above the cell down one slot. Each non-empty cell from here upward copies
    /// the nearest non-empty cell above it, skipping holes. The topmost gets a new plain block of
    /// the next colour and is told to fall one cell.
    /// </summary>
    public void ShiftBlocks(int indexI, int indexJ)
    {
        blocks[indexI, indexJ].SetNeedsToBeMoved(false);
        blocks[indexI, indexJ].ResetRemoveAnimation();

        for (int i = indexJ; i > -1; i--)
        {
            BlockGame_Block block = blocks[indexI, i];
            Vector2 location = block.GetLocation();

            if (blocks[indexI, i].GetBlockType() > -1)
            {
                bool combining = false;

                // Sets boards infront
                for (int j = i - 1; j > -1; j--)
                {
                    if (blocks[indexI, j].GetBlockType() > -1)
                    {
                        block.Copy(blocks[indexI, j]);
                        combining = true;
                        break;
                    }
                }

                // Creates new one if not combining
                if (combining == false)
                {
                    int newBlockColor = GetNextBlockColor();
                    block.Reset(false);
                    block.SetBlockType(0, newBlockColor);
                    block.SetElementSpawnType(-1);

                    block.ShiftBlock(1);
                }
            }
        }

        aStar[indexI, indexJ] = -1;
    }

    public int GetNextBlockColor()
    {
        // Scales the draw by numPieces and floors it: a draw of 0.6 with 4 pieces gives colour 2.
        return (int)Mathf.Floor(pieceRandom.Random()* currentLevel.numPieces);
    }

    public int GetBoardRandomSeed()
    {
        return boardRandom.GetSeed();
    }

    public void SetBoardRandomSeed(int seed)
    {
        boardRandom.SetSeed(seed);
    }

    public int GetPieceRandomSeed()
    {
        return pieceRandom.GetSeed();
    }

    public void SetPieceRandomSeed(int seed)
    {
        pieceRandom.SetSeed(seed);
    }

    /// <summary>
    /// In each column, scanning up from the bottom, the first needsBlock cell that needs to be
    /// moved sets height to the length of the run of such cells and holes from it upward. That cell
    /// and every block above it are raised by blockSize × height. Example: if rows 8 and 7 need
    /// moving and row 6 does not, height is 2.
    /// </summary>
    public void ShiftBlockPositions()
    {
        for (int i = 0; i < blocksWide; i++)
        {
            int height = 0;
            bool target = false;
            bool continued = false;
            for (int j = blocksHigh - 1; j > -1; j--)
            {
                BlockGame_Block block = blocks[i, j];
                Vector3 tempPosition = block.GetLocation();


                if (blockIndices[i, j] == needsBlock)
                {
                    if (target ||
                            blocks[i, j].NeedsToBeMoved())
                    {
                        target = true;
                        continued = false;
                        if (height == 0 || continued)
                        {
                            height = 1;
                            for (int k = j - 1; k > -1; k--)
                            {
                                if (blocks[i, k].NeedsToBeMoved() ||
                                        blockIndices[i, k] == notOnMap)
                                {
                                    height++;
                                }
                                else
                                {
                                    target = false;
                                    break;
                                }
                            }
                        }
                    }
                }

                tempPosition.y += blockSize * height;
                block.SetLocation(tempPosition);
            }
        }
    }

    /// <summary>
    /// Cells outside the board and holes are ignored, so a pattern may mark past an edge.
    /// </summary>
    public void MarkBlockForRemoval(int indexI, int indexJ, int removeCounter)
    {
        if (indexI > -1 && indexI < blocksWide && indexJ > -1 && indexJ < blocksHigh
            && blockIndices[indexI, indexJ] != notOnMap)
        {

            BlockGame_Block block = blocks[indexI, indexJ];
            block.MarkForRemoval(removeCounter);


        }
    }

    public void ResetBoardMarkForRemoval()
    {
        for (int i = 0; i < blocksWide; i++)
        {
            for (int j = 0; j < blocksHigh; j++)
            {
                blocks[i, j].MarkForRemoval(-1);
            }
        }
    }

    /// <summary>
    /// The element loses a hit point and marks the cells of its pattern for removal, each in the
    /// wave of its distance from the element, so the removal ripples outward. removeSize widens a
    /// row, column or cross by that many lines on each side and is the reach of a square or
    /// diamond; combined with other elements, it reaches one further. Cells already removed this
    /// move are left alone.
    /// </summary>
    public virtual void ElementDoAction(int indexI, int indexJ, int removeCounter, bool combineElements)
    {
        BlockGame_Block element = blocks[indexI, indexJ];
        BlockGame_ElementData elementData = element.GetElementData();
        // Example: a Diamond with removeSize 1 at (4, 4) hits (4, 4) in wave removeCounter and its
        // four neighbours in wave removeCounter + 1. Combined, the size becomes 2, which also
        // reaches (5, 5) in wave removeCounter + 1 and (6, 4) in wave removeCounter + 2.
        int size = elementData.removeSize + (combineElements ? 1 : 0);
        element.DecremenetHP();
        for (int i = 0; i < blocksWide; i++)
        {
            for (int j = 0; j < blocksHigh; j++)
            {
                int di = Mathf.Abs(i - indexI);
                int dj = Mathf.Abs(j - indexJ);
                // The hit starts true for the element's own cell, which is how an element marks
                // itself for removal.
                bool hit = di + dj == 0;
                switch (elementData.removePattern)
                {
                    case ElementRemovalPattern.Row: hit |= dj <= size; break;
                    case ElementRemovalPattern.Column: hit |= di <= size; break;
                    case ElementRemovalPattern.Square: hit |= di <= size && dj <= size; break;
                    case ElementRemovalPattern.Diamond: hit |= di + dj <= size; break;
                    case ElementRemovalPattern.Cross: hit |= di <= size || dj <= size; break;
                    case ElementRemovalPattern.Color: hit |= blocks[i, j].GetBlockType() == 0 && blocks[i, j].GetBlockColorIndex() == element.GetBlockColorIndex(); break;
                    // Every cell is hit.
                    case ElementRemovalPattern.All: hit = true; break;
                }
                if (hit && blocks[i, j].GetBlockType() > -1 && !blocks[i, j].NeedsToBeMoved())
                {
                    // The wave is the ring distance, meaning the larger of the column and row
                    // distances. A Row fired at wave 1 therefore clears the cell 3 columns away at
                    // wave 4.
                    MarkBlockForRemoval(i, j, removeCounter + Mathf.Max(di, dj));
                }
            }
        }
    }

    /// <summary>
    /// Combines the tapped element with the elements touching it (four neighbours, chained): they
    /// move into the tapped cell and go without acting, and the one with the highest comboPriority
    /// (the tapped one on a tie) takes the tapped cell to act there. Returns whether any combined.
    /// A colour element combined with another kind puts that kind on every block of its colour
    /// (ElementOnColor): each is marked to spawn in the wave of its distance from the cell, and
    /// fires once spawned.
    /// </summary>
    public bool CombineElements(int indexI, int indexJ)
    {
        // The combo list grows while it is walked, so each added element's neighbours are checked
        // in turn and a chain of touching elements joins.
        List<BlockGame_Block> combo = new List<BlockGame_Block> { blocks[indexI, indexJ] };
        for (int n = 0; n < combo.Count; n++)
        {
            for (int d = 0; d < 4; d++)
            {
                int i = (int)combo[n].indices.x + (d == 0 ? 1 : d == 1 ? -1 : 0);
                int j = (int)combo[n].indices.y + (d == 2 ? 1 : d == 3 ? -1 : 0);
                if (IndicesInBoard(i, j) && blocks[i, j].GetBlockType() >= elementStartIndex && !combo.Contains(blocks[i, j]))
                {
                    combo.Add(blocks[i, j]);
                    // HP 0 makes RemoveBlock remove these without firing their pattern.
                    blocks[i, j].SetHP(0);
                    MarkBlockForRemoval(i, j, removeCounter);
                    CombineBlockAnimation(i, j, indexI, indexJ);
                }
            }
        }

        // OrderByDescending keeps the list order on equal keys, which is how the tapped cell,
        // first in the list, wins a tie.
        BlockGame_Block best = combo.OrderByDescending(b => b.GetElementData().comboPriority).First();
        // The highest-priority element of a different type from best, or null when every combined
        // element shares best's type.
        BlockGame_Block other = combo.Where(b => b.GetBlockType() != best.GetBlockType()).OrderByDescending(b => b.GetElementData().comboPriority).FirstOrDefault();
        if (best.GetElementData().removePattern == ElementRemovalPattern.Color && other != null)
        {
            for (int i = 0; i < blocksWide; i++)
            {
                for (int j = 0; j < blocksHigh; j++)
                {
                    if (blocks[i, j].GetBlockType() == 0 && blocks[i, j].GetBlockColorIndex() == best.GetBlockColorIndex())
                    {
                        blocks[i, j].SetElementSpawnType(other.GetBlockType());
                        // The spawn mark is the ring distance from the tapped cell, and
                        // SpawnComboElements spawns in that order.
                        blocks[i, j].MarkForElementSpawn(Mathf.Max(Mathf.Abs(i - indexI), Mathf.Abs(j - indexJ)), false);
                    }
                }
            }
        }
        // The tapped cell now holds the winner, so ElementDoAction in DoMove acts with the
        // winner's pattern.
        blocks[indexI, indexJ].SetBlockType(best.GetBlockType(), best.GetBlockColorIndex());
        return combo.Count > 1;
    }

    /// <summary>
    /// Readies a move on the cell: it becomes the selected cell, the move's removal count starts at
    /// zero and group sizes are brought up to date.
    /// </summary>
    public virtual void DoPreMove(int indexI, int indexJ)
    {
        selectedIndexI = indexI;
        selectedIndexJ = indexJ;
        numBlocksRemoved = 0;
        CalculateBoardChainSizes();
    }

    /// <summary>
    /// A plain block in a group of two or more marks the group for removal, rippling out from the
    /// cell, and a tapped element acts, combined with the elements touching it; either spends a
    /// move. A single block does nothing. A group of minBlocksForPowerupSpawn or more leaves a
    /// powerup on the tapped cell, by size in steps of two as the start hints name them at the
    /// default of 5: 5-6 a row, or a column when the group spans more rows than columns; 7-8
    /// Remove3x3; 9 or more RemoveAllColor.
    /// </summary>
    public virtual void DoMove(int indexI, int indexJ)
    {
        // In the tap branch below, CombineElements runs as an argument before ElementDoAction
        // starts. The action therefore reads the winner's data and gets one more reach when
        // anything combined.
        bool tapElement = blocks[indexI, indexJ].GetBlockType() >= elementStartIndex && blocks[indexI, indexJ].GetElementData().trigger == ElementTrigger.Tap;
        if ((blocks[indexI, indexJ].GetBlockType() == 0 && blockChainSize[indexI, indexJ] > 1) || tapElement)
        {
            if (tapElement)
            {
                ElementDoAction(indexI, indexJ, removeCounter, CombineElements(indexI, indexJ));
            }
            else
            {
                // Marking the group also fills aStar, which the column and row count below reads.
                // An overMin below 0 leaves no powerup.
                int overMin = CountAndMarkBlockChain(indexI, indexJ, true) - MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData.minBlocksForPowerupSpawn;
                if (overMin >= 0)
                {
                    // aStar still holds the group just filled: its cells are above 0.
                    int wide = Enumerable.Range(0, blocksWide).Count(i => Enumerable.Range(0, blocksHigh).Any(j => aStar[i, j] > 0));
                    int high = Enumerable.Range(0, blocksHigh).Count(j => Enumerable.Range(0, blocksWide).Any(i => aStar[i, j] > 0));
                    AddElementToBoard(indexI, indexJ, (int)(overMin < 2 ? (high > wide ? BoosterType.RemoveColumn : BoosterType.RemoveRow) : overMin < 4 ? BoosterType.Remove3x3 : BoosterType.RemoveAllColor));
                }
            }
            // Only a real move reaches this point, so lone blocks, non-tap elements and empty
            // cells cost no move.
            DecrementMoves();
            SetBoardState(BoardState.VisuallyCombineBlocks);
        }
    }

    /// <summary>
    /// Plays one bot move synchronously. It runs Update in a loop until the board returns to
    /// PlayerInput, and updateCounter records how many steps that took. A single block scores 0.
    /// With leaf early exit enabled, a plain block at a leaf returns its group size without
    /// playing. Otherwise the result is numBlocksRemoved, which DoPreMove resets, so it counts
    /// this move alone.
    /// </summary>
    public int BotDoMove(int indexI, int indexJ, bool leaf)
    {
        CalculateBoardChainSizes();
        int pieces = blockChainSize[indexI, indexJ];

        int blockType = blocks[indexI, indexJ].GetBlockType();

        pieces = pieces == 1 ? 0 : pieces;

        if (bot.leafEarlyExist == false)
        {
            leaf = false;
        }

        if (leaf && blockType == 0)
        {
            return pieces;
        }

        DoPreMove(indexI, indexJ);

        DoMove(indexI, indexJ);

        while (boardState != BoardState.PlayerInput)
        {
            Update();
            updateCounter++;
        }

        return numBlocksRemoved;
    }

    [ContextMenu("BotTestOneMove")]
    public void BotTestOneMove()
    {
        if (boardState != BoardState.PlayerInput)
        {
            return;
        }

        bot.DoOneMove();

    }

    public BlockGame_BoardGenerator GetBoardGenerator()
    {
        return boardGenerator;
    }

    /// <summary>
    /// LeftRight and UpDown launch effects in 2 directions, Cross in 4, and anything else in 1.
    /// Each direction starts 2 × removeSize + 1 effects, one per lane. Example: LeftRight with size
    /// 1 starts 6 effects on the rows one above to one below, three heading right and three left.
    /// When a pool runs out, the effect is skipped.
    /// </summary>
    public void StartElementSpecialEffectsAnimation(int specialEffectsAnimationIndex, int colorIndex, BlockGame_ElementData.RemoveAnimationDirection removeAnimationDirection, int removeSize, Vector3 currentLocation)
    {
        if(showVisual == false)
        {
            return;
        }

        int counterDirections = 1;
        if (removeAnimationDirection == BlockGame_ElementData.RemoveAnimationDirection.LeftRight || removeAnimationDirection == BlockGame_ElementData.RemoveAnimationDirection.UpDown)
        {
            counterDirections = 2;
        }
        if(removeAnimationDirection == BlockGame_ElementData.RemoveAnimationDirection.Cross)
        {
            counterDirections = 4;
        }

        for (int c=0; c<counterDirections; c++)
        {
            for (int i = -removeSize; i <= removeSize; i++)
            {
                ObjectPoolItem<BlockGame_SpecialEffectsAnimation> specialEffectsAnimation = removeElementAnimationPools[specialEffectsAnimationIndex].Get();
                if (specialEffectsAnimation != null)
                {
                    specialEffectsAnimation.value.Init(colorIndex, specialEffectsAnimation);
                    Vector3 currentPos = new Vector3(currentLocation.x, currentLocation.y, currentLocation.z);
                    Vector3 targetPos = new Vector3(currentLocation.x, currentLocation.y, currentLocation.z);
                    Vector3 currentEulers = specialEffectsAnimation.value.transform.localEulerAngles;
                    switch (removeAnimationDirection)
                    {
                        case BlockGame_ElementData.RemoveAnimationDirection.LeftRight:
                            currentPos.y += blockSize * i;
                            // Targets lie two board widths away (blockSize × blocksWide × 2); the
                            // vertical directions use the same distance.
                            targetPos.x += c == 0 ? blockSize * blocksWide * 2f : -(blockSize * blocksWide * 2f);
                            currentEulers.z = c == 0 ? 0f : 180f;
                            break;
                        case BlockGame_ElementData.RemoveAnimationDirection.UpDown:
                            currentPos.x += blockSize * i;
                            targetPos.y += c == 0 ? blockSize * blocksWide * 2f : -(blockSize * blocksWide * 2f);
                            currentEulers.z = c == 0 ? 90f : 270f;
                            break;
                        case BlockGame_ElementData.RemoveAnimationDirection.Cross:
                            if(c==0) 
                            {
                                currentPos.y += blockSize * i;
                                targetPos.x += blockSize * blocksWide * 2f;
                            }
                            else if(c==1) 
                            {
                                currentPos.x += blockSize * i;
                                targetPos.y += blockSize * blocksWide * 2f;
                            }
                            else if (c == 2)
                            {
                                currentPos.y += blockSize * i;
                                targetPos.x -= blockSize * blocksWide * 2f;
                            }
                            else if (c == 3)
                            {
                                currentPos.x += blockSize * i;
                                targetPos.y -= blockSize * blocksWide * 2f;
                            }
                            // Each direction turns the effect 90° further: right 0°, up 90°, left
                            // 180°, down 270°.
                            currentEulers.z = c * 90f;
                            break;
                        case BlockGame_ElementData.RemoveAnimationDirection.None:
                            break;
                    }
                    specialEffectsAnimation.value.transform.localEulerAngles = currentEulers;
                    specialEffectsAnimation.value.SetCurrentLocation(currentPos);
                    specialEffectsAnimation.value.SetTargetLocation(targetPos);
                    specialEffectsAnimation.value.StartAnimating();
                }
            }
        }
    }

    /// <summary>
    /// Logs one line per row from the top. Elements show as their type in brackets; other cells
    /// show their colour index.
    /// </summary>
    [ContextMenu("DebugPrintBoard")]
    public void DebugPrintBoard()
    {
        string line = "";

        for (int indexJ = 0; indexJ < blocksHigh; indexJ++)
        {
            line = "";
            for (int indexI = 0; indexI < blocksWide; indexI++)
            {
                if (blocks[indexI, indexJ].GetBlockType() >= elementStartIndex)
                {
                    line += "(" + blocks[indexI, indexJ].GetBlockType() + ")\t";
                }
                else
                {
                    line += blocks[indexI, indexJ].GetBlockColorIndex()+"\t";
                }
            }
            Debug.Log(line);
        }
    }

    /// <summary>
    /// Restarts the bot from its start seeds and zeroes the update count, then plays.
    /// </summary>
    public void BotTestPlayXMoves()
    {
        updateCounter = 0;

        bot.boardSeed = bot.startBoardSeed;
        bot.pieceSeed = bot.startPieceSeed;
        BotTestPlay();
    }

    /// <summary>
    /// Applies the bot's seeds and piece count to the current level and rebuilds the board without
    /// playing.
    /// </summary>
    [ContextMenu("BotSetBoard")]
    public void BotSetBoard()
    {
        bot.boardSeed = bot.startBoardSeed;
        bot.pieceSeed = bot.startPieceSeed;

        currentLevel.boardSeed = bot.GetUniqueBoardSeed();
        currentLevel.pieceSeeds[0] = bot.pieceSeed;
        currentLevel.SetCurrentPieceSeed(bot.pieceSeed);
        currentLevel.numPieces = bot.numPieces;
        boardGenerator.GenerateBoard();
        RandomizeBoard();

        for (int i = 0; i < blocksRemoved.Length; i++)
        {
            blocksRemoved[i] = 0;
        }
    }

    public void BotTestPlay()
    {
        currentLevel.boardSeed = bot.GetUniqueBoardSeed();
        currentLevel.pieceSeeds[0] = bot.pieceSeed;
        currentLevel.SetCurrentPieceSeed(bot.pieceSeed);
        currentLevel.numPieces = bot.numPieces;
        boardGenerator.GenerateBoard();
        RandomizeBoard();

        for (int i = 0; i < blocksRemoved.Length; i++)
        {
            blocksRemoved[i] = 0;
        }

        // The board is rebuilt first, and the bot starts only when the board is at PlayerInput.
        if (boardState != BoardState.PlayerInput)
        {
            return;
        }

        bot.Play();

    }

    /// <summary>
    /// Steps the board seed by one and rebuilds, keeping the current piece seed.
    /// </summary>
    public void TestGenerateNextBoard()
    {
        currentLevel.boardSeed++;
        boardGenerator.GenerateBoard();
        RandomizeBoard();
    }

    public void TestGenerateBoard(int boardSeed, int pieceSeed, int numPieces)
    {
        currentLevel.boardSeed = boardSeed;
        currentLevel.SetCurrentPieceSeed(pieceSeed);
        currentLevel.numPieces = numPieces;
        boardGenerator.GenerateBoard();
        RandomizeBoard();
    }

    public int updateCounter = 0;

    /// <summary>
    /// Builds a 5 by 5 board at 1024 by 1024, paints row y with colour y mod 5, shows only the
    /// blocks and saves a screenshot. blocksWide and blocksHigh stay at 5 afterwards.
    /// </summary>
    [ContextMenu("CreateIcon")]
    public void CreateIcon()
    {

        // clear old blocks
        foreach (Transform block in blocksContainer.transform)
        {
            Destroy(block.gameObject);
        }
        foreach (Transform block in blocksBackgroundContainer.transform)
        {
            Destroy(block.gameObject);
        }

        Screen.SetResolution(1024, 1024, false);

        blocksWide = blocksHigh = 5;

        BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
        CreateBoard(gameData.gameBlock, gameData.border.borderBlock);

        MonoBehaviourSingleton<BlockGame_GameManager>.Instance.HideAllPopups(0);
        SetLevelIndex(0);
        LoadLevel();
        ScaleBlocksInBoard();
        LoadStartGame();

        int colorIndex = 0;
        for (int y = 0; y < blocksHigh; y++)
        {
            for (int x = 0; x < blocksWide; x++)
            {
                blocks[x, y].SetBlockType(0, colorIndex);
                blockIndices[x, y] = needsBlock;
            }
            colorIndex = (colorIndex + 1) % 5;
        }

        GenerateBorder9Piece();

        MonoBehaviourSingleton<BlockGame_GameManager>.Instance.SetGameState(BlockGame_GameManager.GameState.LevelStart);
        MonoBehaviourSingleton<BlockGame_GameManager>.Instance.SetGameState(BlockGame_GameManager.GameState.InGame);
        topPanel.gameObject.SetActive(false);
        bottomPanel.gameObject.SetActive(false);
        borderBoard.SetActive(false);

        MonoBehaviourSingleton<BlockGame_GameManager>.Instance.screenshot.TakeScreenshot("icon.png", 1, 1f);
    }
}
