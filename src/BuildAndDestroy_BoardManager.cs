/*
 * Runs one board of a game where the player fires pooled balls from a cannon to knock cubes off a
 * grid, and drives a BoardState machine through menu, loading, play, clear and game-over phases.
 * Awake builds the cannon, floor, optional obstacle, the ball pool and the particle pools, and
 * Start seeds the level generator and opens the main menu. During InGame, Update compares the
 * active cube count with the level total to track progress, moves the follow camera, sends mouse
 * input through TryToFireBall to FireBall, and counts down to GameOver when no balls remain. A
 * cleared board leads, after a timer, to ClaimBalls and LoadLevel, which pick the next level and
 * animations and hold LevelLoading until the drop animation ends. LateUpdate reruns
 * CheckBlocksGrounded after the first shot to flag cubes with no support.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BuildAndDestroy_BoardManager : MonoBehaviour
{	
	/// <summary>
	/// Each tap in TryToFireBall moves HorizontalAim to VerticalAim and then to PreShot; Update
	/// fires once the PreShot timer runs out and goes back to HorizontalAim.
	/// </summary>
	public enum DoubleTapToAimState
	{
		None, HorizontalAim, VerticalAim, PreShot
	};

	/// <summary>
	/// FollowBall tracks the last fired ball. ReturnToDefault moves the camera back until it is
	/// within 0.1 of the default position, and None stops Update from moving the camera at all.
	/// </summary>
	public enum CameraFollowState
	{
		None, FollowBall, ReturnToDefault
	};	

	public enum BoardState
	{
		MainMenu, LevelLoading, InGame, LevelComplete, BoardCleared, GameOver, BuildGallery
	};
	/// <summary>
	/// LoadLevel sets this, and Update switches to it once the game manager reports that the
	/// loading animation has finished.
	/// </summary>
	BoardState stateAfterLoadingAnimation;
	 
	/// <summary>
	/// This is the size of the ball pool and of the ball-remove effect pool, both built from it in
	/// Awake. FireBall and PlaceBall loop up to it, so it must still match those arrays later on.
	/// </summary>
	public int maxBalls = 100;
	/// <summary>
	/// Starting at -1 makes the first FireBall search begin at index (-1+1) % maxBalls = 0.
	/// </summary>
	int lastBallFiredIndex = -1;	

	public BoardState boardState;

	[Header("Balls In Game")]	
	public Vector3 ballVelocityVector = new Vector3(0,1,10);
	public float ballPower = 20;
	[Header("Ball Generation")]
	public BuildAndDestroy_Ball[] balls;
	public GameObject ballsContainer;
	public Vector3 ballDefaultPosition;
	/// <summary>
	/// This is the number of balls the player can still fire. SetNumBalls also refreshes the
	/// on-screen label, so changes should normally go through it.
	/// </summary>
	public int numBalls;
	/// <summary>
	/// This is the number of boards per game level. Update shows LevelComplete when progress is
	/// already levelChangeOnProgress-1. With 6, boards at progress 0 to 4 end in BoardCleared, and
	/// the board at progress 5 ends in LevelComplete, where IncrementLevelProgress reaches 6,
	/// raises the level and resets progress to 0.
	/// </summary>
	public int levelChangeOnProgress = 6;

	[Header("In Game Gameplay")]
	public int currentLevelProgress;
	public int numShotsFired;
    public int numRetries; 
    /// <summary>
    /// CalculateTotalLevelCubes sets this to the active cube count right after a level loads.
    /// Update divides by it to get progress, and it is a float so that division is not integer
    /// division.
    /// </summary>
    public float totalLevelCubes;
    public float currentLevelCubes;
	/// <summary>
	/// This counts cubes removed while no mega ball is armed or in flight. MegaBallProgress divides
	/// it by numBlocksForMegaBall.
	/// </summary>
	public int megaBallBlocks;
	/// <summary>
	/// When true, the next FireBall shot is a mega ball. FireBall copies it into megaBallFired and
	/// clears it.
	/// </summary>
	public bool megaBall;
	public bool megaBallFired;
	/// <summary>
	/// This is the realtimeSinceStartup of the last shot. Update compares it with cannonFireRate to
	/// time automatic fire while the button is held.
	/// </summary>
	public float lastFiredTime;
	[HideInInspector]
    public BuildAndDestroy_Cannon cannon;

	[Header("Double tap to aim")]
	public DoubleTapToAimState doubleTapToAimState;
	public float doubleTapPreShotTimerMax = 1.0f;
	/// <summary>
	/// This timer is reset to 0 on entering PreShot and advanced by Update; the shot fires once it
	/// reaches doubleTapPreShotTimerMax.
	/// </summary>
	public float doubleTapPreShotTimerCurrent;

	[Header("Follow Camera")]
	public float cameraFollowSpeed = 10;
	public CameraFollowState cameraFollowState;
	/// <summary>
	/// The follow camera aims at a point this far behind the ball, measured along the ball's
	/// normalised fire velocity.
	/// </summary>
	public float followCameraOffset = 2.0f;
	BuildAndDestroy_Ball lastFiredBall;
	Vector3 cameraTargetPosition;
	Camera mainCamera;
	
	[Header("Floor/Obstacle Animations")]
	public Animator moveFloorAnimator;
	public Animator floorAnimator;
	Animator obstacleAnimator;

    [Header("Splash")]
    public float maxVolumeVelocity = 100;
    public float maxVolumeSplashDistance = 50;

	/// <summary>
	/// This holds the seconds spent in InGame with no balls available while blocks remain. It is
	/// reset on entering InGame and when a mega ball is claimed, and GameOver fires once it exceeds
	/// gameOverTimer.
	/// </summary>
	public float gameOverCounter;
	public UnityEngine.UI.Text gameOverCounterText;

	[Header("Game Objects")]
    public GameObject inGameObjectsContainer;
    [HideInInspector]
    public GameObject floor;
    /// <summary>
    /// The world-space bounds of this collider are what CheckIfPointOverFloor tests.
    /// </summary>
    BoxCollider floorBoundingBox;
    [HideInInspector]
    public GameObject obstacles;
    public GameObject moveFloorContainer;
    public GameObject fireworksContainer;

    /// <summary>
    /// CheckBlocksGrounded shares this queue across its passes and clears it before each one. In
    /// the second flood fill, the y component holds a step distance, not a grid height.
    /// </summary>
    public Queue<Vector3> blocksToCheck;
    public Vector3[] floorRotation;
    public int floorRotationIndex;
    /// <summary>
    /// This pool is reused round-robin by SplashWater. lastWaterSplashIndex is the slot to try
    /// next.
    /// </summary>
    ParticleSystem[] waterSplashes;
    int lastWaterSplashIndex;
    ParticleSystem[] ballRemoveFffects;
    ParticleSystem megaBallHitEffect;
    int lastBallRemoveEffectIndex;

    [Header("Custom Levels")]
    public int startingCustomLevelWeight = 10;  // this is the percentage chance of selecting a custom level
    /// <summary>
    /// The custom-level chance is startingCustomLevelWeight +
    /// (customLevelWeightRange*available)/saved, using integer division. With 2 of 4 saved levels
    /// available, that is 10 + 30/4 = 10 + 7 = 17 percent.
    /// </summary>
    public int customLevelWeightRange = 15;

    [Header("UI - Main Menur")]
    public GameObject mainMenuUI;

    [Header("UI - In Play")]
    public BuildAndDestroy_InGameMenu inGameUI;	
	public Text ballsText;
    [Header("Game Over")]
    public float gameOverTimer = 1.0f;    
    public float showGameOverTime = 1.0f;

    [Header("UI - Game Over")]
    public BuildAndDestroy_GameOverMenu gameOverUI;

    [Header("UI - Level Complete")]    
    public BuildAndDestroy_LevelComplete levelCompleteUI;
    public Text levelCompleteText;
    public float levelCompleteCounter;
    public float levelCompleteTimer = 1.0f;

    [Header("UI - Board Cleared")]
    public GameObject boardClearedUI;
    public Text ballsLeftText;    
    public float boardClearedCounter;
    public float boardClearedTimer = 1.0f;

    [Header("UI - Build Gallery")]    
    public BuildAndDestroy_BuildGallery buildGallery;

    [Header("Background")]
    public GameObject gradientBackground;
    RandomManager backgroundGradientRandom = new RandomManager();

    [Header("Other")]
    public int levelRandomGeneratorSeed = 60;       // this is set to time in seconds and seeded at start of app
    public bool playLevelsLinearly = true;
    public RandomManager levelRandomGenerator = new RandomManager();
    public int currentLevelIndex = -1;
    public int numPrevLevelIndices = 30;            // this means we keep the last 30 indices of played levels and shouldnt play them again
	
	public Queue<int> prevLevelIndices;
	
	/// <summary>
	/// This is the music mute setting captured on entering GameOver. SetBoardState restores it on
	/// the next transition out of GameOver.
	/// </summary>
	bool preGameOverMute;
	int floorAnimationIndex;

	MaterialPropertyBlock block;

	/// <summary>
	/// For each (x,z) column, this holds the horizontal step distance reached by the flood fill
	/// from grounded floor cubes. It holds gridWidth*gridDepth when the column was not reached, and
	/// -1 once the column has been marked empty. prevBlocksCounter keeps the previous pass for
	/// comparison.
	/// </summary>
	int[,] blocksCounter;
	int[,] prevBlocksCounter;
	
	BuildAndDestroy_GameData gameData;
	
	[Header("Test")]
	public Text testBlockCount;

	/// <summary>
	/// Creates every per-board object from gameData. Start relies on these objects, and so do the
	/// later frame updates.
	/// </summary>
	void Awake ()
	{
		gameData = BuildAndDestroy_GameManager.Instance.gameData;		

		// create cannon
		cannon = GameObject.Instantiate(gameData.cannon);
		cannon.transform.parent = inGameObjectsContainer.transform;
        cannon.transform.localPosition = gameData.cannonPosition;
        cannon.transform.localScale = Vector3.one;
        cannon.transform.localEulerAngles = gameData.cannonRotation;

		// create floor
		floor = GameObject.Instantiate(gameData.floor);
		floor.transform.parent = BuildAndDestroy_GameManager.Instance.rotatingFloorContainer.transform;
		floor.transform.localPosition = gameData.floorPosition;		
		floorBoundingBox = floor.GetComponent<BoxCollider>();		
		// This replaces any Animator assigned in the inspector with the one on the rotating
		// container. PauseFloorAnimation enables and disables that Animator.
		floorAnimator = BuildAndDestroy_GameManager.Instance.rotatingFloorContainer.GetComponent<Animator>();
		
		// create obstacle        
		if (gameData.obstacle != null)
        {
            obstacles = GameObject.Instantiate(gameData.obstacle);
            obstacles.transform.parent = moveFloorContainer.transform;
            obstacles.transform.localPosition = gameData.obstaclePosition;            
			obstacleAnimator  = obstacles.GetComponent<Animator>();
        }

		// spawn balls for this level
		balls = new BuildAndDestroy_Ball[maxBalls];
		for (int i = 0; i < maxBalls; i++)
		{
			BuildAndDestroy_Ball ball = GameObject.Instantiate(gameData.ballPrefab);
			ball.gameObject.SetActive(true);
			ball.transform.SetParent(ballsContainer.transform);
			ball.transform.position = cannon.ballFirePositionObject.transform.position;
			ball.Reset();
			ball.gameObject.SetActive(false);
			balls[i] = ball;
		}
		// The capacity is set to the total block count up front, since the queue is refilled on
		// every CheckBlocksGrounded call.
		blocksToCheck = new Queue<Vector3>(BuildAndDestroy_GameManager.Instance.TotalBlocks());
		CreateEffectPools();
		
		// This fixed seed is only a start; UpdateGradientBackround reseeds the generator with the
		// level index each time it runs.
		backgroundGradientRandom.Init(initSeed: 42);
		block = new MaterialPropertyBlock();
	}

    private void Start()
    {
		currentLevelProgress = 0;
        UpdateInGameUI();

        // time is a float value but needs to be an int to pass into a seeded random
        System.DateTime t1 = new System.DateTime(1970,1,1,8,0,0,System.DateTimeKind.Utc);
        System.DateTime t2 = System.DateTime.UtcNow;

        double result = (t2-t1).TotalSeconds;
        // The double is cast to int first and then reduced modulo 32768, which keeps the seed
        // below 32768 for any positive elapsed time.
        levelRandomGeneratorSeed = (int)result % 32768;

        levelRandomGenerator.Init(levelRandomGeneratorSeed);

		
		// Every column in prevBlocksCounter starts at gridWidth*gridDepth, the same value
		// LoadLevel writes. The first grounding pass therefore has no earlier distance that a
		// larger one could exceed.
		int numBlocks = gameData.gridWidth * gameData.gridDepth;
		blocksCounter = new int[gameData.gridWidth, gameData.gridDepth];
		prevBlocksCounter = new int[gameData.gridWidth, gameData.gridDepth];
		for (int i = 0; i < gameData.gridWidth; i++)
		{
			for (int j = 0; j < gameData.gridDepth; j++)
			{
				prevBlocksCounter[i,j] = numBlocks;
			}
		}

        SetNumBalls(0);		
		// GoToMainMenu goes through SetBoardState, which hides every other panel, so the app
		// always opens on the menu.
		GoToMainMenu();		
		
		CommonCapsule.Instance.ShowBanner();

		// This records the current mute setting before any game over can change it.
		preGameOverMute = MusicManager.Instance.muteMusic;

		UpdateGradientBackround();

        inGameUI.UpdateMegaBallProgressUI(0); // this doenst do anything since this obj is deactivated
        moveFloorAnimator.Play("board new");
        
        mainCamera = BuildAndDestroy_GameManager.Instance.mainCamera;
        // The follow camera starts aimed at its present position, so MoveTowards has no jump
        // before the first shot.
        cameraTargetPosition = mainCamera.transform.position;
    }
	
	public bool CheckIfPointOverFloor(Vector3 point)
	{
		// Flattening y to the floor height means only the x/z footprint of the bounds is tested.
		// The bounds are an axis-aligned box in world space, so a rotated floor is tested against
		// its enclosing box.
		point.y = floor.transform.position.y;
		return floorBoundingBox.bounds.Contains(point);		// box bounding for the floor where platforms will be
	}

    public void RewardedVideosAvailable(bool isAvailable)
    {
        gameOverUI.ShowRewardButton(isAvailable);
    }

    /// <summary>
    /// The reward name is compared with every MoreBallsEvent entry, and each match adds the paired
    /// MoreBallsAmount and sends its events. Whether or not anything matched, the board then
    /// returns to InGame.
    /// </summary>
    public void RewardedVideoRewardRewardReceived(string rvName)
    {
        Debug.LogFormat($"BuildAndDestroy_BoardManager RewardedVideoRewardRewardReceived({rvName}");        
        
        for (int i = 0; i < BuildAndDestroy_EventConstants.MoreBallsEvent.Length; i++)
        {
            if (rvName.Equals(BuildAndDestroy_EventConstants.MoreBallsEvent[i]))
            {
                Debug.LogFormat($"BuildAndDestroy_BoardManager SetNumBalls(({BuildAndDestroy_EventConstants.MoreBallsAmount[i]})");
                SetNumBalls(numBalls + BuildAndDestroy_EventConstants.MoreBallsAmount[i]);
                CommonCapsule.Instance.SendEvent(BuildAndDestroy_EventConstants.EventMoreBallsReceived[i]);
                BuildAndDestroy_Anayltics.Instance.SendMoreBallsData(level: BuildAndDestroy_GameManager.Instance.GetLevel(), levelIndex: currentLevelIndex);
            }
        }

		Debug.LogFormat($"SetBoardState back to InGame");
        SetBoardState(BoardState.InGame);
    }

	public void CreateEffectPools()
	{

		// Each pool is built only when its prefab is set. The play methods below check the same
		// prefab before touching their array.
		if (gameData.waterSplashPrefab)
		{
			int gridWidth = BuildAndDestroy_GameManager.Instance.gridWidth;
			int gridHeight = BuildAndDestroy_GameManager.Instance.gridHeight;
			int gridDepth = BuildAndDestroy_GameManager.Instance.gridDepth;
			int numSplashParticles =  gridWidth * gridHeight * gridDepth;
			// this takes forever to instantiate and is not being used on some levels
			// just cap it at 100
			numSplashParticles = 100;
			waterSplashes = new ParticleSystem[numSplashParticles];
			for (int i = 0; i < waterSplashes.Length; i++)
			{
				waterSplashes[i] = GameObject.Instantiate(gameData.waterSplashPrefab);
				// The effects are parented to the rotating floor container, so a splash placed in
				// world space then moves with the floor.
				waterSplashes[i].transform.SetParent(BuildAndDestroy_GameManager.Instance.rotatingFloorContainer.transform);
				waterSplashes[i].transform.position = Vector3.zero;
				waterSplashes[i].Stop(true);
			}
		}

		if (gameData.ballRemoveEffectPrefab != null)
		{			
			// One remove effect is created per pooled ball, so every ball can show one at the same
			// time.
			ballRemoveFffects = new ParticleSystem[maxBalls];
			for (int i = 0; i < ballRemoveFffects.Length; i++)
			{
				ballRemoveFffects[i] = GameObject.Instantiate(gameData.ballRemoveEffectPrefab);
				ballRemoveFffects[i].transform.SetParent(BuildAndDestroy_GameManager.Instance.rotatingFloorContainer.transform);
				ballRemoveFffects[i].transform.position = Vector3.zero;
				ballRemoveFffects[i].Stop(true);
			}
		}

		if (gameData.megaBallEffectPrefab != null)
		{
			megaBallHitEffect = GameObject.Instantiate(gameData.megaBallEffectPrefab);
			megaBallHitEffect.transform.SetParent(BuildAndDestroy_GameManager.Instance.rotatingFloorContainer.transform);
			megaBallHitEffect.transform.position = Vector3.zero;
			megaBallHitEffect.Stop(true);
		}
	}

	/// <summary>
	/// The search starts at the slot after the last one used and runs to the end of the pool. The
	/// modulo at the top wraps that start back to 0 once it reaches the length, so with 100 slots
	/// an index of 100 becomes 0.
	/// </summary>
	public void SplashWater(Vector3 position)
	{		
		if (gameData.waterSplashPrefab)
		{
			lastWaterSplashIndex %= waterSplashes.Length;
			for (int i = lastWaterSplashIndex; i < waterSplashes.Length; i++)
			{
				if (!waterSplashes[i].isPlaying)
				{
					waterSplashes[i].transform.position = position;
					waterSplashes[i].Play(true);
					lastWaterSplashIndex = i+1;
					break;
				}
			}
		}
	}

	/// <summary>
	/// This uses the same round-robin search as SplashWater, over the ball-remove pool.
	/// </summary>
	public void ShowBallRemoveEffect(Vector3 position)
	{
		if (gameData.ballRemoveEffectPrefab)
		{
			lastBallRemoveEffectIndex %= ballRemoveFffects.Length;
			for (int i = lastBallRemoveEffectIndex; i < ballRemoveFffects.Length; i++)
			{
				if (!ballRemoveFffects[i].isPlaying)
				{
					ballRemoveFffects[i].transform.position = position;
					ballRemoveFffects[i].Play(true);
					lastBallRemoveEffectIndex = i+1;
					break;
				}
			}
		}
	}

	public void ShowMegaBallHitEffect(Vector3 position)
	{
		// There is only one mega-hit effect, so a hit that arrives while it is still playing shows
		// nothing new.
		if (gameData.megaBallEffectPrefab && !megaBallHitEffect.isPlaying)
		{
			megaBallHitEffect.transform.position = position;
			megaBallHitEffect.Play(true);
		}
	}

    public void UpdateInGameUI()
    {
		inGameUI.UpdateLevelProgressUI();								
    }	    

	/// <summary>
	/// All panels are hidden first and then only those of the new state are shown, so every
	/// transition must go through this method.
	/// </summary>
	public void SetBoardState(BoardState newBoardState)
	{
		Debug.LogFormat($"SetBoardState({newBoardState})");
		

		// This checks the old state before it is overwritten, so the music restore only happens
		// when leaving GameOver.
		if (boardState == BoardState.GameOver)
		{
			// reset the mute music to what it was before this game over effect has started to play
			MusicManager.Instance.Mute(preGameOverMute);
		}

		boardState = newBoardState;		

		mainMenuUI.SetActive(false);
		// The in-game HUD stays visible through LevelComplete, BoardCleared and LevelLoading, so
		// it remains on screen between boards.
		if (boardState != BoardState.LevelComplete && boardState != BoardState.BoardCleared && boardState != BoardState.LevelLoading)
		{
			inGameUI.gameObject.SetActive(false);
		}        
        levelCompleteUI.gameObject.SetActive(false);        
        gameOverUI.gameObject.SetActive(false);        
        boardClearedUI.SetActive(false);        
        fireworksContainer.SetActive(false);
        buildGallery.gameObject.SetActive(false);
        gameOverCounterText.gameObject.SetActive(false);

        // The obstacle animation is resumed on every transition; only the GameOver case below
        // stops it again.
        if(obstacleAnimator != null)
        {
            obstacleAnimator.enabled = true;
        }

        switch (boardState)
        {
            case BoardState.MainMenu:
                mainMenuUI.SetActive(true);
                break;

            case BoardState.InGame:    
				// Entering play clears the last-shot mega flag and both timers, and picks the
				// aiming mode from the input type.
				megaBallFired = false;				
                inGameUI.gameObject.SetActive(true);
                inGameUI.UpdateMegaBallProgressUI(MegaBallProgress());
                levelCompleteCounter = 0;
                gameOverCounter = 0;
                UpdateInGameUI();
                if (gameData.inputType == BuildAndDestroy_GameData.InputType.DoubleTapToAim)
                {
                    SetDoubleTapToAimState(DoubleTapToAimState.HorizontalAim);
                }
                else
                {
                    SetDoubleTapToAimState(DoubleTapToAimState.None);
                }
                break;

            case BoardState.LevelComplete:                
                // Both clear states raise progress. LevelComplete reaches levelChangeOnProgress
                // there, which resets progress and balls and raises the game level.
                IncrementLevelProgress();                
                fireworksContainer.SetActive(true);                
                levelCompleteUI.gameObject.SetActive(true);
                levelCompleteText.text = string.Format($"Level {BuildAndDestroy_GameManager.Instance.GetLevel()}");
                levelCompleteCounter = 0;
				levelCompleteUI.PlayLevelCompleteEffects();
				NewBoardClearMegaBall();
				moveFloorAnimator.Play("board cleared");
                break;

            case BoardState.BoardCleared:
                IncrementLevelProgress();                
                boardClearedUI.SetActive(true);
                // This shows the leftover count before ClaimBalls multiplies it and LoadLevel adds
                // the next board's balls.
                ballsLeftText.text = gameData.showNumBalls ? string.Format($"+{numBalls} balls left!") : "";
                boardClearedCounter = 0;
				NewBoardClearMegaBall();
				moveFloorAnimator.Play("board cleared");
                break;

            case BoardState.GameOver:
                ResetAnimations();
                if(obstacleAnimator != null)
                {
                    obstacleAnimator.enabled = false;
                }
                CommonCapsule.Instance.CheckInternetConnection();                
                gameOverUI.gameObject.SetActive(true);
                SoundManager.Instance.PlaySFX("game over");				
				// The mute setting is captured just before forcing mute, so SetBoardState can
				// restore it when the player leaves GameOver.
				preGameOverMute = MusicManager.Instance.muteMusic;
				MusicManager.Instance.Mute(true);
				NewBoardClearMegaBall();
                break;
            
            case BoardState.BuildGallery:
                buildGallery.gameObject.SetActive(true);
                buildGallery.ScrollToTop();
                break;

        }
    }

	/// <summary>
	/// If a mega ball was armed but not fired, ResetMegaBall refills progress to full, so the
	/// player can claim it again on the next board.
	/// </summary>
	public void NewBoardClearMegaBall()
	{
		if (megaBall)
		{
			ResetMegaBall();			
		}
		cannon.ShowMegalBallFire(false);
		inGameUI.ShowMegaBallText(false);
	}

	/// <summary>
	/// Analytics go out before the counter moves. Example with levelChangeOnProgress 6: progress 4
	/// becomes 5 and plays the board sound, while progress 5 becomes 6, which raises the level,
	/// resets progress and balls, and changes the background.
	/// </summary>
	public void IncrementLevelProgress()
	{
		
		// this is send before level was incremented
		BuildAndDestroy_Anayltics.Instance.SendLevelData(
		level: BuildAndDestroy_GameManager.Instance.GetLevel(),
		levelIndex: currentLevelIndex,
		numShots: numShotsFired,
		status: 1        // something happened 
		);
		CommonCapsule.Instance.SendLevelEndEvent(currentLevelIndex, numShotsFired);		
        currentLevelProgress++;        
		string level_event = "Board_Cleared";
        if (currentLevelProgress >= levelChangeOnProgress)
        {
            BuildAndDestroy_GameManager.Instance.IncrementLevel();
            currentLevelProgress = 0;
			SetNumBalls(0);
			level_event = "Level_Cleared";
			SoundManager.Instance.PlaySFX("level cleared");			
			UpdateGradientBackround();
        }
        else
        {
            SoundManager.Instance.PlaySFX("board cleared");
        }

		// The level_event argument tells analytics whether a whole level or a single board was
		// finished.
		CommonCapsule.Instance.SendEvent("Level_Complete", level_event, currentLevelIndex.ToString());

        UpdateInGameUI();
        // The shot and retry counters reset here, so RetryGame's ball bonus starts again from zero
        // on the next board.
        numShotsFired = 0;
        numRetries = 0;        
	}	
	
	public void UpdateGradientBackround()
	{
		if (gradientBackground != null)
		{
			if (gameData.backgroundColors != null && gameData.backgroundColors.Length > 0)
			{
				// Seeding with the level index gives the same level the same pair of colours every
				// time it is played.
				backgroundGradientRandom.SetSeed(currentLevelIndex);
				int indexMain = (currentLevelIndex % gameData.backgroundColors.Length);
				// A currentLevelIndex of -1 gives -1 % n = -1, and this clamps it to 0. With 4
				// colours and index 6, the main colour is index 2.
				indexMain = Mathf.Max(indexMain, 0);		// just to be safe
				int indexBottom = indexMain;
				
				// The bottom colour is redrawn until it differs from the main one. This only
				// happens with at least two colours, since one colour could never differ.
				if (gameData.backgroundColors.Length > 1)
				{
					while (indexBottom == indexMain)
					{
						indexBottom = backgroundGradientRandom.RandomInt(gameData.backgroundColors.Length);					
					}
				}
				
				Color colorTop = gameData.backgroundColors[indexMain];
				Color colorBottom = gameData.backgroundColors[indexBottom];
				Material gradientMaterial = gradientBackground.GetComponent<SpriteRenderer>().material;
				gradientMaterial.SetColor("_ColorTop", colorTop);
				gradientMaterial.SetColor("_ColorBottom", colorBottom);
			}

			if (gameData.backgroundSprites != null && gameData.backgroundSprites.Length > 0)
			{
				int spriteIndex = (currentLevelIndex % gameData.backgroundSprites.Length);
				spriteIndex = Mathf.Clamp(spriteIndex, 0, gameData.backgroundSprites.Length-1);
				Material gradientMaterial = gradientBackground.GetComponent<SpriteRenderer>().material;	
				// The sprite is applied through a MaterialPropertyBlock, which sets the texture on
				// this renderer only and leaves its material untouched.
				block.SetTexture("_MainTex", gameData.backgroundSprites[spriteIndex].texture);
				gradientBackground.GetComponent<SpriteRenderer>().SetPropertyBlock(block);	
			}
		}
	}
	
	/// <summary>
	/// Joins the game level and board progress with a dot, so level 3 at progress 2 gives "3.2".
	/// </summary>
	public string GetLevelString()
	{
		return $"{BuildAndDestroy_GameManager.Instance.GetLevel()}.{currentLevelProgress}";
	}
			
	/// <summary>
	/// TapToAim fires toward the clicked point, HoldToFire fires the fixed vector, and
	/// DoubleTapToAim taps only advance the aim state; Update performs that shot.
	/// </summary>
	public void TryToFireBall(Vector3 mousePosition)
	{
		if (gameData.inputType == BuildAndDestroy_GameData.InputType.TapToAim)
		{
			// cast ray
			Ray ray = BuildAndDestroy_GameManager.Instance.mainCamera.ScreenPointToRay(mousePosition);
			TryToFireBallWithRay(ray: ray);
		} 
		else if (gameData.inputType == BuildAndDestroy_GameData.InputType.HoldToFire)
		{
			FireBall(gameData.fixedFireVector * gameData.cannonFireForce);
		} 
		else if (gameData.inputType == BuildAndDestroy_GameData.InputType.DoubleTapToAim)
		{
			if (doubleTapToAimState ==  DoubleTapToAimState.HorizontalAim)
			{
				SetDoubleTapToAimState(DoubleTapToAimState.VerticalAim);
			}
			else if (doubleTapToAimState ==  DoubleTapToAimState.VerticalAim)
			{
				SetDoubleTapToAimState(DoubleTapToAimState.PreShot);
			}
		} 
		
	}

	public void TryToFireBallWithRay(Ray ray)
	{
		// cast ray
		RaycastHit hit;
		
		// The ray reaches up to 100 units. A hit on an object tagged "Overlay" fires nothing.
		if (Physics.Raycast(ray, out hit, 100) && hit.collider.gameObject.tag != "Overlay")
		{
			Vector3 velocityVector = hit.point-cannon.ballFirePositionObject.transform.position;
			// Normalising before scaling makes the shot speed always equal cannonFireForce,
			// however far away the hit point is. A hit 10 units straight ahead gives (0,0,1) times
			// the force.
			velocityVector.Normalize();		// this stays same size wth cannonFireForcel
			velocityVector *= gameData.cannonFireForce;
			Debug.LogFormat("hit.point {0} cannon.ballFirePositionObject.transform.position {1} velocityVector {2}", 
				hit.point, cannon.ballFirePositionObject.transform.position, velocityVector);
			FireBall(velocityVector);
		}
	}

    /// <summary>
    /// A full mega ball bar counts as one extra ball. With 0 balls and progress 1 this returns 1,
    /// so the game-over countdown stays off while MegaBall can still be claimed.
    /// </summary>
    public int GetNumBallsAvailable()
    {
        return MegaBallProgress() >= 1 ? numBalls + 1 : numBalls;
    }

	public void FireBall(Vector3 velocityVector)
	{
		// find the next ball to fire, we need to loop around, so start where we left off
		if (numBalls > 0)
		{
			// The search continues after the last ball fired and stops at the end of the pool.
			// Once lastBallFiredIndex is maxBalls-1, the modulo makes the next search start at 0.
			for (int i = (lastBallFiredIndex+1) % maxBalls; i < maxBalls; i++)
			{
				if (!balls[i].isActiveAndEnabled)
				{
					// The armed flag is handed to this shot and cleared, so only one shot is a
					// mega ball.
					megaBallFired = megaBall;
					megaBall = false;

					lastFiredTime = Time.realtimeSinceStartup;

					// rotate cannon x 
					Vector3 targetPositionWithSameY = new Vector3(velocityVector.x, 0, velocityVector.z).normalized;
					float angle = CommonFunctions.Instance.CalculateVectorAngle(targetPositionWithSameY, new Vector3(0,0,1));
					cannon.rotatingCannon.transform.localEulerAngles = new Vector3(0, angle, 0);					

					balls[i].Fire(cannon.ballFirePositionObject.transform.position, velocityVector, megaBallFired);
					SetNumBalls(numBalls - 1);				

					// The first shot of a board runs a grounding pass before numShotsFired rises.
					// After that, LateUpdate runs one every frame.
					if (numShotsFired == 0)
					{
						CheckBlocksGrounded(true);
					}
					numShotsFired++;
					
					SoundManager.Instance.PlaySFX("cannon");
					cannon.PlayAnimation(BuildAndDestroy_Cannon.CannonAnimationType.Fire);
					if (gameData.animateFloorOnFireOnly)
					{
						PauseFloorAnimation(false);
					}

					lastFiredBall = balls[i];
					lastBallFiredIndex = i;
					// Following is turned on per shot. Update later moves it to ReturnToDefault
					// when the ball is no longer flagged as fired.
					if (gameData.followBall)
					{
						cameraFollowState = CameraFollowState.FollowBall;
					}
					break;
				}
			}
		}
	}

	public void SetNumBalls(int newNumBalls)
	{		
        numBalls = newNumBalls;
		// The label is blank whenever showNumBalls is off, but the count itself is still tracked.
		ballsText.text = gameData.showNumBalls ? string.Format($"Balls\n{numBalls}") : "";
	}

	/// <summary>
	/// This takes the first free ball from index 0 and activates it at the given position without
	/// firing it. It does not change numBalls.
	/// </summary>
	public void PlaceBall(Vector3 ballPosition)
	{
		for (int i = 0; i < maxBalls; i++)
		{			
			if (!balls[i].isActiveAndEnabled)
			{
				balls[i].gameObject.SetActive(true);
				balls[i].transform.position = ballPosition;				
				balls[i].Reset();
				break;
			}
		}
	}    

	public void ShowRewardedVideoForMoreBalls()
	{
		CommonCapsule.Instance.ShowRV(BuildAndDestroy_EventConstants.MoreBallsEvent[0]);
	}

	void Update()
	{

    // While a popup is open nothing runs, including the camera movement and the loading and clear
    // timers.
    if (BuildAndDestroy_GameManager.Instance.PopupEnabled())
    {
        // dont do anything, we have a popup
    }
	else if (boardState == BoardState.InGame)
	{
		currentLevelCubes = BuildAndDestroy_GameManager.Instance.cubeMap.GetNumActive();
		if (testBlockCount)
		{
			testBlockCount.text = $"{currentLevelIndex} - {currentLevelCubes}";
		}
		// Progress is scaled so that reaching boardCompletionPercent counts as done. With 200
		// cubes at start, 50 left and a percent of 0.75, (200-50)/200 = 0.75, which divided by
		// 0.75 gives 1.0, so the board is cleared.
		float percentComplete = (totalLevelCubes - currentLevelCubes) / totalLevelCubes;
		percentComplete /= gameData.boardCompletionPercent;

		inGameUI.UpdateBoardProgressUI(progress: percentComplete);

		if (BuildAndDestroy_GameManager.Instance.ActiveBlocksInPlay() && percentComplete < 1)
		{            
			// The countdown text appears only after showGameOverTime and shows gameOverTimer minus
			// the elapsed time to two decimals.
			if (GetNumBallsAvailable() <= 0)
			{
				gameOverCounter += Time.deltaTime;
				if (gameOverCounterText.isActiveAndEnabled == false && gameOverCounter > showGameOverTime)
				{
					gameOverCounterText.gameObject.SetActive(true);
				}
				gameOverCounterText.text = $"{(gameOverTimer - gameOverCounter).ToString("n2")}";
				if (gameOverCounter > gameOverTimer)
				{
					GameOver();
				}
			}
			else
			{
				if (gameOverCounterText.isActiveAndEnabled)
				{
					gameOverCounterText.gameObject.SetActive(false);
				}
				// While an interstitial is pending, camera and input handling are skipped, but
				// progress and the game-over countdown still run.
				if (!BuildAndDestroy_GameManager.Instance.WaitForInterstitial())
				{
				if (cameraFollowState == CameraFollowState.FollowBall && gameData.followBall && lastFiredBall.fired)
				{
					cameraTargetPosition = lastFiredBall.transform.position-lastFiredBall.fireVelocity.normalized*followCameraOffset;
				}
				else
				{
				if (cameraFollowState == CameraFollowState.FollowBall && gameData.followBall)
				{
					// this means the ball isnt being fired anymore, start updating to default point
					cameraFollowState = CameraFollowState.ReturnToDefault;
					cameraTargetPosition = BuildAndDestroy_GameManager.Instance.mainCameraDefaultPosition;
				}
				
				if (cameraFollowState == CameraFollowState.ReturnToDefault && gameData.followBall)
				{
					// Once the camera is within 0.1 of its target, it snaps to the default
					// position and stops following.
					if (Vector3.Distance(cameraTargetPosition, mainCamera.transform.position) < 0.1f)
					{
						BuildAndDestroy_GameManager.Instance.SetCameraToDefaultPosition();
						cameraFollowState = CameraFollowState.None;
					}
				}

				if (doubleTapToAimState == DoubleTapToAimState.PreShot)
				{
					doubleTapPreShotTimerCurrent += Time.deltaTime;
					if (doubleTapPreShotTimerCurrent >= doubleTapPreShotTimerMax)
					{
						// The shot aims through the crosshair's screen position, not the mouse
						// position.
						Ray ray = BuildAndDestroy_GameManager.Instance.mainCamera.ScreenPointToRay(inGameUI.crosshair.transform.position);
						TryToFireBallWithRay(ray: ray);
						SetDoubleTapToAimState(DoubleTapToAimState.HorizontalAim);
					}
				}

				if (Input.GetMouseButtonDown(0) )
				{
					// dont do anything if cannonFireRate is used, handled in gore updatew instead
					if (gameData.cannonFireRate <= 0)
					{
						TryToFireBall(Input.mousePosition);
					}
				}
				else if (Input.GetMouseButton(0) && gameData.cannonFireRate > 0 && Time.realtimeSinceStartup-lastFiredTime > gameData.cannonFireRate)
				{
					TryToFireBall(Input.mousePosition);
				}

				// With animateFloorOnFireOnly, FireBall unpauses the floor and releasing the
				// button pauses it again, so the floor only moves while firing.
				if (Input.GetMouseButtonUp(0) && gameData.animateFloorOnFireOnly)
				{
					PauseFloorAnimation(true);
				}
				}
				}

			}
		}
		else
		{						
			// This is reached when no active blocks remain or progress is 1 or more. Progress at
			// levelChangeOnProgress-1 means this is the last board of the level.
			if (currentLevelProgress >= levelChangeOnProgress-1)
			{
				SetBoardState(BoardState.LevelComplete);
			}
			else
			{
				SetBoardState(BoardState.BoardCleared);
			}
		}

		if (cameraFollowState != CameraFollowState.None)
		{
			// The camera moves at no more than cameraFollowSpeed units per second toward its
			// current target.
			mainCamera.transform.position = Vector3.MoveTowards(mainCamera.transform.position, cameraTargetPosition, cameraFollowSpeed * Time.deltaTime);
		}
	} 
	else if (boardState != BoardState.GameOver)
	{
        if (boardState == BoardState.BoardCleared)
        {
            boardClearedCounter += Time.deltaTime;

            if (boardClearedCounter > boardClearedTimer)
            {
                // ClaimBalls goes through LoadLevel into LevelLoading, so each timer fires only
                // once per board.
                ClaimBalls(1);
            }
        } else if (boardState == BoardState.LevelComplete)
        {
            levelCompleteCounter += Time.deltaTime;

            if (levelCompleteCounter > levelCompleteTimer)
            {
                ClaimBalls(1);         
                // A finished level also passes control to the game manager's level-complete
                // handling.
                BuildAndDestroy_GameManager.Instance.HandleLevelCompletedActions();
            }
        }
		else if (boardState == BoardState.LevelLoading)		// the 'board drop' animation is playing
		{
			if (!BuildAndDestroy_GameManager.Instance.InLevelLoadingAnimation())
			{
				// This enters whatever state LoadLevel requested, which is InGame or MainMenu in
				// the calls shown.
				SetBoardState(newBoardState: stateAfterLoadingAnimation);
			}
		}
	}
	}

	public void GameOver()
	{
		CommonCapsule.Instance.SendEvent("Out_Of_Balls", "", currentLevelIndex.ToString());
		CommonCapsule.Instance.SendLevelFailedEvent(currentLevelIndex);
		
		SetBoardState(BuildAndDestroy_BoardManager.BoardState.GameOver);
	}

	/// <summary>
	/// Running after the frame's physics and logic lets a cube that moved this frame be seen as
	/// moved.
	/// </summary>
	void LateUpdate()
	{
		// this means we fired at least one shot
		// block moved and give it a chance to start falligin
		if (numShotsFired > 0)
		{
			CheckBlocksGrounded(true);
		}
	}

	/// <summary>
	/// First, a breadth-first search over the six neighbours marks as visited every active, unmoved
	/// cube linked to the seeds. The seeds are unmoved floor cubes, or the cubes that were hanging
	/// before this call. A visited cube with nothing solid below it becomes hanging. Then a second
	/// search measures how far each column is from grounded floor columns, and columns that got
	/// farther away are rechecked.
	/// </summary>
	public void CheckBlocksGrounded(bool checkFromFloor)
	{
		int gridWidth = BuildAndDestroy_GameManager.Instance.gridWidth;
		int gridHeight = BuildAndDestroy_GameManager.Instance.gridHeight;
		int gridDepth = BuildAndDestroy_GameManager.Instance.gridDepth;	
		BuildAndDestroy_CubeMap cubeMap = BuildAndDestroy_GameManager.Instance.cubeMap;

		blocksToCheck.Clear();	

		// In the non-floor case the hanging cubes are collected before the reset below clears
		// their flags.
		if (checkFromFloor) {
			for (int x = 0; x < gridWidth; x++)
			{
				for (int z = 0; z < gridDepth; z++)
				{
					BuildAndDestroy_Cube cube = cubeMap.pppCubesArray[x, 0, z];
					if (cube.isActiveAndEnabled && !cube.Moved())
					{
						blocksToCheck.Enqueue(new Vector3(x, 0, z));
					}
				}						
			}
		} else {
			for (int x = 0; x < gridWidth; x++)
			{
				for (int z = 0; z < gridDepth; z++)
				{
					for (int y = 0; y < gridHeight; y++)
					{
						BuildAndDestroy_Cube cube = cubeMap.pppCubesArray[x, y, z];
						if (cube.isActiveAndEnabled && cube.hanging)
						{
							blocksToCheck.Enqueue(new Vector3(x, y, z));
						}
					}
				}						
			}
		}	

		// reset the blocks used in comparing cubemap and objects
		for (int x = 0; x < gridWidth; x++)
		{
			for (int z = 0; z < gridDepth; z++)
			{			
				for (int y = 0; y < gridHeight; y++)
				{
					cubeMap.pppCubesArray[x, y, z].visited = false;
					cubeMap.pppCubesArray[x, y, z].hanging = false;
					// A cube hidden inside a shape shows again once a neighbour has moved or gone.
					BuildAndDestroy_Cube hidden = cubeMap.pppCubesArray[x, y, z];
					if (!hidden.gameObject.activeSelf && hidden.colorIndex > -1 && !hidden.Moved() && cubeMap.CheckMovedNearMe(x, y, z)) hidden.gameObject.SetActive(true);
				}		
			}		
		}

		// find any block connected to the floor
		while (blocksToCheck.Count > 0)
		{			
			Vector3 index = blocksToCheck.Dequeue();
			int x = (int)index.x;
			int y = (int)index.y;
			int z = (int)index.z;
			// Coordinates outside the grid are skipped here, so neighbours are queued without
			// checking bounds first.
			if (x >= 0 && x < gridWidth && y >= 0 && y < gridHeight && z >= 0 && z < gridDepth)			
			{
				BuildAndDestroy_Cube cube = cubeMap.pppCubesArray[x, y, z];
				if (cube.isActiveAndEnabled)
				{
					// Moved cubes are neither marked nor expanded, so they break the connection
					// between their neighbours.
					if (!cube.visited && !cube.Moved())
					{
						cube.visited = true;
						blocksToCheck.Enqueue(new Vector3(x+1, y, z));
						blocksToCheck.Enqueue(new Vector3(x-1, y, z));
						blocksToCheck.Enqueue(new Vector3(x, y+1, z));
						blocksToCheck.Enqueue(new Vector3(x, y-1, z));
						blocksToCheck.Enqueue(new Vector3(x, y, z+1));
						blocksToCheck.Enqueue(new Vector3(x, y, z-1));
					}
				}
			}			
		}

		// go through all blocks and mark those as hanging that are not supported from below
		for (int x = 0; x < gridWidth; x++)
		{
			for (int z = 0; z < gridDepth; z++)
			{
				// The scan goes upward from y=1, so a lower cube's hanging flag is final before
				// the cube above it is checked. For example, if cubes at y0 and y2 are visited but
				// y1 is gone, y2 becomes hanging even if it has side support.
				for (int y = 1; y < gridHeight; y++)
				{
					BuildAndDestroy_Cube cubeUpper = cubeMap.pppCubesArray[x, y, z];
					if (cubeUpper.isActiveAndEnabled && cubeUpper.visited)
					{
						BuildAndDestroy_Cube cubeLower = cubeMap.pppCubesArray[x, y-1, z];
						if (!cubeLower.isActiveAndEnabled ||  (!cubeLower.visited || cubeLower.hanging))
						{
							cubeUpper.hanging = true;
						}
					}
				}
			}				
		}

		// floor fill algorithm
		int floodFillMax = gridWidth*gridDepth;
		blocksToCheck.Clear();
		for (int x = 0; x < gridWidth; x++)
		{					
			for (int z = 0; z < gridDepth; z++)
			{
				BuildAndDestroy_Cube cube = cubeMap.pppCubesArray[x,0,z];
				// A column already marked -1 stays -1 until LoadLevel resets prevBlocksCounter.
				// Every other column starts out unreached.
				blocksCounter[x,z] = prevBlocksCounter[x,z] == -1 ? -1 : floodFillMax;
				if (cube.isActiveAndEnabled && !cube.Moved())
				{
					blocksToCheck.Enqueue(new Vector3(x,0,z));
					blocksCounter[x,z] = 0;
				}									
			}				
		}

		// get maxum value in blockCounter
		while (blocksToCheck.Count > 0)
		{
			Vector3 index = blocksToCheck.Dequeue();
			int x = (int)index.x;
			int y = (int)index.y;
			int z = (int)index.z;			
			// Only x and z are bounds-checked, because y here is a distance count, not a grid
			// height.
			if (x >= 0 && x < gridWidth && z >= 0 && z < gridDepth)			
			{
				// A column takes an entry whose distance is no larger than what it holds and
				// passes distance+1 to its four horizontal neighbours. For example, with only
				// (0,0) grounded, column (2,0) ends at 2.
				if (blocksCounter[x,z] > -1 && blocksCounter[x,z] >= y)
				{
					// add neighbours that are lower
					blocksCounter[x,z] = y;
					blocksToCheck.Enqueue(new Vector3(x+1, y+1, z));
					blocksToCheck.Enqueue(new Vector3(x-1, y+1, z));
					blocksToCheck.Enqueue(new Vector3(x, y+1, z+1));
					blocksToCheck.Enqueue(new Vector3(x, y+1, z-1));
				}
			}			
		}

		int minChange = 0;
		for (int x = 0; x < gridWidth; x++)
		{
			for (int z = 0; z < gridDepth; z++)
			{
				// if we found a block that is all the way to the top		
				if (blocksCounter[x,z] > 0 && blocksCounter[x,z] > prevBlocksCounter[x,z] + minChange)
				{
					bool checkForFuture = false;
					for (int y = 1; y < gridHeight; y++)
					{
						BuildAndDestroy_Cube cube = cubeMap.pppCubesArray[x,y,z];
						if (cube.isActiveAndEnabled && !cube.Moved())
						{
							checkForFuture = true;
							// this removes the hanging flag when we are dealing with gaps that need to fill
							if (cube.hanging)
							{
								cube.hanging = false;
							}
						}
					}
					
					// A column with no such cubes is marked -1. It then blocks later flood fills
					// from passing through it.
					if(!checkForFuture)
					{
						blocksCounter[x,z] = -1;
					}
				}
			}
		}

		for (int i = 0; i < gridWidth; i++)
		{
			for (int j = 0; j < gridDepth; j++)
			{
				// This pass's distances become the baseline for the next call's comparison.
				prevBlocksCounter[i,j] = blocksCounter[i,j];
			}
		}
	}

	public void GoToInGame()
	{
		SetBoardState(BoardState.InGame);        
	}

	public void GoToMainMenu()
	{
		SetBoardState(newBoardState: BoardState.MainMenu);		
	}
	
    public void GoToBuildGallery()
    {
        SetBoardState(newBoardState: BoardState.BuildGallery);
    }
	
	/// <summary>
	/// The quit is logged with status 0 and the progress and balls reset. LoadLevel then loads a
	/// new level and returns to MainMenu once its loading animation ends.
	/// </summary>
	public void QuitGame(bool showInterstitial)
	{
		BuildAndDestroy_Anayltics.Instance.SendLevelData(
			level: BuildAndDestroy_GameManager.Instance.GetLevel(),
			levelIndex: currentLevelIndex,
			numShots: numShotsFired,
			status: 0		// didnt clear, player quit
			);										
		currentLevelProgress = 0;
		SetNumBalls(0);
		numShotsFired = 0;
		GoToMainMenu();		
		// LoadLevel switches straight to LevelLoading, so the main menu shown just above stays
		// hidden until the board has dropped.
		LoadLevel(BuildAndDestroy_BoardManager.BoardState.MainMenu, true);
		moveFloorAnimator.Play("board new");		
		if(showInterstitial) BuildAndDestroy_GameManager.Instance.ShowInterstitial();
	}

	/// <summary>
	/// The board is reloaded with random false, which keeps currentLevelIndex unless the
	/// custom-level roll succeeds. numRetries grows by 3 on each retry and the full total is added:
	/// with 5 balls per board, a second retry starts with 5+6 = 11.
	/// </summary>
	public void RetryGame()
	{
		SetBoardState(BoardState.InGame);        		
		BuildAndDestroy_Anayltics.Instance.SendLevelData(
			level: BuildAndDestroy_GameManager.Instance.GetLevel(),
			levelIndex: currentLevelIndex,
			numShots: numShotsFired,
			status: 0		// dont count this, player didnt clear this level
			);										
        SetNumBalls(0);
		numShotsFired = 0;	 		
		LoadLevel(BuildAndDestroy_BoardManager.BoardState.InGame, false);
        numRetries += 3;     	
        SetNumBalls(numBalls + numRetries);		
    }

    /// <summary>
    /// The parameter shadows the field, so this replaces the ball count rather than adding to it.
    /// </summary>
    public void ContinueGame(int numBalls)
    {
		SetNumBalls(numBalls);
        GoToInGame();        
    }

	public void ClaimBalls(int multiplier)
	{
		// The multiplier is applied to the field directly, and LoadLevel's SetNumBalls then adds
		// the next board's balls and refreshes the label. With 4 left and a multiplier of 2, that
		// is 8 plus the per-board amount.
		numBalls *= multiplier;
        LoadLevel(BoardState.InGame, true);        
        moveFloorAnimator.Play("board new");
    }

    public void LoadLevel(BuildAndDestroy_BoardManager.BoardState boardStateAfterLoading, bool random)
    {        
        Debug.LogFormat($"LoadNewRandomLevel()");
        float profilingTime = Time.realtimeSinceStartup;


		// Resetting prevBlocksCounter clears any -1 column marks from the previous board.
		int numBlocks = gameData.gridWidth * gameData.gridDepth;
		for (int i = 0; i < gameData.gridWidth; i++)
		{
			for (int j = 0; j < gameData.gridDepth; j++)
			{
				prevBlocksCounter[i,j] = numBlocks;
			}
		}               
        BuildAndDestroy_SaveData saveData = BuildAndDestroy_GameManager.Instance.saveData;
        
		Debug.LogFormat($"LoadNewRandomLevel() levelStrings {gameData.levelData.levelStringsData.Length}");
		
		stateAfterLoadingAnimation = boardStateAfterLoading;
		if (!megaBall)
		{
			inGameUI.ShowTapToShootText(BuildAndDestroy_GameManager.Instance.GetLevel() < 2);
		}		
		// The per-board ball grant is indexed by currentLevelProgress, so numBallsPerLevel needs
		// an entry for each progress value. Levels below 2 get double, so a grant of 5 becomes 10.
		float numBallsMultiplier = 1;
		if (BuildAndDestroy_GameManager.Instance.GetLevel() < 2)
		{		
			numBallsMultiplier = 2;
		}
		SetNumBalls(numBalls + (int)(gameData.numBallsPerLevel[currentLevelProgress] * numBallsMultiplier));	
		
		bool randomLevelAssigned = false;
		
		// if there are any levels saved, load a custom level with probability probCustomLevel
		int customLevels = BuildAndDestroy_GameManager.Instance.GetNumCustomLevelsAvailable();
		// Custom levels are only rolled when play is not linear. A successful roll sets
		// currentLevelIndex to -1 and skips the history and save below.
		if (customLevels > 0 && !playLevelsLinearly)
		{
			// the percentageChance goes up as player progresses
			int percentageChance = startingCustomLevelWeight + (customLevelWeightRange*customLevels)/saveData.customLevels.Count;
			if (levelRandomGenerator.Random() * 100 < percentageChance)
			{
				// do an array search of custom levels starting at random index
				int randomIndex = (int)(Mathf.Floor(levelRandomGenerator.Random()*customLevels));
				
				randomLevelAssigned = BuildAndDestroy_GameManager.Instance.TryToLoadCustomLevel(customLevelIndex: randomIndex);
				currentLevelIndex = -1;
			}
		}		
		
		if (!randomLevelAssigned)
		{
			if (random)
			{
				int randomIndex = currentLevelIndex;
				// get a random index, but dont choose one that was chosen before
				if (playLevelsLinearly)
				{
					// Linear play steps to the next index. Past the last level, the range check
					// below sends it back to 0.
					randomIndex = currentLevelIndex+1;
				} else
				{
					// Random play redraws until the index differs from the current one and is not
					// in the recent history. It stops early after about 100 tries, or when there
					// is one level or fewer levels than history entries.
					int tryCounter = 100;
					while (randomIndex == currentLevelIndex || saveData.prevLevelIndices.Contains(randomIndex))
					{
						randomIndex = (int)Mathf.Floor(gameData.levelData.levelStringsData.Length * levelRandomGenerator.Random());
						if (gameData.levelData.levelStringsData.Length == 1 || 
							 gameData.levelData.levelStringsData.Length < saveData.prevLevelIndices.Count)
						{
							break;		// we only have 1 level so no need to keep checking
						}
						
						tryCounter--;
						if (tryCounter < 0)
						{
							break;
						}									
					}
				}
				
				// use the random index selected above				
				currentLevelIndex = randomIndex;


				// When useOnlyInitialLevels is set, the index is taken from initialLevelIndices
				// instead, whatever was chosen above.
				if (gameData.useOnlyInitialLevels)
				{
					int initialIndex = (int)(Mathf.Floor(levelRandomGenerator.Random()*gameData.initialLevelIndices.Length));
					currentLevelIndex = gameData.initialLevelIndices[initialIndex];					
				}
				
			
			}

            if (currentLevelIndex < 0 || currentLevelIndex > gameData.levelData.levelStringsData.Length-1)
            {
                // if the designated random level was invalid, just play the first level
                currentLevelIndex = 0;
            }

			// keep a queue of past levels, dont repeat them in the near future
			while (BuildAndDestroy_GameManager.Instance.saveData.prevLevelIndices.Count >= this.numPrevLevelIndices)
			{
				BuildAndDestroy_GameManager.Instance.saveData.prevLevelIndices.Dequeue();
			}
			BuildAndDestroy_GameManager.Instance.saveData.prevLevelIndices.Enqueue(currentLevelIndex);
			
			
			// save the game with the pref data
			BuildAndDestroy_GameManager.Instance.Save();			

			BuildAndDestroy_GameManager.Instance.LoadLevel(index: currentLevelIndex);		
			
		}
		
		// reset the movable floor to random spaces
        BuildAndDestroy_GameManager.Instance.SetKinematics(true);
		
		// if this level has a specified level speed, use the level speed, else use player level
		int playerLevel = Mathf.Clamp(BuildAndDestroy_GameManager.Instance.GetLevel()-1, 0, gameData.levelDifficulty.Length-1);		
		// The floor animation index is drawn from 0 up to the difficulty entry's value inclusive.
		// With a value of 3 and a draw of 0.6, floor(0.6*4) = 2.
		floorAnimationIndex = (int)(Mathf.Floor(levelRandomGenerator.Random()*(gameData.levelDifficulty[playerLevel].floorAnimationIndex+1)));
		int obstacleAnimationIndex = (int)(Mathf.Floor(levelRandomGenerator.Random()*(gameData.levelDifficulty[playerLevel].obstacleAnimationIndex+1)));

		// When an obstacle animation at or above obstacleStartIndex is chosen, floor rotation is
		// limited to rotationObstacleLimitIndex, and a higher pick is redrawn within that limit.
		if (obstacleAnimationIndex >= gameData.obstacleStartIndex)
		{
			floorAnimationIndex = floorAnimationIndex <= gameData.rotationObstacleLimitIndex ? floorAnimationIndex : (int)(Mathf.Floor(levelRandomGenerator.Random()*(gameData.rotationObstacleLimitIndex+1)));
		}
		// Both indices are capped to the lengths of the animation arrays. The Play calls below
		// still check that each array is non-empty.
		floorAnimationIndex = Mathf.Min(gameData.floorAnimations.Length-1, floorAnimationIndex);
		obstacleAnimationIndex = Mathf.Min(gameData.obstacleAnimations.Length-1, obstacleAnimationIndex);

		if (gameData.floorAnimations.Length > 0)
		{
			floorAnimator.Play(gameData.floorAnimations[floorAnimationIndex]);
			PauseFloorAnimation(gameData.animateFloorOnFireOnly);
		}		
		if (gameData.obstacleAnimations.Length > 0 && obstacleAnimator != null)
		{			
			obstacleAnimator.Play(gameData.obstacleAnimations[obstacleAnimationIndex]);
		}
		
		StartLevelLoadingAnimation();

		CommonCapsule.Instance.SendLevelStartEvent(currentLevelIndex);

        // This runs after the level is loaded, so the total reflects the new board's cubes.
        CalculateTotalLevelCubes();

		Debug.LogFormat($"LoadNewRandomLevel() timer {Time.realtimeSinceStartup - profilingTime}");		
	}

    public void CalculateTotalLevelCubes()
    {
        totalLevelCubes = BuildAndDestroy_GameManager.Instance.cubeMap.GetNumActive();
        inGameUI.UpdateBoardProgressUI(0);
    }

    public void PauseFloorAnimation(bool pause)
    {
		Debug.LogFormat($"PauseFloorAnimation({pause})");
        // Disabling the Animator freezes the floor in its current pose rather than resetting it.
        floorAnimator.enabled = !pause;
    }
	
	/// <summary>
	/// This replays currentLevelIndex with the same ball grant as LoadLevel, but it does not change
	/// the history, save, or animations. It enters LevelLoading with whatever
	/// stateAfterLoadingAnimation was set last.
	/// </summary>
	public void ReloadLevel()
	{
        float numBallsMultiplier = 1;
		if (BuildAndDestroy_GameManager.Instance.GetLevel() < 2)
		{		
			numBallsMultiplier = 2;
		}
		SetNumBalls(numBalls + (int)(gameData.numBallsPerLevel[currentLevelProgress] * numBallsMultiplier));	
        BuildAndDestroy_GameManager.Instance.LoadLevel(currentLevelIndex);		
		
		BuildAndDestroy_GameManager.Instance.SetKinematics(true);
		StartLevelLoadingAnimation();
		
		CommonCapsule.Instance.SendLevelStartEvent(currentLevelIndex);

		numShotsFired = 0;	 		
	}

	public void StartLevelLoadingAnimation()
	{
        SetBoardState(newBoardState: BuildAndDestroy_BoardManager.BoardState.LevelLoading);
		BuildAndDestroy_GameManager.Instance.StartLevelLoadingAnimation();		
	}

	public void ResetAnimations()
	{
		// This indexes entry 0 directly, so floorAnimations must not be empty here, and neither
		// may obstacleAnimations when an obstacle exists.
		floorAnimator.Play(gameData.floorAnimations[0]);
		if (obstacleAnimator != null)
		{
			obstacleAnimator.Play(gameData.obstacleAnimations[0]);
		}
		PauseFloorAnimation(gameData.animateFloorOnFireOnly);
	}

    public void SetFloorRotationToZero()
    {
        ResetAnimations();
        // After the animations are reset, the container's rotation is also zeroed directly.
        BuildAndDestroy_GameManager.Instance.rotatingFloorContainer.transform.localEulerAngles = Vector3.zero;
    }
	
	public void SetRandomGradient()
	{
	}
	
	public void CubeRemoved()
	{
		// Cubes do not count toward the next mega ball while one is armed or was the last shot.
		if (!megaBallFired && !megaBall)
		{
			megaBallBlocks++;	
			inGameUI.UpdateMegaBallProgressUI(MegaBallProgress());
		}					
	}

	public float MegaBallProgress()
	{
		// The cast avoids integer division, so 30 of 50 blocks gives 0.6.
		return (float)megaBallBlocks/gameData.numBlocksForMegaBall;
	}

	/// <summary>
	/// This turns a full bar into an extra ball, arms the next shot as a mega ball, and cancels any
	/// game-over countdown.
	/// </summary>
	public void MegaBall()
	{		
		if (boardState == BoardState.InGame && MegaBallProgress() >= 1)
		{
			gameOverCounter = 0;
			gameOverCounterText.gameObject.SetActive(false);
			SetNumBalls(numBalls+1);
			megaBallBlocks = 0;
			inGameUI.UpdateMegaBallProgressUI(0);
			inGameUI.ShowMegaBallText(true);
			megaBall = true;
			megaBallFired = false;
			cannon.ShowMegalBallFire(true);
		}
	} 

	public void ResetMegaBall()
	{
		// run to the end to close time
		megaBallBlocks = gameData.numBlocksForMegaBall;
		inGameUI.ShowMegaBallText(false);
		inGameUI.UpdateMegaBallProgressUI(1f);
		megaBall = false;
		cannon.ShowMegalBallFire(false);
	}

	public void SetDoubleTapToAimState(DoubleTapToAimState newState)
	{
		doubleTapToAimState = newState;
		
		inGameUI.DoubleTapToAimStateChanged();
		// The pre-shot timer is reset only when entering PreShot, so Update always waits the full
		// duration before that shot.
		if (doubleTapToAimState == DoubleTapToAimState.PreShot)
		{
			doubleTapPreShotTimerCurrent = 0;
		}
	}
}
