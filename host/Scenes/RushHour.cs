// The RushHour scene: the shared roots, the game manager with its data, and the board manager
// (inactive until Play) with its menus, built as the Unity scene holds them.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	/// <summary>
	/// Build sets up the camera, the shared roots, the data and manager, and then the board with
	/// its menus.
	/// </summary>
	public static class RushHour
	{
		public static void Build()
		{
			// A perspective camera, since the second argument is false; the four added components
			// adjust its offset, notch, wide-screen scale and field of view.
			Camera camera = SceneKit.MainCamera(new Vector3(0, 0, -10), false);
			camera.gameObject.AddComponent<CameraOffset>().cameraOffset = new Vector3(0, 1, 0);
			camera.gameObject.AddComponent<NotchOffset>();
			camera.gameObject.AddComponent<ScaleForWideDevice>();
			camera.gameObject.AddComponent<Common_CameraFOV>();

			SharedRoots roots = SharedRoots.Create();
			RushHour_GameData data = ScriptableObject.CreateInstance<RushHour_GameData>();
			// Twelve pieces: eight of size 2 by 1 and four of size 3 by 1.
			data.gamePieces = new[]
			{
				new Vector2(2, 1), new Vector2(2, 1), new Vector2(2, 1), new Vector2(2, 1), new Vector2(2, 1), new Vector2(2, 1),
				new Vector2(2, 1), new Vector2(2, 1), new Vector2(3, 1), new Vector2(3, 1), new Vector2(3, 1), new Vector2(3, 1),
			};
			// Both localisation fields of the data are filled through out parameters.
			SharedRoots.Localization(out data.commonLocalizationData, out data.localizationData);
			data.soundData = SceneKit.Sounds();
			// Sounds with no names gives an empty sfx list and one music clip, and the music
			// manager uses that same clip array.
			roots.music.audioClips = data.soundData.music;

			GameObject managerObject = new GameObject("GameManager");
			RushHour_GameManager manager = managerObject.AddComponent<RushHour_GameManager>();
			manager.gameData = data;
			manager.commonLoadingUI = roots.loading;
			manager.saveData = new RushHour_SaveData();

			GameObject boardObject = new GameObject("BoardManager");
			// The board is inactive before its component is added, so its Awake and Start wait
			// until something activates it.
			boardObject.SetActive(false);
			RushHour_BoardManager board = boardObject.AddComponent<RushHour_BoardManager>();
			manager.boardManager = board;
			board.inGameCamera = camera;
			// The shared options and rate-us popups from the roots are reused here, not built
			// again.
			board.optionsUI = roots.options;
			board.rateUsUI = roots.rateUs;

			// Every menu below goes under the shared canvas.
			Transform ui = roots.canvas;
			board.mainMenuUI = SceneKit.Node("MainMenu", ui);
			SceneKit.Button("Play", board.mainMenuUI.transform, board.GoToInGame).gameObject.AddComponent<LocalizeButton>().key = "options common button";
			SceneKit.Button("OptionsButton", board.mainMenuUI.transform, board.GoToOptionsMenu);
			Button privacy = SceneKit.Button("PrivacyPolicy", board.mainMenuUI.transform, null);
			// The privacy and email buttons each get their handler component on their own object,
			// and their click calls that component.
			UnityEventTools.AddPersistentListener(privacy.onClick, privacy.gameObject.AddComponent<PrivacyPolicy>().GoToPrivacyPolicy);
			Button email = SceneKit.Button("SendEmail", board.mainMenuUI.transform, null);
			UnityEventTools.AddPersistentListener(email.onClick, email.gameObject.AddComponent<SendEmail>().EmailUs);

			board.inGameUI = SceneKit.Node("InGame", ui);
			SceneKit.Button("Back", board.inGameUI.transform, board.GoToMainMenu);

			GameObject gameOver = SceneKit.Node("GameOver", ui);
			board.gameOverUI = gameOver.AddComponent<BuildAndDestroy_GameOverMenu>();
			board.gameOverUI.rewardButton = SceneKit.Button("RewardButton", gameOver.transform, null);
			// The reward animator sits on the reward button's own object.
			board.gameOverUI.rewardButttonAnimator = board.gameOverUI.rewardButton.gameObject.AddComponent<Animator>();

			GameObject levelComplete = SceneKit.Node("LevelComplete", ui);
			board.levelCompleteUI = levelComplete.AddComponent<BuildAndDestroy_LevelComplete>();
			// A single firework particle system.
			board.levelCompleteUI.fireWorks = new[] { SceneKit.Node("Firework", levelComplete.transform).AddComponent<ParticleSystem>() };
			board.levelCompleteText = SceneKit.Label("LevelCompleteText", levelComplete.transform);

			board.boardClearedUI = SceneKit.Node("BoardCleared", ui);
			board.ballsLeftText = SceneKit.Label("BallsLeft", board.boardClearedUI.transform);
		}
	}
}
