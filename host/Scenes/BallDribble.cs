// The BallDribble scene in its BroomSweeper form (a car that sweeps mosaic tiles, no ball): the shared
// roots, the game manager with its data, then the player, mosaic pool, floor manager and board
// manager in the Start order the game needs, the menus, and the prefabs: the car with two guns,
// the floor tiles ("empty", "start", "goal", obstacle tiles "left" and "right", "mosaic" with two
// BroomSweeper mosaic floors), the mosaic pixel and the bullet.
// BallDribbleBall is the same scene in its ball form: a ball (tag "Ball") rests ahead of the car and
// the progress bar follows it.
// The physics stand-in has no contact response, so bodies have gravity off except the bullets (they
// drop away and return to the pool), and bullets are tagged "Obstacle": a pixel they hit shrinks,
// where in Unity their push would have knocked it away.
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	public static class BallDribble
	{
		public static void Build() { Build(false); }

		internal static void Build(bool ball)
		{
			// Perspective, behind and above the car, looking 50 degrees down; the board places it.
			Camera camera = SceneKit.MainCamera(Vector3.zero, false);
			camera.transform.rotation = Quaternion.Euler(50, 0, 0);
			camera.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			GameObject light = new GameObject("Directional Light");
			light.AddComponent<Light>();

			SharedRoots roots = SharedRoots.Create();
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			BallDribble_GameData data = Data(prefabs.transform);

			BallDribble_GameManager manager = new GameObject("GameManager").AddComponent<BallDribble_GameManager>();
			manager.gameData = data;
			manager.directionalLight = light;
			manager.commonLoadingUI = roots.loading;
			manager.rateUsUI = roots.rateUs;
			manager.optionsMenuUI = roots.options;

			BallDribble_Player player = new GameObject("Player").AddComponent<BallDribble_Player>();
			player.mainCamera = camera;
			// The drag plane under the whole course, and a touch blocker out of every ray's way.
			GameObject plane = new GameObject("FloorMovement") { tag = "Floor" };
			plane.transform.SetParent(player.transform, false);
			plane.transform.localPosition = new Vector3(0, -0.5f, 20);
			plane.AddComponent<BoxCollider>().size = new Vector3(40, 1, 80);
			player.floorMovementCollider = plane.GetComponent<BoxCollider>();
			GameObject block = new GameObject("TouchBlock");
			block.transform.SetParent(player.transform, false);
			block.transform.localPosition = new Vector3(0, 50, 0);
			player.blockTouchCollider = block.AddComponent<BoxCollider>();
			player.carForward = new GameObject("CarForward");
			player.carForward.transform.SetParent(player.transform, false);

			BallDribble_MosaicPool pool = new GameObject("MosaicPool").AddComponent<BallDribble_MosaicPool>();
			pool.mainCamera = camera;
			pool.poolSize = 64;
			pool.pixelContainer = Child("Pixels", pool.transform);
			pool.bulletsContainer = Child("Bullets", pool.transform);

			BallDribble_FloorManager floors = new GameObject("FloorManager").AddComponent<BallDribble_FloorManager>();
			floors.poolSize = 5;
			floors.mainCamera = camera;
			floors.mosaicPool = pool;

			BallDribble_BoardManager board = new GameObject("BoardManager").AddComponent<BallDribble_BoardManager>();
			board.mainCamera = camera;
			board.cameraOffset = new Vector3(0, 6, -4);
			board.gameObjectsParent = new GameObject("GameObjects");
			board.player = player;
			board.floorManager = floors;
			manager.boardManager = player.boardManager = floors.boardManager = board;
			// The start tile ends the goal's invincibility when it is laid, 1.5 tiles ahead of the car and past the
			// goal; its removal, 3.5 tiles behind the car, would come after the new level's first obstacles.
			UnityEventTools.AddPersistentListener(data.floorObjects[1].floorPrefab.FloorPlacedEvent, board.LevelStartTrigger);
			if (ball)
			{
				board.ballStartPosition = new Vector3(0, 0.3f, 4);
				data.ball = Child("Ball", prefabs.transform).AddComponent<BallDribble_Ball>();
				data.ball.tag = "Ball";
				Body<SphereCollider>(data.ball.gameObject, false);
				data.ball.rb = data.ball.GetComponent<Rigidbody>();
				data.progressType = BallDribble_GameData.ProgressType.Ball;
			}

			Transform ui = roots.canvas;
			manager.mainMenuUI = SceneKit.Node("MainMenu", ui);
			SceneKit.Button("Start", manager.mainMenuUI.transform, manager.StartGame);
			SceneKit.Button("OptionsButton", manager.mainMenuUI.transform, manager.GoToOptionsMenu);

			board.inGameUI = SceneKit.Node("InGame", ui).AddComponent<BallDribble_InGameUI>();
			board.inGameUI.boardManager = board;
			board.inGameUI.currentLevel = SceneKit.Label("CurrentLevel", board.inGameUI.transform);
			board.inGameUI.nextLevel = SceneKit.Label("NextLevel", board.inGameUI.transform);
			board.inGameUI.fullLevelText = SceneKit.Label("FullLevel", board.inGameUI.transform);
			board.progressImage = SceneKit.Node("Progress", board.inGameUI.transform).AddComponent<RawImage>();
			board.progressImage.material = new Material((Shader)null) { name = "Progress" };

			manager.gameOverUI = SceneKit.Node("GameOver", ui).AddComponent<BallDribble_GameOver>();
			manager.gameOverUI.gameOverMessage = SceneKit.Label("GameOverMessage", manager.gameOverUI.transform);
			manager.gameOverUI.rewardButton = SceneKit.Button("Reward", manager.gameOverUI.transform, board.ShowRewardedVideoToContinue);
			SceneKit.Button("Menu", manager.gameOverUI.transform, manager.GoToMainMenu);

			board.continueUI = SceneKit.Node("ContinueMenu", ui);
			SceneKit.Button("Continue", board.continueUI.transform, board.Continue);
			manager.levelCompleteUI = SceneKit.Node("LevelComplete", ui).AddComponent<BallDribble_LevelComplete>();
		}

		static GameObject Child(string name, Transform parent, Vector3 position = default)
		{
			GameObject go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.localPosition = position;
			return go;
		}

		static T Body<T>(GameObject go, bool gravity) where T : Collider
		{
			go.AddComponent<Rigidbody>().useGravity = gravity;
			go.AddComponent<MeshRenderer>();
			return go.AddComponent<T>();
		}

		static BallDribble_GameData Data(Transform prefabs)
		{
			BallDribble_GameData data = ScriptableObject.CreateInstance<BallDribble_GameData>();
			data.lightRotation = new Vector3(50, -30, 0);
			data.gameOverMessages = new[] { "CRASHED", "LOST", "DROPPED", "MOSAIC" };
			data.progressImageTexture = new Texture2D(4, 4);
			data.progressImageColor = Color.green;
			data.backgroundColors = new[] { Color.cyan };
			data.carStartPosition = new Vector3(0, 0.3f, 2);
			SharedRoots.Localization(out data.commonLocalizationData, out data.localizationData);
			data.soundData = SceneKit.Sounds("game over", "goal", "crash");

			// The car: two guns at the front, a dust effect while driving and a crash effect.
			GameObject car = Child("Car", prefabs);
			car.tag = "Player";
			Body<BoxCollider>(car, false).size = new Vector3(0.5f, 0.5f, 0.8f);
			car.AddComponent<TrailRenderer>();
			data.playerObject = car.AddComponent<BallDribble_PlayerObject>();
			data.playerObject.gunPositions = new[] { Child("GunL", car.transform, new Vector3(-0.375f, 0.3f, 0.5f)), Child("GunR", car.transform, new Vector3(0.375f, 0.3f, 0.5f)) };
			data.playerObject.inGameParticleSystems = new[] { Child("Dust", car.transform).AddComponent<ParticleSystem>() };
			data.playerObject.crashedParticleSystem = Child("Crash", car.transform).AddComponent<ParticleSystem>();

			// Mosaic pixels rest on the tiles; bullets fire ahead from the guns.
			GameObject pixel = Child("Pixel", prefabs);
			Body<BoxCollider>(pixel, false);
			data.mosaicPixelPrefab = pixel.AddComponent<BallDribble_MosaicPixel>();
			GameObject bullet = Child("Bullet", prefabs);
			bullet.tag = "Obstacle";
			Body<BoxCollider>(bullet, true).size = Vector3.one * 0.2f;
			data.mosaicBulletPrefab = bullet.AddComponent<BallDribble_MosaicPixel>();
			data.firingRate = 0.25f;
			data.mosaicAtlasIndices = new[] { new Vector2(0, 0), new Vector2(1, 0) };
			data.mosaicAtlasSize = new Vector2(2, 1);
			data.showMosaicsLinearly = true;
			data.mosaicClearRequirement = 0.5f;

			data.floorObjects = new[]
			{
				Floor("empty", Tile("empty", prefabs), BallDribble_GameData.FloorDifficulty.None, BallDribble_GameData.FloorPosition.Middle),
				Floor("start", StartTile(prefabs), BallDribble_GameData.FloorDifficulty.None, BallDribble_GameData.FloorPosition.Middle),
				Floor("goal", GoalTile(prefabs), BallDribble_GameData.FloorDifficulty.None, BallDribble_GameData.FloorPosition.Middle),
				Floor("left", ObstacleTile("left", -1, prefabs), BallDribble_GameData.FloorDifficulty.Easy, BallDribble_GameData.FloorPosition.Left),
				Floor("right", ObstacleTile("right", 1, prefabs), BallDribble_GameData.FloorDifficulty.Easy, BallDribble_GameData.FloorPosition.Right),
				Floor("mosaic", MosaicTile(prefabs), BallDribble_GameData.FloorDifficulty.Easy, BallDribble_GameData.FloorPosition.None),
			};
			// Two authored levels; the generator makes the last two at start.
			data.levelData = new[]
			{
				Level(0.1f, "empty", "start", "left", "empty", "right", "empty", "goal"),
				Level(0.1f, "empty", "start", "mosaic", "empty", "mosaic", "empty", "goal"),
				new BallDribble_LevelData(),
				new BallDribble_LevelData(),
			};
			data.startGenerateLevelIndex = 2;
			data.levelLengthStart = 6;
			data.levelSpeedStart = 0.1f;
			data.levelSpeedMax = 0.12f;
			data.levelSpeedIncrement = 0.01f;
			return data;
		}

		static BallDribble_LevelData Level(float speed, params string[] keys) { return new BallDribble_LevelData { floorKeyStrings = keys, forwardVelocity = speed }; }

		static BallDribble_FloorData Floor(string key, BallDribble_FloorCommon prefab, BallDribble_GameData.FloorDifficulty difficulty, BallDribble_GameData.FloorPosition position)
		{
			return new BallDribble_FloorData { keyString = key, floorPrefab = prefab, difficulty = difficulty, position = position };
		}

		static BallDribble_FloorCommon Tile(string key, Transform prefabs) { return Child("Tile_" + key, prefabs).AddComponent<BallDribble_FloorCommon>(); }

		static BallDribble_FloorCommon StartTile(Transform prefabs)
		{
			BallDribble_FloorCommon tile = Tile("start", prefabs);
			tile.levelTextMeshPro = Child("LevelText", tile.transform).AddComponent<TMPro.TextMeshPro>();
			return tile;
		}

		static BallDribble_FloorCommon GoalTile(Transform prefabs)
		{
			BallDribble_FloorCommon tile = Tile("goal", prefabs);
			GameObject goal = Child("Goal", tile.transform, new Vector3(0, 0.5f, 0));
			BoxCollider trigger = goal.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.size = new Vector3(4, 1, 1);
			tile.goal = goal.AddComponent<BallDribble_Goal>();
			tile.goal.goalParticles = new[] { Child("Confetti", goal.transform).AddComponent<ParticleSystem>() };
			return tile;
		}

		static BallDribble_FloorCommon ObstacleTile(string key, float x, Transform prefabs)
		{
			BallDribble_FloorCommon tile = Tile(key, prefabs);
			GameObject obstacle = Child("Obstacle", tile.transform, new Vector3(x, 0.5f, 0));
			obstacle.tag = "Obstacle";
			obstacle.AddComponent<BoxCollider>().isTrigger = true;
			return tile;
		}

		/// <summary>Two mosaic floors of 4 x 2 pixels, the front and back halves of the tile, each with its cleared text.</summary>
		static BallDribble_FloorCommon MosaicTile(Transform prefabs)
		{
			BallDribble_FloorCommon tile = Tile("mosaic", prefabs);
			tile.mosaicManager = Child("Mosaic", tile.transform).AddComponent<BallDribble_MosaicManager>();
			tile.mosaicManager.mosaicFloors = new BallDribble_MosaicFloor[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject half = Child("MosaicFloor" + "AB"[i], tile.mosaicManager.transform, new Vector3(0, -0.05f, i == 0 ? -0.75f : 0.75f));
				half.transform.localScale = new Vector3(3, 0.1f, 1.5f);
				half.AddComponent<MeshRenderer>();
				BallDribble_MosaicFloor floor = half.AddComponent<BallDribble_MosaicFloor>();
				floor.width = 4;
				floor.height = 2;
				BroomSweeper_MosaicFloor sweeper = half.AddComponent<BroomSweeper_MosaicFloor>();
				sweeper.mosaicFloor = floor;
				sweeper.mosaicClearedTextMeshPro = Child("Cleared" + "AB"[i], tile.transform, new Vector3(0, 1, half.transform.localPosition.z)).AddComponent<TMPro.TextMeshPro>();
				tile.mosaicManager.mosaicFloors[i] = floor;
			}
			return tile;
		}
	}

	public static class BallDribbleBall
	{
		public static void Build() { BallDribble.Build(true); }
	}
}
