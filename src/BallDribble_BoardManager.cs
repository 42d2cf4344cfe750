/*
 * Drives one run of the dribbling game: it moves the camera forward each physics step, keeps the
 * ball, player and floor tiles in step with it, and switches UI panels and music as the board
 * state changes. Start spawns the optional ball and follow-camera prefab from the game data, then
 * calls ResetGame, which places the player, camera and ball and asks the floor manager to rebuild
 * its tiles. While Playing, FixedUpdate advances the camera, Update fires the player's bullets on
 * a timer, and LateUpdate checks for falling behind, updates the progress bar and shifts
 * everything back past movementResetLimit. Level completion, retry and rewarded-video continue all
 * route through SetBoardState and the floor manager.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;

public class BallDribble_BoardManager : MonoBehaviour
{
	/// <summary>
	/// Current phase of the board; change it only through SetBoardState so the UI panels and the
	/// music mute setting follow it.
	/// </summary>
	public BoardState boardState;
	public enum BoardState
	{
		None,
		MainMenu,
		Playing,
		GameOver,
		Continue
	}

	#region Camera
	[Header("Camera")]
	public Camera mainCamera;
	public Vector3 cameraStartPosition;
	public Vector3 cameraOffset;
	public Vector3 prevCameraPosition;
	public Rigidbody cameraRB;
	#endregion



	#region Menus
	[Header("Menus")]
	public BallDribble_InGameUI inGameUI;
	public GameObject continueUI;
	#endregion

	#region Game Objects
	[Header("Game Objects")]
	public GameObject gameObjectsParent;
	#endregion

	#region Ball
	[Header("Ball")]
	public BallDribble_Ball ball;
	public Vector3 ballStartPosition;
	#endregion

	#region Player
	[Header("Player")]
	public BallDribble_Player player;
	#endregion

	#region Floor
	[Header("Floor")]
	public BallDribble_FloorManager floorManager;
	#endregion

	#region In Game
	[Header("In Game")]
	public int currentLevelIndex;
	/// <summary>
	/// Z distance after which LateUpdate shifts the camera, ball, player and floor back by this
	/// amount; at 10, a camera at z 10.3 moves to 0.3, so coordinates stay small during a long run.
	/// </summary>
	public float movementResetLimit = 10;
	public UnityEngine.UI.RawImage progressImage;
	public bool showOnFloorProgress;
	/// <summary>
	/// When true, GetForwardVelocity returns 0 and the camera stops; a floor tile with
	/// pauseOnThisFloor sets it, and ResetGame clears it.
	/// </summary>
	public bool pauseForwardMovement;
	/// <summary>
	/// Set true by GoToLevelComplete and back to false by LevelStartTrigger.
	/// </summary>
	public bool playerInvincible;
	#endregion

	#region Bullet Firing
	[Header("Bullet Firing")]
	float bulletFireTimer;
	#endregion

	#region TEST
	[Header("TEST")]
	public bool testMoveForward = true;

	/// <summary>
	/// The music mute setting saved before game over forces mute, so that leaving GameOver can
	/// restore it.
	/// </summary>
	bool preGameOverMute;
	#endregion

	#region Init and Start
	void Awake()
    {
		Debug.LogFormat ("Screen size {0},{1}", Screen.width, Screen.height);
		// The camera must carry a Rigidbody, since FixedUpdate moves it with MovePosition.
		cameraRB = mainCamera.GetComponent<Rigidbody> ();
		cameraRB.velocity = Vector3.zero;
	}

	void Start()
	{
		var gameData = GetGameData();
		// Load ball
		if (gameData.ball != null)
		{
			// The ball goes under gameObjectsParent, so ResetGame's ballStartPosition is a local
			// position relative to that parent.
			ball = Instantiate(GetGameData().ball);
			ball.transform.parent = gameObjectsParent.transform;
			ball.boardManager = this;
		}

		if (gameData.followCameraPrefab != null)
		{
			var followCameraPrefab = Instantiate(GetGameData().followCameraPrefab);
			// As a child of the main camera, the follow-camera prefab moves with it; its
			// configured rotation is given as Euler angles in degrees.
			followCameraPrefab.transform.parent = mainCamera.transform;
			Quaternion eulerRotation = Quaternion.Euler(GetGameData().followCameraRotation);
			followCameraPrefab.transform.localRotation = eulerRotation;
			followCameraPrefab.transform.localPosition = GetGameData().followCameraPosition;
		}
		progressImage.texture = gameData.progressImageTexture;
		// Only the first configured background color is used here.
		mainCamera.backgroundColor = gameData.backgroundColors[0];

		MonoBehaviourSingleton<CommonCapsule>.Instance.ShowBanner();
		// Capture the mute setting now so a restore on leaving GameOver has a value even before
		// the first game over.
		preGameOverMute = MonoBehaviourSingleton<MusicManager>.Instance.muteMusic;
		// startOver true rebuilds the floor from the first tile of the current level.
		ResetGame (true);
	}

	public void StartGame()
	{
		SetBoardState (BoardState.Playing);
		// Level data is sent with 0 here, 1 on completion and -1 on failure.
		Singleton<SELRETECAnalytics>.Instance.SendLevelData (currentLevelIndex, 0);
		MonoBehaviourSingleton<CommonCapsule>.Instance.SendLevelStartEvent (currentLevelIndex);
		player.StartGame ();
	}

	/// <summary>
	/// The value is a z step per physics step, not per second: FixedUpdate adds it to the camera's
	/// z with no delta time, so 0.2 at 50 fixed steps per second moves 10 units a second.
	/// </summary>
	public float GetForwardVelocity() {
		float forwardVelocity = 0;

		if (!pauseForwardMovement) {
			forwardVelocity = GetGameData().levelData[currentLevelIndex].forwardVelocity;
			if (!testMoveForward) {
				forwardVelocity = 0;
			}
		}
		return forwardVelocity;
	}

	/// <summary>
	/// Puts the player back, clears its crash flag, places the camera at player position plus
	/// cameraOffset, stops the camera and ball, then rebuilds the floor. With startOver false the
	/// floor manager steps back from its current tile index instead of starting from 0.
	/// </summary>
	public void ResetGame(bool startOver) {

		player.ResetPosition();
		player.playerObject.ClearCrashed();
		Vector3 cameraPosition = player.transform.position + cameraOffset;
		mainCamera.transform.position = cameraPosition;
		cameraRB.velocity = Vector3.zero;
		prevCameraPosition = mainCamera.transform.position;

		pauseForwardMovement = false;
		if (ball != null) {
			ball.transform.localPosition = ballStartPosition;
			ball.rb.velocity = Vector3.zero;
		}

		floorManager.ResetLevel (startOver);
	}

	/// <summary>
	/// Does nothing when the state is unchanged. Otherwise it hides both panels first and then
	/// shows only the one the new state needs. Leaving GameOver restores the saved mute setting;
	/// entering GameOver saves it and forces mute, so a player who had muted music stays muted
	/// after continuing.
	/// </summary>
	public void SetBoardState(BoardState newBoardState)
	{
		if (boardState != newBoardState)
		{
			inGameUI.gameObject.SetActive (false);
			continueUI.SetActive (false);

			if (boardState == BoardState.GameOver)
			{
				MonoBehaviourSingleton<MusicManager>.Instance.Mute (preGameOverMute);
			}

			boardState = newBoardState;

			if (boardState == BoardState.MainMenu)
			{
				floorManager.ResetLevel (true);
			}

			if (boardState == BoardState.Playing)
			{
				inGameUI.gameObject.SetActive (true);
				inGameUI.UpdateLevelUI (GetGameData ().showNextLevel);
			}

			if (boardState == BoardState.Continue)
			{
				continueUI.SetActive (true);
			}

			if (boardState == BoardState.GameOver)
			{
				// Stop the camera so it does not drift behind the game-over screen.
				cameraRB.velocity = Vector3.zero;
				MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX ("game over");
				preGameOverMute = MonoBehaviourSingleton<MusicManager>.Instance.muteMusic;
				MonoBehaviourSingleton<MusicManager>.Instance.Mute (true);
			}
		}
	}
	#endregion

	#region Level
	/// <summary>
	/// Acts only when the reporting level equals currentLevelIndex, so a second trigger for the
	/// same level after the increment returns false. It rebases the floor index, advances and wraps
	/// the level, refreshes the UI, saves, and grants invincibility until LevelStartTrigger.
	/// </summary>
	public bool GoToLevelComplete(int levelIndex)
	{
		Debug.LogFormat ("GoToLevelComplete({0}) == {1}", levelIndex,currentLevelIndex);
		if (levelIndex == currentLevelIndex) {
			Debug.LogFormat ("floorManager.IncrementLevel();");
			MonoBehaviourSingleton<CommonCapsule>.Instance.SendLevelEndEvent (currentLevelIndex, 0);
			// Must run before currentLevelIndex++, because it subtracts the tile count of the
			// level just finished.
			floorManager.IncrementLevel();
			currentLevelIndex++;
			// Wraps after the last level: with 5 levels, finishing level 4 returns to 0.
			currentLevelIndex %= GetGameData().levelData.Length;
			inGameUI.UpdateLevelUI(GetGameData().showNextLevel);
			MonoBehaviourSingleton<CommonCapsule>.Instance.SendLevelStartEvent (currentLevelIndex);
			MonoBehaviourSingleton<BallDribble_GameManager>.Instance.Save ();
			playerInvincible = true;
			Singleton<SELRETECAnalytics>.Instance.SendLevelData (levelIndex, 1);
			return true;

		}
		return false;
	}

	public void LevelStartTrigger()
	{
		playerInvincible = false;
	}

	/// <summary>
	/// Only lowers the level index and refreshes the label; the floor manager's tile index is left
	/// as it is.
	/// </summary>
	public void DecrementLevel()
	{
		currentLevelIndex--;
		inGameUI.UpdateLevelUI (GetGameData().showNextLevel);
	}
	#endregion

	#region Game Flow
	/// <summary>
	/// Shows the continue panel and rebuilds the floor near the current tile rather than from the
	/// level's start.
	/// </summary>
	public void Retry()
	{
		SetBoardState (BoardState.Continue);
		ResetGame (false);
	}

	/// <summary>
	/// Switching to Playing hides the continue panel through SetBoardState.
	/// </summary>
	public void Continue()
	{
		SetBoardState(BoardState.Playing);
	}

	public void ShowRewardedVideoToContinue()
	{
		MonoBehaviourSingleton<CommonCapsule>.Instance.ShowRV ("RV_Continue");
	}

	/// <summary>
	/// Handles only the "RV_Continue" reward. With RVAdToContinue set it asks the game manager to
	/// retry; otherwise the reward skips the level: state returns to Playing, the current level's
	/// mosaics are cleared and the level is completed. The "Continued" event is sent in both cases.
	/// </summary>
	public void RewardedVideoRewardRewardReceived(string rvName) {

		if (rvName.Equals ("RV_Continue"))
		{
			if (GetGameData().RVAdToContinue)
			{
				MonoBehaviourSingleton<BallDribble_GameManager>.Instance.Retry ();
			}
			else
			{
				Debug.LogFormat ("RewardedVideoRewardRewardReceived({0})", rvName);
				MonoBehaviourSingleton<BallDribble_GameManager>.Instance.SetGameState (BallDribble_GameManager.GameState.InGame);
				SetBoardState (BallDribble_BoardManager.BoardState.Playing);
				floorManager.ClearMosaics (currentLevelIndex);
				// Passing currentLevelIndex makes the level check in GoToLevelComplete pass.
				GoToLevelComplete (currentLevelIndex);
			}
			MonoBehaviourSingleton<CommonCapsule>.Instance.SendEvent ("Continued");
		}

	}
	#endregion

	#region Update
	void FixedUpdate()
	{
		if (boardState == BoardState.Playing) {
			// The position before this step's move is recorded first.
			prevCameraPosition = cameraRB.position;
			Vector3 newPosition = cameraRB.position;
			newPosition.z += GetForwardVelocity ();
			cameraRB.MovePosition (newPosition);
		}
	}

    void Update()
    {
		// Bullets fire only when the game data has a mosaic bullet prefab.
		if (boardState == BoardState.Playing && GetGameData().mosaicBulletPrefab != null) {
			bulletFireTimer += Time.deltaTime;
			if (bulletFireTimer >= player.firingRate)
			{
				// The timer restarts at 0 rather than keeping the overshoot: with a 0.5 s rate, a
				// frame reaching 0.53 starts the next wait from zero.
				bulletFireTimer = 0;
				player.Fire ();
			}
		}
    }

    void LateUpdate()
    {
		if (boardState == BoardState.Playing) {
			// The ball or the player falling more than 2 units behind the camera ends the run, once.
			if (ball != null && ball.transform.position.z < mainCamera.transform.position.z - 2) {
				// gameOverMessages entry 1 is used when the ball falls behind, entry 2 when the
				// player does; the ball check takes precedence.
				string gameOverMessage = MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.gameOverMessages [1];
				GameOver (gameOverMessage);
			}
			else if (player.playerObject.transform.position.z < mainCamera.transform.position.z - 2) {
				string gameOverMessage = MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.gameOverMessages [2];
				GameOver (gameOverMessage);
			}
				
			// Progress
			Vector3 progressPosition = Vector3.zero;
			if (GetGameData ().progressType == BallDribble_GameData.ProgressType.Camera) {
				progressPosition = mainCamera.transform.position;
				progressPosition.z += 2;
			} else if (GetGameData ().progressType == BallDribble_GameData.ProgressType.Player) {
				progressPosition = player.playerObject.transform.position;
			} else if (GetGameData ().progressType == BallDribble_GameData.ProgressType.Ball) {
				progressPosition = ball.transform.position;
			}
			float progress = floorManager.GetProgress (progressPosition);
			if (GetGameData ().progressType == BallDribble_GameData.ProgressType.Mosaic) {
				progress = floorManager.GetMosaicProgress ();
			}
			// The progress bar is drawn by the raw image's material through its "_Progress" and
			// "_ProgressColor" properties.
			progressImage.material.SetFloat ("_Progress", progress);
			progressImage.material.SetColor ("_ProgressColor", GetGameData ().progressImageColor);



			// Reset movement
			if (mainCamera.transform.position.z > movementResetLimit)
			{
				// Camera, ball, player and floor all shift by the same amount in one frame, so
				// their relative positions and the floor manager's camera distance checks are
				// unchanged.
				Vector3 newCameraPosition = mainCamera.transform.position;
				newCameraPosition.z -= movementResetLimit;
				mainCamera.transform.position = newCameraPosition;

				if (ball != null) {
					Vector3 newBallPosition = ball.transform.position;
					newBallPosition.z -= movementResetLimit;
					ball.transform.position = newBallPosition;
				}

				player.MoveBack (movementResetLimit);
				floorManager.MoveBack (movementResetLimit);
			}
		}

	}
	#endregion
		
	#region Game Over
	/// <summary>
	/// The state change comes first, which stops the camera, plays the sound and mutes music; then
	/// the game manager shows the message, failure analytics go out with -1, and the player is
	/// told.
	/// </summary>
	public void GameOver(string gameOverMessage)
	{
		SetBoardState (BoardState.GameOver);
		MonoBehaviourSingleton<BallDribble_GameManager>.Instance.GoToGameOver (gameOverMessage);
		Singleton<SELRETECAnalytics>.Instance.SendLevelData (currentLevelIndex, -1);
		MonoBehaviourSingleton<CommonCapsule>.Instance.SendLevelFailedEvent (currentLevelIndex);
		player.GameOver ();
	}
	#endregion

	public BallDribble_GameData GetGameData()
	{
		return MonoBehaviourSingleton<BallDribble_GameManager>.Instance.GetGameData();
	}

	/// <summary>
	/// Returns 0 when currentLevelIndex is past the end of the level data.
	/// </summary>
	public int GetNumTilesInCurrentLevel ()
	{
		int numTiles = 0;

		if (currentLevelIndex < GetGameData ().levelData.Length) {
			numTiles = GetGameData ().levelData [currentLevelIndex].floorKeyStrings.Length;
		}

		return numTiles;
	}

	/// <summary>
	/// Returns an empty string when either index is past the end of its array.
	/// </summary>
	public string GetFloorKey(int levelIndex, int tileIndex) {
		string floorKey = "";

		if (levelIndex < GetGameData().levelData.Length && tileIndex < GetGameData().levelData[levelIndex].floorKeyStrings.Length) {
			floorKey = GetGameData().levelData [levelIndex].floorKeyStrings [tileIndex];
		}
		return floorKey;
	}

	/// <summary>
	/// Returns -1 when there is no next level in the array.
	/// </summary>
	public int GetNumTilesInNexttLevel ()
	{
		if ((currentLevelIndex + 1) < GetGameData ().levelData.Length) {
			return GetGameData ().levelData [currentLevelIndex + 1].floorKeyStrings.Length;
		}
		return -1;
	}

	public BallDribble_MosaicPool GetMosaicPool ()
	{
		return floorManager.mosaicPool;
	}
}
