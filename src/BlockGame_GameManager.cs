/*
 * Runs the game's screen flow, its palette setup and its save file. Awake builds the level set,
 * pairs each canvas with its popup, resolves palette colors, creates default save data and then
 * loads the save file over it. SetGameState uses each GameState value as an index into
 * gameCanvases and popups, so the canvases must be in enum order. Save and Load write and read
 * saveData with a BinaryFormatter in persistentDataPath. Update leaves the Loading state when its
 * timer runs out and also drives a screenshot batch that steps through a list of levels.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// The serialized save record. stars and scores hold one slot per level, boosters holds one count
/// per powerup, and presentLocation is the level index where the present menu can open.
/// </summary>
[System.Serializable]
public class BlockGame_SaveData
{
	public int saveVersion;
	public int[] scores; 
	public int[] stars;
	public int[] boosters;
	public int presentLocation;
}

/// <summary>
/// Adds no fields. SaveDataBinder accepts it, so a file whose root object has this type still loads
/// as a BlockGame_SaveData.
/// </summary>
[System.Serializable]
public class Match2_SaveData : BlockGame_SaveData
{
	
}

public class BlockGame_GameManager : MonoBehaviourSingleton<BlockGame_GameManager> {

	public bool DEBUG = false;

	/// <summary>
	/// Each value doubles as an index into gameCanvases and popups, so reordering members changes
	/// which canvas each state shows.
	/// </summary>
	public enum GameState
	{
		Loading,
		LevelMap,
		LevelStart,
		InGame,
		QuitConfirmation,
		LevelComplete,
		OutOfMoves,
		LevelFailed,
		NoMovesPossile,
		RateUs,
		InGameOptionsMenu,
		OptionsMenu,
		Present,

		None, // 13
	}

	public GameObject[] gameCanvases;
	/// <summary>
	/// Has one entry for each canvas, and an entry is null where the canvas has no
	/// BlockGame_Menu_BasePopup child.
	/// </summary>
	BlockGame_Menu_BasePopup[] popups;
	private GameState gameState = GameState.None;
	private GameState prevGameState = GameState.None;

	private AudioSource audioSource;

	public BlockGame_GameData gameData;
	public BlockGame_SaveData saveData;
	public BlockGame_BoardManager boardManager;
	/// <summary>
	/// CalculateLastCompletedMapLevel writes to this. Awake reaches that method through Load, so
	/// the reference must be set before Awake runs.
	/// </summary>
	public BlockGame_Menu_StarCount starCount;

	/// <summary>
	/// The number of levels sets the length of the default stars and scores arrays.
	/// </summary>
	public BlockGame_LevelSet levelSet = new BlockGame_LevelSet();

	public int totalStars;

	/// <summary>
	/// Reset to 0 on every state change, then raised by Update until it reaches stopInputAmount.
	/// With 0.5, GameBoardInputOK stays false for about half a second after each transition.
	/// </summary>
	protected float stopInputTimer = 0;
	public float stopInputAmount = 0.5f;

	public bool changeInGameMusic = false;

	private int saveVersion = 1;

	/// <summary>
	/// Counted down only while in Loading. With the default of 0, the first Update leaves Loading.
	/// </summary>
	public float loadingTimer = 0;

	/// <summary>
	/// Holds the highest level index with any stars, or -1 when no level has stars.
	/// </summary>
	[HideInInspector]
	private int lastCompletedMapLevel = -1;

	public RandomManager giftRandom = new RandomManager();

	/// <summary>
	/// The order of steps matters. Levels must exist before the save arrays are sized, the palette
	/// must be resolved before the UI reads it, and Load must run before UpdatePresentLocation,
	/// which reads the lastCompletedMapLevel that Load computes.
	/// </summary>
	protected override void Awake ()
	{
		boardManager.gameObject.SetActive(false);
		// Paired with timerEnd in Start to log how long startup took.
		timerStart = Time.realtimeSinceStartup;
		base.Awake();
		lastCompletedMapLevel = -1;

		AddLevels();

		popups = new BlockGame_Menu_BasePopup[gameCanvases.Length];
		for (int i = 0; i < gameCanvases.Length; i++) {
			popups[i] = gameCanvases [i].GetComponentInChildren<BlockGame_Menu_BasePopup> ();
		}

		if (!boardManager.isActiveAndEnabled)
		{
			boardManager.gameObject.SetActive(true);
		}

		CalculateGameDataColors();

		SetGameState (GameState.Loading);

		// These defaults are replaced as a whole if Load reads a file.
		saveData = new BlockGame_SaveData ();
		saveData.stars = new int[levelSet.levels.Count];
		saveData.scores = new int[levelSet.levels.Count];
		for (int i = 0; i < levelSet.levels.Count; i++) {
			saveData.stars [i] = 0;
			saveData.scores [i] = 0;
		}
		initBoosterSaveData ();
		// Writing the defaults before Load overwrites any existing file, so a DEBUG run starts
		// with no stars and boosters 1, 2, 3 and so on.
		if (DEBUG)
		{
			Save ();
		}
		Load ();
		UpdatePresentLocation ();

		// A fresh default object has saveVersion 0. A first run, or one whose file could not be
		// read, takes this branch, re-creates the booster counts, stamps version 1 and writes the
		// file.
		if (saveData.saveVersion < 1) {
			initBoosterSaveData();
			saveData.saveVersion = saveVersion;
			Save ();
		}

		giftRandom.Init(41);
	}

	/// <summary>
	/// For example, lastCompletedMapLevel -1 through 8 gives 10, 9 gives 13, and 20 gives 24. The
	/// file is written on every call.
	/// </summary>
	public void UpdatePresentLocation()
	{
		if (lastCompletedMapLevel < 9) {
			saveData.presentLocation = 10;
		} else {
			saveData.presentLocation = lastCompletedMapLevel + 4;
		}
		Save();
	}

	/// <summary>
	/// Sized to the powerup list. In DEBUG each slot i gets i+1, otherwise 0.
	/// </summary>
	void initBoosterSaveData()
	{
		saveData.boosters = new int[gameData.powerupData.Length];
		for (int i = 0; i < gameData.powerupData.Length; i++) {
			saveData.boosters [i] = DEBUG?(i+1):0;
		}
	}

	/// <summary>
	/// The count is not clamped, and the file is written at once.
	/// </summary>
	public void DecrementBooster(int boosterIndex)
	{
		saveData.boosters[boosterIndex]--;
		Save();
	}

	public void IncrementBooster(int boosterIndex)
	{
		saveData.boosters[boosterIndex]++;
		Save();
	}

	/// <summary>
	/// Recomputes the star totals that Load already set, then logs the startup time measured from
	/// Awake.
	/// </summary>
	protected virtual void Start () {
		CalculateLastCompletedMapLevel();

		timerEnd = Time.realtimeSinceStartup;
		Debug.LogFormat("BlockGame_GameManager startup time = {0}", timerEnd -timerStart);
	}

	/// <summary>
	/// Every palette color is looked up in pieceColors, so the palette's index fields are positions
	/// in that array. Array groups map one index to one color. Vector groups take x, y and z as
	/// three colors, and for panels and buttons w as the text color. The goal colors use only x and
	/// y.
	/// </summary>
	public void CalculateGameDataColors()
	{
		gameData.palette.elementColors = new Color[gameData.palette.elementColorIndices.Length];
		CalculateGameDataColorArray(gameData.palette.elementColorIndices, gameData.palette.elementColors);

		gameData.palette.mapBackgroundColors = new Color[gameData.palette.mapBackgroundColorsIndices.Length];
		CalculateGameDataColorArray(gameData.palette.mapBackgroundColorsIndices, gameData.palette.mapBackgroundColors);

		gameData.palette.mapButtonGrayedOutColors = new Color[gameData.palette.mapButtonGrayedOutColorsIndices.Length];
		CalculateGameDataColorArray(gameData.palette.mapButtonGrayedOutColorsIndices, gameData.palette.mapButtonGrayedOutColors);
		gameData.palette.mapButtonGrayedOutTextColor = gameData.palette.pieceColors[gameData.palette.mapButtonGrayedOutTextColorIndex];

		gameData.palette.mapButtonCurrentColors = new Color[gameData.palette.mapButtonCurrentColorsIndices.Length];
		CalculateGameDataColorArray(gameData.palette.mapButtonCurrentColorsIndices, gameData.palette.mapButtonCurrentColors);
		gameData.palette.mapButtonCurrentTextColor = gameData.palette.pieceColors[gameData.palette.mapButtonCurrentTextColorIndex];

		gameData.palette.mapButtonCompleteColors = new Color[gameData.palette.mapButtonCompleteColorsIndices.Length];
		CalculateGameDataColorArray(gameData.palette.mapButtonCompleteColorsIndices, gameData.palette.mapButtonCompleteColors);
		gameData.palette.mapButtonCompletedTextColor = gameData.palette.pieceColors[gameData.palette.mapButtonCompletedTextColorIndex];

		gameData.palette.mapDecorationsBig1 = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.mapDecorationsBigIndices[0], gameData.palette.mapDecorationsBig1);
		gameData.palette.mapDecorationsBig2 = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.mapDecorationsBigIndices[1], gameData.palette.mapDecorationsBig2);
		gameData.palette.mapDecorationsBig3 = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.mapDecorationsBigIndices[2], gameData.palette.mapDecorationsBig3);

		gameData.palette.mapDecorationsSmall1 = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.mapDecorationsSmallIndices[0], gameData.palette.mapDecorationsSmall1);
		gameData.palette.mapDecorationsSmall2 = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.mapDecorationsSmallIndices[1], gameData.palette.mapDecorationsSmall2);
		gameData.palette.mapDecorationsSmall3 = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.mapDecorationsSmallIndices[2], gameData.palette.mapDecorationsSmall3);

		gameData.palette.mapDecorationsSmall4 = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.mapDecorationsSmallIndices[3], gameData.palette.mapDecorationsSmall4);
		gameData.palette.mapDecorationsSmall5 = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.mapDecorationsSmallIndices[4], gameData.palette.mapDecorationsSmall5);
		gameData.palette.mapDecorationsSmall6 = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.mapDecorationsSmallIndices[5], gameData.palette.mapDecorationsSmall6);

		gameData.palette.mapDecorationsCloud1 = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.mapDecorationsCloudIndices[0], gameData.palette.mapDecorationsCloud1);
		gameData.palette.mapDecorationsCloud2 = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.mapDecorationsCloudIndices[1], gameData.palette.mapDecorationsCloud2);

		gameData.palette.starEmptyColors = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.starColorIndices[0], gameData.palette.starEmptyColors);
		gameData.palette.starFilledColors = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.starColorIndices[1], gameData.palette.starFilledColors);

		gameData.palette.uiPanelTitleColor = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.uiPanelTitleColorIndices, gameData.palette.uiPanelTitleColor);
		gameData.palette.uiPanelTitleTextColor = gameData.palette.pieceColors [(int)gameData.palette.uiPanelTitleColorIndices.w];

		gameData.palette.uiPanelBodyColor = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.uiPanelBodyColorIndices, gameData.palette.uiPanelBodyColor);
		gameData.palette.uiPanelBodyTextColor = gameData.palette.pieceColors [(int)gameData.palette.uiPanelBodyColorIndices.w];

		gameData.palette.uiPanelInsideBodyColor = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.uiPanelInsideBodyColorIndices, gameData.palette.uiPanelInsideBodyColor);
		gameData.palette.uiPanelInsideBodyTextColor = gameData.palette.pieceColors [(int)gameData.palette.uiPanelInsideBodyColorIndices.w];

		gameData.palette.buttonColor = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.buttonColorIndices, gameData.palette.buttonColor);
		gameData.palette.buttonTextColor = gameData.palette.pieceColors [(int)gameData.palette.buttonColorIndices.w];

		gameData.palette.buttonCancelColor = new Color[3];
		CalculateGameDataColorArrayFromVector(gameData.palette.buttonCancelColorIndices, gameData.palette.buttonCancelColor);
		gameData.palette.buttonCancelTextColor = gameData.palette.pieceColors [(int)gameData.palette.buttonCancelColorIndices.w];

		gameData.palette.goalTextColor = gameData.palette.pieceColors[(int)gameData.palette.goalColorIndices.x];
		gameData.palette.goalCheckmarkColor = gameData.palette.pieceColors[(int)gameData.palette.goalColorIndices.y];
	}

	/// <summary>
	/// Sets colors[i] to pieceColors[indices[i]], so colors must be at least as long as indices.
	/// </summary>
	public void CalculateGameDataColorArray(int[] indices, Color[] colors)
	{
		for (int i = 0; i < indices.Length; i++) {
			int index = indices [i];
			colors[i] = gameData.palette.pieceColors[index];
		}
	}

	/// <summary>
	/// Float components are truncated to indices, so (2, 5, 7) yields pieceColors[2], [5] and [7].
	/// Vector4 arguments convert implicitly and drop w, which callers read separately.
	/// </summary>
	public void CalculateGameDataColorArrayFromVector(Vector3 indices, Color[] colors)
	{
		colors [0] = gameData.palette.pieceColors [(int)indices.x];
		colors [1] = gameData.palette.pieceColors [(int)indices.y];
		colors [2] = gameData.palette.pieceColors [(int)indices.z];
	}

	/// <summary>
	/// audioSource stays null, and GetAudioSource returns null, until this runs.
	/// </summary>
	public virtual void Init()
	{
		audioSource = GetComponent<AudioSource> ();


	}

	public BlockGame_GameManager.GameState GetGameState()
	{
		return gameState;
	}

	/// <summary>
	/// Setting the current state again does nothing. Otherwise the outgoing popup gets its exit
	/// animation, the state is recorded and the new state's canvas is shown with extra effects per
	/// state. NoMovesPossile and None have no case, so switching to them only changes the stored
	/// state.
	/// </summary>
	public void SetGameState(GameState newGameState)
	{
        if(newGameState != gameState)
        {
			stopInputTimer = 0;
			// This bounds check covers states with no canvas, such as None (13), and canvases
			// without a popup.
			if ((int)gameState >-1 && (int)gameState < popups.Length && popups[(int)gameState] != null && popups[(int)gameState] != null)
			{
				popups [(int)gameState].PlayExitAnimation ();
			}
            
			prevGameState = gameState;
            gameState = newGameState;
            
            
            
            switch (gameState)
            {
				case GameState.Loading:
					HideAllPopups (2);
					gameCanvases[(int)gameState].SetActive(true);
					break;
                case GameState.LevelMap:
					HideAllPopups (0);
					gameCanvases[(int)gameState].SetActive(true);
					MonoBehaviourSingleton<BlockGame_LevelScroll>.Instance.UpdateMapButtonObjects ();
						MonoBehaviourSingleton<BlockGame_MusicController>.Instance.PlayLevelMapMusic();
					changeInGameMusic = true;
                    break;
                case GameState.LevelStart:
					HideAllPopups(3);
					// The InGame canvas is turned on under the start popup while the board itself
					// is hidden.
					gameCanvases[(int)GameState.InGame].SetActive(true);
					MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.HideGameBoard ();
					gameCanvases [(int)gameState].SetActive (true);
						popups[((int)gameState)].PlayEnterAnimation();
					break;
                case GameState.InGame:
					// Starting at index 2 leaves the Loading and LevelMap canvases as they are.
					HideAllPopups(2);//we dont want to hide game board
					MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.SetBoardState(BlockGame_BoardManager.BoardState.DropBlocks);
					MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.ShowGameBoard ();
					changeInGameMusic = false;
                    break;
                case GameState.QuitConfirmation:
                case GameState.LevelComplete:
                case GameState.OutOfMoves:
                case GameState.LevelFailed:
				case GameState.RateUs:
				case GameState.InGameOptionsMenu:
				case GameState.OptionsMenu:
				case GameState.Present:
					HideAllPopups(2);
					gameCanvases[(int)gameState].SetActive(true);
						popups[((int)gameState)].PlayEnterAnimation();
					if (gameState == GameState.LevelComplete || gameState == GameState.LevelFailed)
					{
						changeInGameMusic = true;
					}
					// Out of moves and the in-game options keep the board visible behind their
					// popup.
					if(gameState != GameState.OutOfMoves && gameState != GameState.InGameOptionsMenu)
					{
						MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.HideGameBoard();
					}
					break;
            }
        }

    }

	/// <summary>
	/// Deactivates canvases from startIndex upward. It always skips the InGame canvas and any
	/// canvas whose popup is still animating, so an exit animation started just before is not cut
	/// off.
	/// </summary>
	public void HideAllPopups(int startIndex)
	{
		for(int i = startIndex; i < gameCanvases.Length; i++)
		{
			if (i != (int)GameState.InGame)
			{
				if ((popups [i] != null && popups [i].IsPlayingAnimation () == false) || popups [i] == null)
				{
						if (gameCanvases [i].activeSelf)
						{
							gameCanvases [i].SetActive (false);
						}
				}
			}
		}
	}

	/// <summary>
	/// An index out of range, including one past a shorter loaded array, returns 0.
	/// </summary>
	public int GetLevelStars(int levelIndexFromZero)
	{
		if(levelIndexFromZero >-1 && levelIndexFromZero < saveData.stars.Length)
		{
			return saveData.stars[levelIndexFromZero];
		}
		return 0;
	}

	/// <summary>
	/// Keeps only the best result, so a stored 2 stays 2 when 1 is reported. It does not save by
	/// itself.
	/// </summary>
	public void SetLevelStars(int levelIndex, int stars)
	{
		if(levelIndex > -1 && levelIndex < saveData.stars.Length && saveData.stars[levelIndex] < stars)
		{
			saveData.stars[levelIndex] = stars;
		}
		CalculateLastCompletedMapLevel();
	}

	/// <summary>
	/// Sums stars over levels present in both the level set and the saved array. Stars [3, 0, 2]
	/// give a total of 5 and a last completed level of 2. The total is then pushed to the star
	/// counter.
	/// </summary>
	public void CalculateLastCompletedMapLevel()
	{
		totalStars = 0;
		lastCompletedMapLevel = -1;
		for(int i = 0; i < levelSet.levels.Count; i++)
		{
			if (i < saveData.stars.Length)
			{
				totalStars += saveData.stars [i];
				if (saveData.stars[i] > 0) {
					lastCompletedMapLevel = i;
				}
					
			}
		}
		starCount.UpdateTotalStarCount(totalStars);
	}

	public int GetLastCompletedLevel()
	{
		return lastCompletedMapLevel;
	}

	public int GetPresentLocation()
	{
		return saveData.presentLocation;
	}

	public void ShowLevelStartPopup()
	{
		SetGameState (GameState.LevelStart);
	}

	// Update is called once per frame
	public virtual void Update () {
		// When loading ends, a player with no stars is sent straight to the start screen of level
		// 0 instead of staying on the map.
		if (gameState == GameState.Loading) {
			loadingTimer -= Time.deltaTime;
			if (loadingTimer <= 0) {
				Singleton<BlockGame_Analytics>.Instance.SendUserData ();
				SetGameState (GameState.LevelMap);
				if (lastCompletedMapLevel == -1) {
					LoadLevelAndGoToStartScreen (0);
				}
			}
		}

		if (stopInputTimer < stopInputAmount) {
			stopInputTimer += Time.deltaTime;
		}

		// In a screenshot batch, this waits for the one-second delay set below and for the board
		// to accept input, then loads the next listed level.
		if (gameState == BlockGame_GameManager.GameState.InGame && MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetBoardState () == BlockGame_BoardManager.BoardState.PlayerInput && generateScreenshotsGoToLevelTimer > 0) {
			generateScreenshotsGoToLevelTimer -= Time.deltaTime;
			if (generateScreenshotsGoToLevelTimer <= 0) {
				GenerateScreenshotForLevel (generateScreenshotLevels [generateScreenshotsIndex]);
			}
		}

		// When a shot is reported during a batch, the batch moves to the next level index, and it
		// stops after the last entry.
		if(screenshot.TryToTakeScreenshot(Time.deltaTime) == true)
		{
			Debug.LogFormat ("screenshot.TryToTakeScreenshot() TRUE");
			if (generateScreenshots && gameState == BlockGame_GameManager.GameState.InGame) {
				
				generateScreenshotsIndex++;
				if (generateScreenshotsIndex < generateScreenshotLevels.Length) {
					generateScreenshotsGoToLevelTimer = 1;
				}
				else
				{
					generateScreenshots = false;
				}
			}
		}

		// While a batch is running, this adds one random booster per frame whenever the board is
		// ready for input. When the count reaches generateScreenshotsMoves for the current level,
		// it requests a shot. If that entry is 3, three boosters are added and then the next
		// numbered screenshot is taken.
		if (gameState == BlockGame_GameManager.GameState.InGame && generateScreenshots == true && generateScreenshotsGoToLevelTimer <= 0 && MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetBoardState () == BlockGame_BoardManager.BoardState.PlayerInput && generateScreenshotsMove < generateScreenshotsMoves[generateScreenshotsIndex]) {
			Debug.LogFormat ("BlockGame_BoardManager.Instance.BotTestOneMove()");
				MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.AddRandomBoosterToBoard ();
			generateScreenshotsMove++;
			if (generateScreenshotsMove == generateScreenshotsMoves[generateScreenshotsIndex]) {
				string screenshotName = "screenshot" + screenshotIndex + ".png";
				screenshotIndex++;
				MonoBehaviourSingleton<BlockGame_GameManager>.Instance.screenshot.TakeScreenshot (screenshotName, 1, 2);
			}
		}

	}

	public void BackToLevelMap()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("menu cancel");
		SetGameState (GameState.LevelMap);
		MonoBehaviourSingleton<BlockGame_LevelScroll>.Instance.HideMapButtons (false);
		// Scrolls to the level after the last completed one. A value of -1 gives 0, and 4 gives 5.
		int scrollToLevel = (lastCompletedMapLevel < 0) ? 0 : (lastCompletedMapLevel + 1);
		MonoBehaviourSingleton<BlockGame_LevelScroll>.Instance.ScrollToLevel (scrollToLevel);
	}

	public void GoToQuitConfirmation()
	{
		SetGameState (GameState.QuitConfirmation);
	}

	public void GoToRateUs()
	{
		SetGameState(GameState.RateUs);
	}

	public void GoToOptionsMenu()
	{
		SetGameState(GameState.OptionsMenu);
	}
	public void GoToInGameOptionsMenu()
	{
		SetGameState(GameState.InGameOptionsMenu);
	}

	public void GoToPresentMenu()
	{
			// Opens only once the next level reaches presentLocation. With presentLocation 10,
			// lastCompletedMapLevel must be at least 9, and otherwise nothing happens.
			if ((lastCompletedMapLevel + 1) >= (saveData.presentLocation)) {
				SetGameState (GameState.Present);
			}
	}

	public void GoToGooglePlayRateUsScreen()
	{
		// Opens the store page for this app's identifier, then returns to the level start screen.
		Application.OpenURL("market://details?id=" + Application.identifier);
		GoToLevelStartScreen ();
	}

	/// <summary>
	/// During play or on completion, the stars come from the moves left. In other states, the saved
	/// best for the board's level is used.
	/// </summary>
	public int GetNumStarsForCurrentState()
	{
		int numStars = 1;
		if (gameState == BlockGame_GameManager.GameState.InGame || gameState == BlockGame_GameManager.GameState.LevelComplete) {
			numStars = MonoBehaviourSingleton<BlockGame_BoardManager> .Instance.GetNumStarsForMovesLeft ();
		} else {
			numStars = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GetLevelStars (MonoBehaviourSingleton<BlockGame_BoardManager> .Instance.levelIndex);

		}
		return numStars;
	}

	public void GoToLevelCompleted()
	{
		Singleton<BlockGame_Analytics>.Instance.SendLevelData (1);
		MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX ("level completed");
		// Stars are stored and saved before TintButtons runs and before the state changes.
		int stars = GetNumStarsForCurrentState();
		SetLevelStars (MonoBehaviourSingleton<BlockGame_BoardManager> .Instance.levelIndex, stars);
		Save ();
		MonoBehaviourSingleton<BlockGame_LevelScroll>.Instance.TintButtons ();
		SetGameState (GameState.LevelComplete);
	}

	public void GoToLevelFailed()
	{
		Singleton<BlockGame_Analytics>.Instance.SendLevelData (0);
		MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX ("level failed");
		SetGameState (GameState.LevelFailed);
		MonoBehaviourSingleton<BlockGame_BoardManager> .Instance.currentLevel.IncrementPieceSeedIndex ();
	}

	public void GoToOutOfMoves()
	{
		SetGameState (GameState.OutOfMoves);
	}

	public void RestartCurrentLevel()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX ("menu select");
		LoadLevelAndGoToStartScreen(MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.levelIndex);
	}
	//Called from map screen or Reset button
	public void LoadLevelAndGoToStartScreen(int levelIndex)
	{
		MonoBehaviourSingleton<BlockGame_BoardManager> .Instance.SetLevelIndex (levelIndex);
		MonoBehaviourSingleton<BlockGame_BoardManager> .Instance.LoadLevel();
		GoToLevelStartScreen ();
		MonoBehaviourSingleton<BlockGame_LevelScroll>.Instance.HideMapButtons (true);
	}

	public void GoToLevelStartScreen()
	{
		Singleton<BlockGame_Analytics>.Instance.SendLevelData (2);
		MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX ("menu select");
		SetGameState(GameState.LevelStart);
	}


	/// <summary>
	/// Advances the level index first. If the new index equals presentLocation, the present menu is
	/// tried and the level is not loaded. Otherwise the level loads, and index 55 gives (55-5)%50 =
	/// 0 and opens rate-us, while 54 goes to the start screen.
	/// </summary>
	public void GoToNextLevel()
	{

		MonoBehaviourSingleton<BlockGame_BoardManager> .Instance.SetLevelIndex (MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.levelIndex + 1);
		if(MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.levelIndex == GetPresentLocation())
		{
			GoToPresentMenu ();
		}else
		{
			MonoBehaviourSingleton<BlockGame_BoardManager> .Instance.LoadLevel();
			//show the rate us popup on level 5 and every 50 levels after
			if(MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.levelIndex >= 5 && ((MonoBehaviourSingleton<BlockGame_BoardManager> .Instance.levelIndex - 5)%50) == 0)
			{
				GoToRateUs();
			}else
			{
				GoToLevelStartScreen ();
			}
		}
	}

	public AudioSource GetAudioSource()
	{
		return audioSource;
	}

	public void ContinueGame()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX ("menu select");
		MonoBehaviourSingleton<BlockGame_GameManager>.Instance.SetGameState(BlockGame_GameManager.GameState.InGame);
	}

	/// <summary>
	/// Acts only when the canvas's active state differs from value. Hiding only plays the exit
	/// animation, and this method does not deactivate the canvas.
	/// </summary>
	public void ShowNoMovesPossiblePopup(bool value)
	{
		if(gameCanvases[(int)GameState.NoMovesPossile].activeSelf != value)
		{
			if (value)
			{
				gameCanvases[(int)GameState.NoMovesPossile].SetActive(value);
				popups[(int)GameState.NoMovesPossile].PlayEnterAnimation();
			}
			else
			{
				popups[(int)GameState.NoMovesPossile].PlayExitAnimation();
			}
		}
	}

	public void AddLevels()
	{
		levelSet.AddLevels ();
	}

	/// <summary>
	/// Each source is flipped on its own, so two sources with different mute states stay different.
	/// </summary>
	public void ToggleMusicMute()
	{
		MonoBehaviourSingleton<BlockGame_MusicController>.Instance.inGameAudioSource.mute = !MonoBehaviourSingleton<BlockGame_MusicController>.Instance.inGameAudioSource.mute;
        MonoBehaviourSingleton<BlockGame_MusicController>.Instance.levelMapAudioSource.mute = !MonoBehaviourSingleton<BlockGame_MusicController>.Instance.levelMapAudioSource.mute;
	}

	public void ToggleSFXMute()
	{
		MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute = !MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute;
	}

	public bool GameBoardInputOK()
	{
		return (stopInputTimer >= stopInputAmount);
	}

	/// <summary>
	/// Shared by TakeScreenshot and the batch. It numbers files screenshot1.png, screenshot2.png
	/// and so on.
	/// </summary>
	int screenshotIndex = 1;

	[ContextMenu("TakeScreeshot")]
	public void TakeScreenshot()
	{
		string screenshotName = "screenshot" + screenshotIndex + ".png";
		ScreenCapture.CaptureScreenshot (screenshotName  , 1);
		screenshotIndex++;
	}

	/// <summary>
	/// Reads index 0 at once, so generateScreenshotLevels must be non-empty and as long as
	/// generateScreenshotsMoves.
	/// </summary>
	[ContextMenu("GenerateScreenshots")]
	public void GenerateScreenshots()
	{
		Debug.LogFormat ("GenerateScreenshots()");
		generateScreenshots = true;
		generateScreenshotsIndex = 0;
		GenerateScreenshotForLevel (generateScreenshotLevels [generateScreenshotsIndex]);
	}

	bool generateScreenshots = false;
	int generateScreenshotsMove = 0;
	public int[] generateScreenshotLevels;
	public int[] generateScreenshotsMoves;
	int generateScreenshotsIndex = 0;
	float generateScreenshotsGoToLevelTimer = 0;

	/// <summary>
	/// Clears the per-level counters, loads the level and starts play so the batch loop in Update
	/// can add boosters.
	/// </summary>
	public void GenerateScreenshotForLevel(int levelIndex)
	{
		Debug.LogFormat ("GenerateScreenshotForLevel({0})", levelIndex);
		generateScreenshotsGoToLevelTimer = 0;
		generateScreenshotsMove = 0;
		LoadLevelAndGoToStartScreen (levelIndex);
		MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.LoadStartGame ();
	}

	public CommonScreenshot screenshot = new CommonScreenshot();

	public void CreateIcon()
	{	
		MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.CreateIcon();
	}
	BinaryFormatter binaryFormatter = new BinaryFormatter { Binder = new SaveDataBinder() };

	/// <summary>
	/// Matches by full type name and ignores the assembly name. Any other name throws a
	/// SerializationException, which Load catches.
	/// </summary>
	sealed class SaveDataBinder : SerializationBinder
	{
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(BlockGame_SaveData).FullName)
			{
				return typeof(BlockGame_SaveData);
			}
			if (typeName == typeof(Match2_SaveData).FullName)
			{
				return typeof(Match2_SaveData);
			}
			throw new SerializationException("Unexpected type in save data: " + typeName);
		}
	}

	/// <summary>
	/// File.Create replaces any existing file, and the whole saveData object is written each time.
	/// </summary>
	public void Save()
	{
		FileStream file = File.Create (Application.persistentDataPath + "/BlockGameSave.dat");
		binaryFormatter.Serialize (file, saveData);
		file.Close();
	}

	public void Load()
	{
		if (File.Exists (Application.persistentDataPath + "/BlockGameSave.dat")) {
			using (FileStream file = File.Open(Application.persistentDataPath + "/BlockGameSave.dat", FileMode.Open)) {
				// A file that fails to deserialize is closed and read as no save, so the fresh
				// defaults stay and the next save replaces it.
				try {
					saveData = (BlockGame_SaveData)binaryFormatter.Deserialize (file);
				}
				catch (SerializationException) {
				}
			}
		}

		// This runs even when no file exists or reading failed, so the totals always match
		// whichever saveData is current.
		CalculateLastCompletedMapLevel();
	}



	/// <summary>
	/// These are set in Awake and Start and used only for the startup-time log.
	/// </summary>
	public float timerStart;
	public float timerEnd;

}
