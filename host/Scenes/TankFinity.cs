// TankFinity's scene: the camera, two terrain pieces 10 units wide side by side (their 4096-pixel
// sprites turned a quarter so texture rows become columns), the tank with its turret on the left, the
// castle on the right, the aim line, the bullet and the game manager scrolling the ground leftward.
using UnityEngine;

namespace Host.Scenes
{
	public static class TankFinity
	{
		const float PieceWidth = 10;

		public static void Build()
		{
			Camera camera = SceneKit.MainCamera(new Vector3(0, 0, -10), true);
			camera.orthographicSize = 9;

			TankFinity_Terrain[] terrain = new TankFinity_Terrain[2];
			for (int i = 0; i < terrain.Length; i++)
			{
				GameObject piece = new GameObject("Terrain" + i);
				piece.transform.localPosition = new Vector3(i * PieceWidth, 0, 0);
				piece.transform.localRotation = Quaternion.Euler(0, 0, 90);
				piece.transform.localScale = Vector3.one * (PieceWidth / 40.96f);
				piece.AddComponent<SpriteRenderer>().sharedMaterial = new Material(Shader.Find("Sprites/Default"));
				terrain[i] = piece.AddComponent<TankFinity_Terrain>();
				terrain[i].terrainColor = new Color(0.4f, 0.8f, 0.3f);
			}

			GameObject tank = new GameObject("Tank");
			tank.transform.localPosition = new Vector3(-3, 0, 0);
			tank.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite("tank");
			GameObject turret = new GameObject("Turret");
			turret.transform.SetParent(tank.transform, false);
			turret.transform.localPosition = new Vector3(0, 0.3f, 0);
			turret.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite("turret");
			LineRenderer aim = new GameObject("AimLine").AddComponent<LineRenderer>();

			GameObject castle = new GameObject("Castle");
			castle.transform.localPosition = new Vector3(3, 0, 0);
			castle.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite("castle");

			GameObject bulletObject = new GameObject("Bullet");
			bulletObject.AddComponent<Rigidbody2D>();
			bulletObject.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite("bullet");
			TankFinity_Bullet bullet = bulletObject.AddComponent<TankFinity_Bullet>();
			bullet.bulletSpeed = 4;

			TankFinity_GameManager game = new GameObject("GameManager").AddComponent<TankFinity_GameManager>();
			game.terrain = terrain;
			game.scrollSpeed = -0.1f;
			game.tank = tank;
			game.turret = turret;
			game.castle = castle;
			game.bullet = bullet;
			game.turretLineRenderer = aim;
			game.mainCamera = camera;
			// The ground line of a piece is at -PieceWidth/2 plus its height: the tank and castle
			// pivots stand half their height above it.
			game.tankBottom = -PieceWidth / 2 + 0.25f;
			game.castleBottom = -PieceWidth / 2 + 0.5f;
		}
	}
}
