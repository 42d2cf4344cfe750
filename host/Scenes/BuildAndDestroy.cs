// The BuildAndDestroy scene: the prefab templates (floor, cube, ball, cannon, icons), the game data
// with six boards in the game's level encoding, the shared roots, the floor container, the game
// manager, the board manager (inactive until the game manager wakes it) with its menus, and the
// build manager (inactive until the first build) with its floor, cameras, palette and popups.
// The cubes have gravity off until a blast frees them, as the cube asset has; the physics stand-in
// has no contact response, so a freed cube falls through the floor into the water.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	/// <summary>
	/// Build lays the scene out in a fixed order: inactive templates first, then the game data that
	/// points at them, then the scene roots, and last the game, board and build managers, which are
	/// given those objects as fields.
	/// </summary>
	public static class BuildAndDestroy
	{
		/// <summary>Pairs of (colour, count), two letters each from 'A', x fastest, then y, then z (8 x 8 x 8 cells; colour 23 is empty).</summary>
		static readonly string[] Levels =
		{
			"ACBGAXSM",
			"AAAIAFAIAAAIAFAIAAAIAFAIAXRW",
			"AXFAAEAEAXAEAEAEAXAEAEAEAXAEAEAEAXBKAEAEAXAEAEAEAXAEAEAEAXAEAEAEAXBKAEAEAXAEAEAEAXAEAEAEAXAEAEAEAXBKAEAEAXAEAEAEAXAEAEAEAXAEAEAEAXGG",
			"AXHLABACAXACAGACAXACABACAXACAGACAXACABACAXACAGACAXACABACAXACAGACAXACABACAXACAGACAXACABACAXACAGACAXASABACAXACAGACAXACABACAXACAGACAXACABACAXACAGACAXACABACAXACAGACAXACABACAXACAGACAXACABACAXACAGACAXIB",
			"AXCNACAGAXCGACAGAXADAEAEAXBZACAGAXADAEAEAXAFAFACAXBSACAGAXADAEAEAXAFAFACAXBSACAGAXADAEAEAXBZACAGAXER",
			"AAABADABAAABADABAAABADABAAABADACAAABADABAAABADABAAABADABAAACADABAAABADABAAABADABAAABADABAXBOADABAAABADABAAABADABAAABADABAAACADABAAABADABAAABADABAAABADACAAABADABAAABADABAAABADABAAABAXBOAAABADABAAABADABAAABADABAAABADACAAABADABAAABADABAAABADABAAACADABAAABADABAAABADABAAABADABAXNW",
		};

		/// <summary>
		/// Makes a bare GameObject at a local position, either at scene root (null parent) or under
		/// a parent.
		/// </summary>
		static GameObject World(string name, Transform parent, Vector3 position)
		{
			GameObject go = new GameObject(name);
			// Passing false to SetParent keeps the new object's local values, so the localPosition
			// set next is relative to the parent rather than converted from world space.
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = position;
			return go;
		}

		/// <summary>
		/// Both the floor template in the game data and the build manager's own floor come from
		/// here, so the two share the same tag, the same 8 by 1 by 8 scale and a renderer and box
		/// collider.
		/// </summary>
		static GameObject Floor(string name, Transform parent)
		{
			GameObject floor = World(name, parent, Vector3.zero);
			floor.tag = "Floor";
			floor.transform.localScale = new Vector3(8, 1, 8);
			floor.AddComponent<MeshRenderer>();
			floor.AddComponent<BoxCollider>();
			return floor;
		}

		public static void Build()
		{
			// The camera starts at the origin. The play view is kept separately in the game data
			// as cameraPosition and cameraRotation.
			Camera camera = SceneKit.MainCamera(Vector3.zero, false);

			// Prefab templates.
			Transform prefabs = new GameObject("Prefabs").transform;
			// The template root is made inactive before any template is put under it. Unity does
			// not run Awake or Start on children of an inactive object, so the cube, ball, cannon
			// and icon scripts only run on their clones.
			prefabs.gameObject.SetActive(false);
			BuildAndDestroy_GameData data = ScriptableObject.CreateInstance<BuildAndDestroy_GameData>();
			data.floorAnimation = World("FloorAnimation", prefabs, Vector3.zero);
			data.floorAnimation.AddComponent<Animator>();
			data.floorAnimation.AddComponent<BuildAndDestroy_FloorAnimation>();
			data.floor = Floor("Floor", prefabs);
			GameObject cube = World("Cube", prefabs, Vector3.zero);
			cube.AddComponent<MeshRenderer>();
			// Cube templates are made without gravity. The only other setting on the body is left
			// at its default.
			cube.AddComponent<Rigidbody>().useGravity = false;
			cube.AddComponent<BoxCollider>();
			data.cubePrefab = cube.AddComponent<BuildAndDestroy_Cube>();
			GameObject ball = World("Ball", prefabs, Vector3.zero);
			// Of all the templates, only the ball gets the "Player" tag. It is also the only one
			// scaled, to half size on every axis.
			ball.tag = "Player";
			ball.transform.localScale = Vector3.one * 0.5f;
			ball.AddComponent<Rigidbody>();
			ball.AddComponent<SphereCollider>();
			data.ballPrefab = ball.AddComponent<BuildAndDestroy_Ball>();
			data.ballPrefab.trailRenderer = ball.AddComponent<TrailRenderer>();
			data.ballPrefab.particleSystems = new[] { World("Sparks", ball.transform, Vector3.zero).AddComponent<ParticleSystem>() };
			data.waterSplashPrefab = World("Splash", prefabs, Vector3.zero).AddComponent<ParticleSystem>();
			data.cannon = World("Cannon", prefabs, Vector3.zero).AddComponent<BuildAndDestroy_Cannon>();
			data.cannon.rotatingCannon = World("Barrel", data.cannon.transform, Vector3.zero);
			data.cannon.rotatingCannon.AddComponent<Animator>();
			// The muzzle is a child of the barrel, one unit along the barrel's local forward axis,
			// so it follows the barrel when the barrel's Animator turns it.
			data.cannon.ballFirePositionObject = World("Muzzle", data.cannon.rotatingCannon.transform, Vector3.forward);
			data.cannon.megaBallFire = World("MegaBallFire", data.cannon.transform, Vector3.zero);
			BuildAndDestroy_PaletteScrollBarIcon paletteIcon = SceneKit.Node("PaletteIcon", prefabs).AddComponent<BuildAndDestroy_PaletteScrollBarIcon>();
			paletteIcon.selectedText = SceneKit.Label("Selected", paletteIcon.transform, "^");
			paletteIcon.eraserText = SceneKit.Label("Eraser", paletteIcon.transform, "ERASE");
			SceneKit.Button("Swatch", paletteIcon.transform, paletteIcon.IconSelected);
			// The gallery icon template bundles its open button, preview image, share code text
			// and the locked, sharing and empty markers, so each clone has its own copy of every
			// part.
			BuildAndDestroy_BuildGalleryIcon galleryIcon = SceneKit.Node("GalleryIcon", prefabs).AddComponent<BuildAndDestroy_BuildGalleryIcon>();
			SceneKit.Button("Open", galleryIcon.transform, galleryIcon.LoadLevel);
			galleryIcon.previewImage = SceneKit.Node("Preview", galleryIcon.transform).AddComponent<RawImage>();
			galleryIcon.previewImage.material = new Material(Shader.Find("UI/Preview"));
			galleryIcon.shareCodeText = SceneKit.Label("ShareCode", galleryIcon.transform);
			galleryIcon.sharing = SceneKit.Node("Sharing", galleryIcon.transform);
			galleryIcon.unlockLevelText = SceneKit.Label("Unlock", galleryIcon.transform);
			galleryIcon.locked = SceneKit.Node("Locked", galleryIcon.transform);
			galleryIcon.emptyLevel = SceneKit.Node("Empty", galleryIcon.transform);
			// A null click handler is passed here, so this palette button template does nothing on
			// its own when clicked.
			Button paletteButton = SceneKit.Button("PaletteButton", prefabs, null);
			SceneKit.Label("Eraser", paletteButton.transform, "ERASE");

			// Game data.
			data.levelData = ScriptableObject.CreateInstance<BuildAndDestroy_LevelData>();
			// Each entry of Levels is wrapped in its own level string record, keeping the same
			// order. The six strings become six records.
			data.levelData.levelStringsData = Levels.Select(l => new BuildAndDestroy_LevelStringData { levelString = l }).ToArray();
			data.cameraPosition = new Vector3(0, 9, -15);
			data.cameraRotation = new Vector3(20, 0, 0);
			data.cannonPosition = new Vector3(0, 1.5f, -9);
			data.explosionForce = 60f;
			data.megaBallExplosionRadius = 4f;
			data.numBlocksForMegaBall = 12;
			// floorAnimations has two entries, and the one difficulty entry uses
			// floorAnimationIndex 1. Index 1 in that array is "floor turn".
			data.floorAnimations = new[] { "floor still", "floor turn" };
			data.obstacleStartIndex = 1;
			data.levelDifficulty = new[] { new BuildAndDestroy_LevelDifficulty { floorAnimationIndex = 1 } };
			// A grid height of 8 matches the 8 x 8 x 8 cells in the Levels encoding.
			data.gridHeight = 8;
			// This gives 24 colours, indices 0 to 22 plus Color.clear at index 23, which is the
			// empty colour in the Levels encoding. The palette popup's 6 x 4 grid below also has
			// 24 slots.
			data.colors = new[] { Color.red, new Color(1, 0.5f, 0), Color.blue, Color.white, Color.green, Color.yellow, Color.magenta, Color.cyan,
				Color.gray, Color.black, new Color(0.5f, 0, 0), new Color(0, 0.5f, 0), new Color(0, 0, 0.5f), new Color(0.5f, 0.5f, 0), new Color(0.5f, 0, 0.5f), new Color(0, 0.5f, 0.5f),
				new Color(1, 0.5f, 0.5f), new Color(0.5f, 1, 0.5f), new Color(0.5f, 0.5f, 1), new Color(1, 1, 0.5f), new Color(1, 0.5f, 1), new Color(0.5f, 1, 1), new Color(0.6f, 0.4f, 0.2f), Color.clear };
			data.palleteiconPrefab = paletteIcon;
			data.boardCompletionPercent = 0.7f;
			// Both localization fields of the game data are filled through out parameters from the
			// shared roots.
			SharedRoots.Localization(out data.commonLocalizationData, out data.localizationData);
			data.soundData = SceneKit.Sounds("cannon", "bump", "splash", "board cleared", "level cleared", "game over", "fireworks");

			// The loading, rate-us and options UIs come from the shared roots and go to the game
			// manager. The shared canvas becomes the parent of every menu built below.
			SharedRoots roots = SharedRoots.Create();
			Transform ui = roots.canvas;
			GameObject moveFloor = World("MoveFloor", null, Vector3.zero);
			GameObject inGameObjects = World("InGameObjects", null, Vector3.zero);

			BuildAndDestroy_GameManager manager = new GameObject("GameManager").AddComponent<BuildAndDestroy_GameManager>();
			manager.gameData = data;
			manager.mainCamera = camera;
			manager.commonLoadingUI = roots.loading;
			manager.rateUsUI = roots.rateUs;
			manager.optionsUI = roots.options;
			manager.moveFloorContainer = moveFloor;
			manager.inGameObjectsContainer = inGameObjects;
			// The front wall goes under the in-game container at (0, 3, -6). The cannon's
			// game-data position is further back, at z -9.
			manager.frontWall = World("FrontWall", inGameObjects.transform, new Vector3(0, 3, -6));

			GameObject boardObject = new GameObject("BoardManager");
			// The board manager object is made inactive before its component is added, so its
			// Awake waits until the object is switched on. By then every field assigned below has
			// been set.
			boardObject.SetActive(false);
			BuildAndDestroy_BoardManager board = boardObject.AddComponent<BuildAndDestroy_BoardManager>();
			manager.boardManager = board;
			board.inGameObjectsContainer = inGameObjects;
			board.moveFloorContainer = moveFloor;
			// The move-floor root is shared. The board manager gets both the container and an
			// Animator that this code adds to that same container.
			board.moveFloorAnimator = moveFloor.AddComponent<Animator>();
			board.ballsContainer = World("Balls", null, Vector3.zero);
			board.fireworksContainer = World("Fireworks", null, new Vector3(0, 10, 0));

			board.mainMenuUI = SceneKit.Node("MainMenu", ui);
			SceneKit.Button("Play", board.mainMenuUI.transform, board.GoToInGame);
			manager.buildButton = SceneKit.Button("Build", board.mainMenuUI.transform, board.GoToBuildGallery);
			SceneKit.Button("OptionsButton", board.mainMenuUI.transform, manager.GoToOptionsMenu);

			BuildAndDestroy_InGameMenu hud = SceneKit.Node("InGame", ui).AddComponent<BuildAndDestroy_InGameMenu>();
			board.inGameUI = hud;
			hud.boardManager = board;
			hud.currentLevel = SceneKit.Label("Level", hud.transform);
			// There are six progress pips, the same number as the Levels strings. Each pip gets
			// its index so it can work out for itself whether it is empty, current or finished.
			hud.levelProgress = new BuildAndDestroy_LevelProgress[6];
			for (int i = 0; i < hud.levelProgress.Length; i++)
			{
				BuildAndDestroy_LevelProgress pip = hud.levelProgress[i] = SceneKit.Node("Pip" + i, hud.transform).AddComponent<BuildAndDestroy_LevelProgress>();
				pip.boardManager = board;
				pip.levelProgressIndex = i;
				pip.emptyImage = SceneKit.Node("Empty", pip.transform);
				pip.currentImage = SceneKit.Node("Current", pip.transform);
				pip.finishedImage = SceneKit.Node("Finished", pip.transform);
			}
			hud.boardProgress = SceneKit.Node("BoardProgress", hud.transform).AddComponent<Image>();
			Button megaBall = SceneKit.Button("MegaBall", hud.transform, board.MegaBall);
			hud.megaBallAnimator = megaBall.gameObject.AddComponent<Animator>();
			// The mega ball progress fill is read back from the button's own GameObject rather
			// than from a new node. Only the inner image and the highlight get child nodes.
			hud.megaBallProgress = megaBall.GetComponent<Image>();
			hud.megaBallInside = SceneKit.Node("Inside", megaBall.transform).AddComponent<Image>();
			hud.progressHighlight = SceneKit.Node("Highlight", megaBall.transform);
			hud.megaBallText = SceneKit.Label("MegaBallText", hud.transform, "MEGA BALL!");
			hud.tapToShootText = SceneKit.Label("TapToShoot", hud.transform, "TAP TO SHOOT");
			board.ballsText = SceneKit.Label("BallsText", hud.transform);
			SceneKit.Button("InGameQuit", hud.transform, board.QuitGame, false);
			// The game-over counter goes straight onto the shared canvas, not into the in-game
			// HUD, so it does not depend on whether the HUD is shown.
			board.gameOverCounterText = SceneKit.Label("GameOverCounter", ui);

			GameObject gameOver = SceneKit.Node("GameOver", ui);
			board.gameOverUI = gameOver.AddComponent<BuildAndDestroy_GameOverMenu>();
			board.gameOverUI.rewardButton = SceneKit.Button("RewardButton", gameOver.transform, board.ShowRewardedVideoForMoreBalls);
			board.gameOverUI.rewardButttonAnimator = board.gameOverUI.rewardButton.gameObject.AddComponent<Animator>();
			SceneKit.Button("Retry", gameOver.transform, board.RetryGame);
			SceneKit.Button("Quit", gameOver.transform, board.QuitGame, true);

			GameObject levelComplete = SceneKit.Node("LevelComplete", ui);
			board.levelCompleteUI = levelComplete.AddComponent<BuildAndDestroy_LevelComplete>();
			board.levelCompleteUI.fireWorks = new[] { World("Firework", board.fireworksContainer.transform, Vector3.zero).AddComponent<ParticleSystem>() };
			board.levelCompleteText = SceneKit.Label("LevelCompleteText", levelComplete.transform);
			board.boardClearedUI = SceneKit.Node("BoardCleared", ui);
			// The balls-left label is a child of the board-cleared node, so it shows and hides
			// along with that node.
			board.ballsLeftText = SceneKit.Label("BallsLeft", board.boardClearedUI.transform);

			BuildAndDestroy_BuildGallery gallery = SceneKit.Node("BuildGallery", ui).AddComponent<BuildAndDestroy_BuildGallery>();
			board.buildGallery = gallery;
			gallery.boardManager = board;
			gallery.buildGalleryIconPrefab = galleryIcon;
			gallery.scrollRect = gallery.gameObject.AddComponent<ScrollRect>();
			gallery.iconsParent = SceneKit.Node("Icons", gallery.transform);
			// Gallery icons are 500 units in size. The first icon's centre is half an icon, 250,
			// in and down from the corner on each axis.
			gallery.fishIconStart = new Vector3(-250, -250, 0);
			gallery.iconSize = 500;
			SceneKit.Button("GalleryBack", gallery.transform, board.GoToMainMenu);

			// The build manager, its floor where the board's floor is, its cameras and its own UI.
			GameObject buildObject = new GameObject("BuildManager");
			// As with the board manager, the build manager object is inactive before its component
			// is added. Because the floor, cameras and build UI below are all its children, they
			// become active only when it does.
			buildObject.SetActive(false);
			BuildAndDestroy_BuildManager build = buildObject.AddComponent<BuildAndDestroy_BuildManager>();
			manager.buildManager = build;
			build.floor = Floor("BuildFloor", buildObject.transform);
			build.buildCamera = World("BuildCamera", buildObject.transform, new Vector3(0, 12, -14)).AddComponent<Camera>();
			build.buildCamera.transform.localEulerAngles = new Vector3(30, 0, 0);
			// The preview camera sits at the build camera's origin and has no rotation of its own,
			// so it sees the same view. It draws into a 64 x 64 texture with a 16-bit depth buffer
			// rather than to the screen.
			build.renderToTextureCamera = World("PreviewCamera", build.buildCamera.transform, Vector3.zero).AddComponent<Camera>();
			build.renderToTextureCamera.targetTexture = new RenderTexture(64, 64, 16);
			Transform buildUI = SceneKit.Node("BuildUI", buildObject.transform).transform;
			// The build UI has its own Canvas on a child of the build manager, so it can be drawn
			// only while the build manager is active, separate from the shared canvas.
			buildUI.gameObject.AddComponent<Canvas>();
			build.eraseText = SceneKit.Label("EraseText", buildUI, "ERASE");
			build.usedBlocksText = SceneKit.Label("UsedBlocks", buildUI);
			build.colorButton = SceneKit.Button("Color", buildUI, build.GoToPickColor);
			SceneKit.Button("Draw", buildUI, build.GoToDraw);
			SceneKit.Button("Erase", buildUI, build.GoToErase);
			SceneKit.Button("Clear", buildUI, build.ShowConfirmationPopup);
			SceneKit.Button("LoadCode", buildUI, build.ShowShareCodePopup);
			SceneKit.Button("TestBox", buildUI, build.SetTestBox);
			// The play button on the build screen calls the game manager rather than the build
			// manager, so the game manager handles switching from build to play.
			SceneKit.Button("PlayBuild", buildUI, manager.GoToPlay);

			BuildAndDestroy_PalettePopup palette = SceneKit.Node("PalettePopup", buildUI).AddComponent<BuildAndDestroy_PalettePopup>();
			build.palettePopup = palette.gameObject;
			palette.buildManager = build;
			palette.paletteButtonPrefab = paletteButton;
			palette.paletteButtonContainer = palette.gameObject;
			palette.paletteWidth = 6;
			palette.paletteHeight = 4;
			palette.topLeftButtonPosition = new Vector4(-300, 180, 120, 120);

			GameObject bar = SceneKit.Node("PaletteBar", buildUI);
			bar.GetComponent<RectTransform>().sizeDelta = new Vector2(1080, 200);
			// The bar's local position is half of its 1080 x 200 size. If its pivot is centred,
			// this puts the bar's lower-left corner on the build canvas origin.
			bar.transform.localPosition = new Vector3(540, 100, 0);
			build.paletteScrollBar = bar.AddComponent<BuildAndDestroy_PaletteScrollBar>();
			build.paletteScrollBar.scrollRect = bar.AddComponent<ScrollRect>();
			build.paletteScrollBar.iconsParent = SceneKit.Node("PaletteIcons", bar.transform);
			// The first palette icon starts at x -480. That is 60 in from the bar's half-width of
			// 540, which is half of one 120-unit icon.
			build.paletteScrollBar.iconStart = new Vector3(-480, 0, 0);
			build.paletteScrollBar.iconSize = 120;

			BuildAndDestroy_ShareCodePopup share = SceneKit.Node("ShareCodePopup", buildUI).AddComponent<BuildAndDestroy_ShareCodePopup>();
			build.shareCodePopup = share;
			share.inputField = SceneKit.Node("ShareCodeInput", share.transform).AddComponent<InputField>();
			share.error = SceneKit.Label("ShareCodeError", share.transform, "No level with that code");
			share.loading = SceneKit.Label("ShareCodeLoading", share.transform, "Loading...");
			// Loading is started by a button, not by the input field itself. The error and loading
			// labels are children of the popup and are left for the popup to show.
			SceneKit.Button("ShareCodeLoad", share.transform, share.LoadShareCode);
			SceneKit.Button("ShareCodeClose", share.transform, share.ClosePopup);

			Common_ConfirmationPopup confirm = SceneKit.Node("ConfirmClear", buildUI).AddComponent<Common_ConfirmationPopup>();
			build.confirmationPopup = confirm;
			// The Clear button only opens this popup. The board is cleared only when Yes is
			// pressed, so clearing takes two taps.
			SceneKit.Button("ConfirmYes", confirm.transform, build.ClearBoard);
			SceneKit.Button("ConfirmNo", confirm.transform, confirm.ClosePopup);
		}
	}
}
