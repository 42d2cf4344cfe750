/*
 * Coordinates the puzzle screen: it switches UI panels from a three-value state, points the shared
 * options menu's static delegates at this manager and the game manager, and drives board
 * generation. Start seeds the random generator, shows the main menu and a banner, then builds a
 * RushHour_GameBoard sized from the game data and runs seeded randomizations on it. It logs the
 * seeds whose boards the random-move search solved. The board takes this component's generator
 * through the game manager singleton, so that singleton's boardManager must refer to this object
 * before InitGameBoard runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RushHour_BoardManager : MonoBehaviour
{
    public enum BoardState
    {
        MainMenu,
        InGame,
        Options
    }
    public BoardState boardState;

    [Header("Game Objects")]
    public Camera               inGameCamera;

    [Header("InGame Objects")]
    private RushHour_GameBoard  gameBoard;

    public int                  gridWidth = 6;
    public int                  gridHeight = 6;
    public Vector3[]            inGamePieces;

    [Header("UI - Main Menur")]
    public GameObject           mainMenuUI;

    [Header("UI - In Play")]
    public GameObject           inGameUI;

    [Header("UI - Game Over")]
    public BuildAndDestroy_GameOverMenu     gameOverUI;

    [Header("UI - Options")]
    public Common_OptionsMenu   optionsUI;

    [Header("UI - Level Complete")]
    public BuildAndDestroy_LevelComplete    levelCompleteUI;

    public Text                 levelCompleteText;
    public float                levelCompleteTimer = 1f;
    public float                levelCompleteCounter;

    [Header("UI - Board Cleared")]
    public GameObject           boardClearedUI;
    public Text                 ballsLeftText;
    public float                boardClearedTimer = 1f;
    public float                boardClearedCounter;

    [Header("UI - Options")]
    public Common_RateUs    rateUsUI;

    public int                  showRateUsAtLevelNumber = 3;
    public bool                 interstitialCalled;
    public float                interstitialCalledTime;

    [Header("Interstitials")]
    public float                interstitialDelayTime = 1f;

    /// <summary>
    /// The RushHour_GameBoard constructor takes this same generator from the board manager and
    /// reseeds it for every board, so draws made here and in the board share one sequence.
    /// </summary>
    public RandomManager        levelRandomGenerator = new RandomManager();
    [Header("Other")]
    public int                  levelRandomGeneratorSeed;
    public int                  numLevelsToTest = 10;

    private void Awake()
    {
        rateUsUI.CloseRateUs();
    }

    // Start is called before the first frame update
    void Start()
    {
        // These delegates are static, so the options menu's back and mute buttons reach whichever
        // managers last assigned them; the game manager singleton must already exist at this
        // point.
        Common_OptionsMenu.backToMainMenuDelegate   = GoToMainMenu;
        Common_OptionsMenu.toggleMuteDelegate       = MonoBehaviourSingleton<RushHour_GameManager>.Instance.ToggleMute;
        Common_OptionsMenu.muteSFXDelegate          = MonoBehaviourSingleton<RushHour_GameManager>.Instance.MuteSFX;
        Common_OptionsMenu.muteMusicDelegate        = MonoBehaviourSingleton<RushHour_GameManager>.Instance.MuteMusic;

        UpdateInGameUI();

        // Init runs before InitGameBoard, whose randomizations draw from this generator.
        levelRandomGenerator.Init(levelRandomGeneratorSeed);

        GoToMainMenu();

        MonoBehaviourSingleton<CommonCapsule>.Instance.ShowBanner();

        InitGameBoard();
    }

    public void InitGameBoard()
    {
        RushHour_GameData gameData  = MonoBehaviourSingleton<RushHour_GameManager>.Instance.gameData;

        // Grid size and piece count come from the game data and override the inspector values.
        inGamePieces                = new Vector3[gameData.gamePieces.Length];
        gridWidth                   = gameData.gridWidth;
        gridHeight                  = gameData.gridHeight;

        gameBoard                   = new RushHour_GameBoard(gridWidth, gridHeight, gameData.gamePieces.Length);

        TryDifferentBoardConfigs();
    }

    /// <summary>
    /// Tests seeds 0 to numLevelsToTest - 1, e.g. 0 to 9 with the default 10. A seed is recorded
    /// only if its board has no clear row ahead of the special car and the random-move search then
    /// reaches the exit within its loop budget.
    /// </summary>
    public void TryDifferentBoardConfigs()
    {
        Queue<int> completeQueue            = new Queue<int>();

        for(int s = 0; s < numLevelsToTest; s++)
        {
            RandomizeBoard(s);

            if( !gameBoard.TryMovingSpecialCar() )
            {
                if(gameBoard.TryRandomMove())
                {
                    // ClearBoard inside RandomizeBoard resets loopCheck, so each seed gets its own
                    // budget of loopLimit steps.
                    completeQueue.Enqueue(s);
                }
            }
        }

        Debug.LogFormat("DONE ********************** DONE");
        Debug.LogFormat("boardSeeds found:  {0}", completeQueue.Count);
        while(completeQueue.Count > 0)
        {
            int seeds   = completeQueue.Dequeue();
            Debug.LogFormat("{0}", seeds);
            // Re-randomizing each recorded seed logs its starting board again; the board left in
            // place afterwards is the last dequeued seed's, or the last tested seed's moved state
            // when none was recorded.
            RandomizeBoard(seeds);
        }
    }

    public void RandomizeBoard(int seed)
    {
        RushHour_GameData gameData              = MonoBehaviourSingleton<RushHour_GameManager>.Instance.gameData;

        gameBoard.RandomizeBoard(gameData, seed);
    }

    public void RewardedVideosAvailable(bool isAvailable)
    {
        // Reached from the game manager's rewarded-video availability callback, to show or hide
        // the game-over reward button.
        gameOverUI.ShowRewardButton(isAvailable);
    }

    public void RewardedVideoRewardRewardReceived(string rvName)
    {
    }

    public void UpdateInGameUI()
    {
    }

    /// <summary>
    /// Hides all six panels first and then enables only the one for the new state; the
    /// level-complete, game-over and board-cleared panels are only ever hidden here.
    /// </summary>
    public void SetBoardState(BoardState newBoardState)
    {
        boardState          = newBoardState;

        mainMenuUI.SetActive(false);
        inGameUI.SetActive(false);
        levelCompleteUI.gameObject.SetActive(false);
        gameOverUI.gameObject.SetActive(false);
        boardClearedUI.SetActive(false);
        optionsUI.gameObject.SetActive(false);

        if(boardState == BoardState.MainMenu)
        {
            mainMenuUI.SetActive(true);
        }

        if(boardState == BoardState.InGame)
        {
            inGameUI.SetActive(true);
            // Entering play restarts the level-complete counter from zero.
            levelCompleteCounter     = 0;
            UpdateInGameUI();
        }

        if(boardState == BoardState.Options)
        {
            optionsUI.gameObject.SetActive(true);
        }
    }

    private void Update()
    {
    }

    private void LateUpdate()
    {
    }

    public void GoToInGame()
    {
        SetBoardState(BoardState.InGame);
    }

    public void GoToMainMenu()
    {
        SetBoardState(BoardState.MainMenu);
    }

    public void GoToOptionsMenu()
    {
        SetBoardState(BoardState.Options);
    }
}
