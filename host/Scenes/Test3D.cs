// The Test3D scene: a top-down orthographic camera (192 screen pixels a unit, screen centre over the
// origin), a 5 x 8 floor tagged "Floor", the ball ("Player") and a cube with Test3D_CubeMove.
// The physics stand-in has no contact response, so the bodies resting on the floor have gravity
// off here; in Unity the floor holds them.
using UnityEngine;

namespace Host.Scenes
{
	public static class Test3D
	{
		public static void Build()
		{
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			Camera camera = cam.AddComponent<Camera>();
			camera.orthographic = true;
			camera.orthographicSize = 5f;
			cam.transform.position = new Vector3(0, 10, 0);
			cam.transform.rotation = Quaternion.Euler(90, 0, 0);

			GameObject floor = new GameObject("Floor");
			floor.tag = "Floor";
			floor.transform.position = new Vector3(0, -0.5f, 0);
			floor.AddComponent<BoxCollider>().size = new Vector3(5, 1, 8);

			GameObject ball = new GameObject("Ball");
			ball.tag = "Player";
			ball.transform.position = new Vector3(0, 0.5f, -2);
			ball.AddComponent<SphereCollider>();
			ball.AddComponent<Rigidbody>().useGravity = false;

			GameObject cube = new GameObject("Cube");
			cube.transform.position = new Vector3(1.5f, 0.5f, -2);
			cube.AddComponent<BoxCollider>();
			cube.AddComponent<Rigidbody>().useGravity = false;
			cube.AddComponent<Test3D_CubeMove>();

			Test3D_BoardManager board = new GameObject("BoardManager").AddComponent<Test3D_BoardManager>();
			board.mainCamera = camera;
			board.ball = ball;
		}
	}
}
