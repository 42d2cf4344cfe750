// BallToss's scene: camera, the ball (a body that waits until the first toss), the cup's trigger with
// the score keeper, the game controller and the score text. A swipe up from the bottom lands in the cup.
using UnityEngine;
using UnityEngine.UI;

namespace Host.Scenes
{
	public static class BallToss
	{
		public static void Build()
		{
			GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
			cameraObject.transform.position = new Vector3(0, 0, -10);
			Camera camera = cameraObject.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 10;

			GameObject ballObject = new GameObject("Ball");
			ballObject.transform.position = new Vector3(0, -7, 0);
			ballObject.AddComponent<Rigidbody2D>().gravityScale = 0;
			ballObject.AddComponent<CircleCollider2D>();
			ballObject.AddComponent<SpriteRenderer>();
			BallToss_BallController ball = ballObject.AddComponent<BallToss_BallController>();
			ball.firePosition = new Vector3(0, -7, 0);
			ball.velocity = 15;
			ball.ballGravity = 1;

			BallToss_GameController game = new GameObject("GameController").AddComponent<BallToss_GameController>();
			game.ball = ball;
			game.mainCamera = camera;

			GameObject canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
			GameObject scoreObject = new GameObject("Score", typeof(RectTransform));
			scoreObject.transform.SetParent(canvas.transform, false);
			Text scoreText = scoreObject.AddComponent<Text>();
			scoreText.text = "Score 0";

			GameObject cup = new GameObject("Cup");
			cup.transform.position = new Vector3(0, 3, 0);
			BoxCollider2D mouth = cup.AddComponent<BoxCollider2D>();
			mouth.size = new Vector2(1.5f, 0.5f);
			mouth.isTrigger = true;
			BallToss_ScoreController score = cup.AddComponent<BallToss_ScoreController>();
			score.scoreText = scoreText;
			score.ballController = ball;
			score.gameController = game;
			game.cupCollider = cup;
		}
	}
}
