// BouncyBall's scene: the sound manager, the ball and powerup templates, the game canvas with the
// board (start pipe, colour changer, bay, score box, right wall and return pipe, board exit, paddle)
// and its texts, the menu canvas with its buttons, then the game manager, whose Awake shows the menu
// and so must come after the board's Awake. The canvases are scaled 0.1: a board unit is a screen
// pixel, and ten make one physics unit. Balls bounce off nothing here (no physics response), so a
// fired ball falls through the score box and out of the board, or, when fast, into the right wall.
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	public static class BouncyBall
	{
		public static void Build()
		{
			GameObject sound = new GameObject("SoundManager");
			sound.AddComponent<AudioSource>();
			sound.AddComponent<SoundManager>();
			Camera camera = SceneKit.MainCamera(new Vector3(0, 0, -10), true);
			camera.orthographicSize = 96;

			BouncyBall_Colors colors = ScriptableObject.CreateInstance<BouncyBall_Colors>();
			colors.color = new[] { Color.red, new Color(1, 0.5f, 0), Color.yellow, Color.green, Color.cyan, Color.blue, Color.magenta, Color.white };
			colors.speed = new[] { 12f, 14f, 16f, 18f, 20f, 22f, 24f, 32f };

			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			GameObject ballObject = SceneKit.Node("Ball", prefabs.transform);
			ballObject.tag = "Ball";
			ballObject.AddComponent<Rigidbody2D>();
			ballObject.AddComponent<CircleCollider2D>();
			ballObject.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite("ball");
			ballObject.AddComponent<TrailRenderer>();
			BouncyBall_Ball ball = ballObject.AddComponent<BouncyBall_Ball>();
			ball.ballColors = colors;
			ball.pipeSpeed = 300;
			ball.startPosition = new Vector3(-500, 700, 0);
			ball.startPath = new[] { new Vector2(-500, 600), new Vector2(-500, 450) };
			ball.firePath = new[] { new Vector2(-500, 300) };
			ball.firePosition = new Vector3(-500, 300, 0);
			ball.path = new[] { new Vector2(510, 600), new Vector2(-500, 600), new Vector2(-500, 450) };

			GameObject gameCanvas = SceneKit.Node("GameCanvas", null);
			gameCanvas.AddComponent<Canvas>();
			gameCanvas.transform.localScale = new Vector3(0.1f, 0.1f, 1);
			GameObject boardObject = SceneKit.Node("Board", gameCanvas.transform);
			((RectTransform)boardObject.transform).sizeDelta = new Vector2(1080, 1066.004f);
			BouncyBall_BoardManager board = boardObject.AddComponent<BouncyBall_BoardManager>();
			board.ballRef = ball;
			board.mainCamera = camera;
			board.singleFireDelay = 0.5f;
			board.speedUpMultiplier = 2;
			board.powerupDelayBetweenPowerups = 5;
			board.lowBallCountSpeed = new[] { 0.6f, 0.8f, 0.9f };
			board.powerupsRef = new[] { Powerup(prefabs.transform, "PowerupGrow", 5, 3, 1.5f), Powerup(prefabs.transform, "PowerupShrink", 10, 1, 0.75f) };
			board.powerupFX = SceneKit.Node("PowerupFX", boardObject.transform).AddComponent<ParticleSystem>();

			Box("BoardExit", boardObject.transform, new Vector2(0, 83), new Vector2(1080, 1233), true).AddComponent<BouncyBall_BoardExit>();
			Box("ScoreBox", boardObject.transform, new Vector2(-50, 0), new Vector2(400, 100), true).AddComponent<BouncyBall_ScoreBox>();
			Box("RightWall", boardObject.transform, new Vector2(510, 0), new Vector2(60, 1066), true).AddComponent<BouncyBall_RightWall>();
			GameObject changerObject = Box("ColorChanger", boardObject.transform, new Vector2(-500, 520), new Vector2(60, 40), true);
			BouncyBall_ColorChanger changer = changerObject.AddComponent<BouncyBall_ColorChanger>();
			changer.ballColors = colors;
			changer.dial = SceneKit.Node("Dial", changerObject.transform);
			changer.dial.AddComponent<Rigidbody2D>().gravityScale = 0;
			changer.dialRotationSpeed = 45;
			GameObject bay = Box("BallBox", boardObject.transform, new Vector2(-500, 400), new Vector2(100, 20), false);
			bay.AddComponent<BouncyBall_BallBox>();
			Box("BallCounter", boardObject.transform, new Vector2(-500, 450), new Vector2(40, 40), true).AddComponent<BouncyBall_BallCounter>();

			GameObject paddleObject = Box("Paddle", boardObject.transform, new Vector2(0, -450), new Vector2(200, 30), false);
			paddleObject.tag = "Paddle";
			board.paddle = paddleObject.AddComponent<BouncyBall_Paddle>();
			board.paddle.ballBounceFX = SceneKit.Node("BounceFX", boardObject.transform).AddComponent<ParticleSystem>();

			board.scoreText = SceneKit.Label("Score", gameCanvas.transform, "0");
			board.ballsLeftText = SceneKit.Label("BallsLeft", gameCanvas.transform, "0");
			board.ballsLeftWarning = SceneKit.Label("BallsLeftWarning", gameCanvas.transform);
			board.startCounterText = SceneKit.Label("StartCounter", gameCanvas.transform);
			board.gameOverContainer = SceneKit.Node("GameOver", gameCanvas.transform, false);
			board.gameOverText = SceneKit.Label("GameOverText", board.gameOverContainer.transform);

			GameObject menuCanvas = SceneKit.Node("MenuCanvas", null);
			menuCanvas.AddComponent<Canvas>();
			BouncyBall_MainMenu menu = menuCanvas.AddComponent<BouncyBall_MainMenu>();
			menu.highScoreText = SceneKit.Label("HighScore", menuCanvas.transform, "High score: 0");
			SceneKit.Button("Start", menuCanvas.transform, menu.StartGameNormal);
			SceneKit.Button("Special", menuCanvas.transform, menu.StartGameSpecial);
			SceneKit.Button("Leaderboard", menuCanvas.transform, menu.ShowLeaderboard);

			GameObject managerObject = new GameObject("GameManager");
			managerObject.AddComponent<AudioSource>();
			BouncyBall_GameManager manager = managerObject.AddComponent<BouncyBall_GameManager>();
			manager.gameCanvases = new[] { menuCanvas, gameCanvas };
			manager.soundData = SceneKit.Sounds("ready", "go", "new ball", "shoot", "bounce", "splat", "swish", "powerup", "1 ball left", "2 balls left", "3 balls left", "game over", "new high score");
			SceneKit.Button("Back", board.gameOverContainer.transform, manager.BackToMainMenu);
		}

		/// <summary>A board piece: a box collider of the given size at a board position.</summary>
		static GameObject Box(string name, Transform board, Vector2 position, Vector2 size, bool trigger)
		{
			GameObject go = SceneKit.Node(name, board);
			go.transform.localPosition = position;
			BoxCollider2D box = go.AddComponent<BoxCollider2D>();
			box.size = size;
			box.isTrigger = trigger;
			return go;
		}

		/// <summary>A powerup template on layer 8: a trigger box with a body that falls only when sent.</summary>
		static BouncyBall_Powerup Powerup(Transform prefabs, string name, int score, int balls, float paddleSize)
		{
			GameObject go = SceneKit.Node(name, prefabs);
			go.layer = 8;
			go.transform.localScale = new Vector3(40, 40, 1);
			go.AddComponent<Rigidbody2D>().gravityScale = 0;
			go.AddComponent<BoxCollider2D>().isTrigger = true;
			BouncyBall_Powerup powerup = go.AddComponent<BouncyBall_Powerup>();
			powerup.powerupData = ScriptableObject.CreateInstance<BouncyBall_PowerupData>();
			powerup.powerupData.score = score;
			powerup.powerupData.balls = balls;
			powerup.powerupData.paddleSize = paddleSize;
			powerup.powerupData.sfxName = "powerup";
			powerup.powerupVelocity = 20;
			powerup.powerupFXColor = Color.yellow;
			return powerup;
		}
	}
}
