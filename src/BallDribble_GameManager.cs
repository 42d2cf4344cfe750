/*
 * Runs the game's top-level state machine and connects the menus, the board, sound and ads.
 * SetGameState hides every menu UI, then shows the one that belongs to the new state and tells the
 * board manager when the main menu opens. Awake and Start register ad callbacks and options-menu
 * delegates, set up localization and the light, and pass tuning values from gameData to the
 * player. Update waits out the loading time, then calls Load and switches to the main menu. Save
 * and Load keep the level index and mute flags in a JSON file under the persistent data path.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class BallDribble_GameManager : Common_GameManager<BallDribble_GameManager>
{
	public enum GameState
	{
		None,
		Loading,
		MainMenu,
		InGame,
		GameOver,
		OptionsMenu,
	}
	/// <summary>
	/// Starts at None, the enum's default, so the first SetGameState(Loading) in Awake counts as a
	/// real change.
	/// </summary>
	public GameState gameState;

	//
	// GameData
	// 
	[Header ("GameData")]
	public BallDribble_GameData gameData;
	public BallDribble_BoardManager boardManager;

	[Header ("Light")]
	public GameObject directionalLight;

	//
	// Menus
	//
	[Header ("Menus")]
	public GameObject mainMenuUI;
	public BallDribble_GameOver gameOverUI;
	public Common_RateUs rateUsUI;
	public Common_OptionsMenu optionsMenuUI;
	public BallDribble_LevelComplete levelCompleteUI;

	[Header("Interstitials")]
	public float interstitialDelayTime = 1f;
	/// <summary>
	/// Starting at -60 lets the first ShowInterstitial pass its 60-second gap check at once: at 5
	/// s, 5 - (-60) = 65 ≥ 60.
	/// </summary>
	public float interstitialCalledTime = -60;
	public bool interstitialCalled;

	[Header("Save/Load")]
	public BallDribble_SaveData saveData;
	/// <summary>
	/// Appended directly to Application.persistentDataPath, so the leading slash acts as the path
	/// separator.
	/// </summary>
	string saveGameFile = "/BallDribble1.dat";

	//
	// Level Generation
	//
	BallDribble_LevelGenerator levelGenerator = new BallDribble_LevelGenerator();

	/// <summary>
	/// Compared with the zero-based currentLevelIndex, so 3 means the player reached the level
	/// shown as 4.
	/// </summary>
	int showRateUsAfterLevelIndex = 3;

	//
	// OnStateChange Event
	//
	public delegate void StateChange(GameState newState);
	/// <summary>
	/// Invoked by SetGameState with no null check, so a handler must be subscribed before the first
	/// non-Loading state change.
	/// </summary>
	public static event StateChange OnStateChange;

	protected override void Awake ()
	{
		base.Awake ();


		Input.multiTouchEnabled = false;



		// Subscribing here, before any state change, keeps the event non-null when SetGameState
		// later fires it.
		OnStateChange += OnStateChanged;
		// Loading is the one state that does not fire OnStateChange; it resets the loading timer
		// and starts the loading UI fade.
		SetGameState (GameState.Loading);

		CommonCapsule.Instance.RegisterRewardedAvailableVideoDelegate (OnRVAvailabilityChanged);
		CommonCapsule.Instance.RegisterRVRewardReceivedDelegate (OnRVRewardReceived);

		LocalizationManager.Instance.commonLocalizationData = gameData.commonLocalizationData;
		LocalizationManager.Instance.localizationData = gameData.localizationData;
		Quaternion lightrot = Quaternion.Euler (gameData.lightRotation);
		directionalLight.transform.localRotation = lightrot;

		rateUsUI.CloseRateUs();
	}



	void OnRVAvailabilityChanged (bool isReady)
	{
		gameOverUI.RewardedVideosAvailable (isReady);
	}

	void OnRVRewardReceived (string rvName)
	{
		boardManager.RewardedVideoRewardRewardReceived (rvName);
	}

	protected override void Start ()
	{
		base.Start();
		SoundManager.Instance.SetSoundData (gameData.soundData);
		Common_OptionsMenu.backToMainMenuDelegate = GoToMainMenu;
		Common_OptionsMenu.muteSFXDelegate = MuteSFX;
		Common_OptionsMenu.muteMusicDelegate = MuteMusic;
		Common_OptionsMenu.toggleMuteDelegate = ToggleMute;
		MusicManager.Instance.audioClips = GetGameData ().soundData.music;
		// Does nothing when Awake already set Loading, because SetGameState ignores a state it is
		// already in.
		SetGameState (GameState.Loading);

		boardManager.player.forceMultiplier = gameData.forceMultiplier;
		boardManager.player.diffMultiplier = gameData.diffMultiplier;
		boardManager.player.firingRate = gameData.firingRate;
		// When this flag is off, levelData is used exactly as stored in gameData.
		if (gameData.generateLevelsOnStart)
			levelGenerator.GenerateLevels ();
	}

	// Change to game state
	public void SetGameState (GameState newGameState)
	{
		// A repeated state returns here without firing the event or touching any UI.
		if (gameState != newGameState)
		{
			gameState = newGameState;

			// Fire state change event
			if (gameState != GameState.Loading)
				OnStateChange (gameState);

			// Turn all UIs off
			mainMenuUI.SetActive (false);
			gameOverUI.gameObject.SetActive (false);
			rateUsUI.gameObject.SetActive (false);
			optionsMenuUI.gameObject.SetActive (false);
			levelCompleteUI.gameObject.SetActive (false);


			// Update counts loadingTimer back up from zero and leaves Loading once it reaches
			// loadingTime.
			if (gameState == GameState.Loading)
			{
				loadingTimer = 0f;
				commonLoadingUI.StartFadeOut ();
			}
			if (gameState == GameState.MainMenu)
			{
				mainMenuUI.SetActive (true);
				boardManager.SetBoardState (BallDribble_BoardManager.BoardState.MainMenu);
			}

			if (gameState == GameState.GameOver)
			{
				gameOverUI.gameObject.SetActive (true);
			}
			if (gameState == GameState.OptionsMenu)
			{
				optionsMenuUI.gameObject.SetActive (true);
			}
		}
	}

	void OnStateChanged (GameState gameState)
	{
		
	}



	public void GoToMainMenu ()
	{
		// reset condtion of board to starting point
		boardManager.ResetGame (true);

		SetGameState (GameState.MainMenu);


		// Past the threshold level, the rate-us prompt takes the place of the interstitial until
		// it has been shown once.
		if (boardManager.currentLevelIndex >= showRateUsAfterLevelIndex &&
			!CommonCapsule.Instance.RateUsAlreadyShown())
		{
			rateUsUI.ShowRateUs ();
		}
		else
		{
			ShowInterstitial ();
		}
	}

	public void GoToOptionsMenu ()
	{
		SetGameState (GameState.OptionsMenu);
	}

	public void ShowInterstitial ()
	{
		Debug.LogFormat ("Time.realtimeSinceStartup {0}", Time.realtimeSinceStartup);
		// At most one interstitial per 60 s of real time; the timestamp is reset on each attempt,
		// even if no ad appears.
		if ( Time.realtimeSinceStartup - interstitialCalledTime >= 60f)
		{
			interstitialCalledTime = Time.realtimeSinceStartup;
			interstitialCalled = CommonCapsule.Instance.ShowInterstitial ();
			
		}
	}

	public void GoToGameOver (string gameOverMessage)
	{
		// The state change runs first because it activates gameOverUI, which then receives the
		// message.
		SetGameState (GameState.GameOver);
		gameOverUI.ShowGameOverMessage (gameOverMessage);
	}

	public void StartGame ()
	{
		SetGameState (GameState.InGame);
		boardManager.StartGame ();
	}

	public void Retry ()
	{
		// The board resets before the state switches, so InGame starts from the reset board.
		boardManager.Retry();
		SetGameState (GameState.InGame);
	}

	public BallDribble_GameData GetGameData ()
	{
		return gameData;
	}

	protected override void Update ()
	{
		base.Update ();
		if (gameState == GameState.Loading)
		{
			loadingTimer += Time.deltaTime;
			
			// Load runs before the switch to the main menu, so the saved level index and mute
			// settings are in place when the menu appears.
			if (loadingTimer >= loadingTime)
			{
				Load ();
				SetGameState (GameState.MainMenu);
				MusicManager.Instance.PlayMusic (0);
			}
		}
	}

	public void Save ()
	{
		// Reads the live mute states and the level index into saveData, then overwrites the whole
		// file.
		saveData.muteSFX = SoundManager.Instance.audioSource.mute;

		saveData.currentLevelIndex = boardManager.currentLevelIndex;
		saveData.muteMusic = MusicManager.Instance.muteMusic;

		System.IO.File.WriteAllText (Application.persistentDataPath + saveGameFile, JsonUtility.ToJson (saveData));
	}
	public void Load ()
	{
		
		if (System.IO.File.Exists (Application.persistentDataPath + saveGameFile))
		{
			try
			{
				// JsonUtility throws ArgumentException on malformed JSON; the catch leaves
				// saveData as it was.
				BallDribble_SaveData loadedData = JsonUtility.FromJson<BallDribble_SaveData> (System.IO.File.ReadAllText (Application.persistentDataPath + saveGameFile));
				if (loadedData != null)
					saveData = loadedData;
			}
			catch (System.ArgumentException)
			{
			}
		}

		// Runs even when no file exists, so a first launch uses saveData's default values.
		boardManager.currentLevelIndex = saveData.currentLevelIndex;


		MuteSFX (saveData.muteSFX);
		MuteMusic (saveData.muteMusic);
	}


}
