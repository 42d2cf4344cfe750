// SpaceLander's scene: the player camera, the planet container, two planet prefabs (a circle collider
// each), the lander above the first planet (a body of its own, a box collider, two motor wheels, the
// stars), the scrolling background with its tile prefab, and the game controller.
using UnityEngine;

namespace Host.Scenes
{
	public static class SpaceLander
	{
		public static void Build()
		{
			// The camera starts over the lander's x and y (0, 4); orthographicSize 10 is half the
			// view height, so an orthographic view shows 20 units from bottom edge to top edge.
			Camera camera = SceneKit.MainCamera(new Vector3(0, 4, -10), true);
			camera.orthographicSize = 10;
			GameObject container = new GameObject("Planets");

			// Deactivated before anything is parented to it, so the planet templates and the
			// background tile are never active in the hierarchy and the scene load awakens none of
			// them.
			GameObject prefabs = new GameObject("Prefabs");
			prefabs.SetActive(false);
			SpaceLander_Planet[] planetPrefabs = new SpaceLander_Planet[2];
			for (int i = 0; i < planetPrefabs.Length; i++)
			{
				GameObject planet = new GameObject("Planet" + i);
				planet.transform.SetParent(prefabs.transform);
				planet.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite("planet" + i);
				planet.AddComponent<CircleCollider2D>().radius = 1;
				planetPrefabs[i] = planet.AddComponent<SpaceLander_Planet>();
			}
			GameObject tile = new GameObject("BackgroundTile");
			tile.transform.SetParent(prefabs.transform);
			tile.AddComponent<SpriteRenderer>().sprite = SceneKit.BlankSprite("stars");

			GameObject landerObject = new GameObject("Lander");
			landerObject.transform.position = new Vector3(0, 4, 0);
			// A gravityScale of 0 keeps the global 2D gravity off the lander; the wheel bodies
			// below get the same setting.
			landerObject.AddComponent<Rigidbody2D>().gravityScale = 0;
			landerObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.6f);
			SpaceLander_Lander lander = landerObject.AddComponent<SpaceLander_Lander>();
			lander.playerCamera = camera;
			lander.angularVelocity = 90;
			lander.thrustRotation = 180;
			lander.gravityTest = 4;
			lander.spaceLinearDrag = 0.5f;
			lander.planetLinearDrag = 2;
			lander.wheels = new WheelJoint2D[2];
			for (int i = 0; i < lander.wheels.Length; i++)
			{
				GameObject wheel = new GameObject("Wheel" + i);
				wheel.transform.SetParent(landerObject.transform);
				// Wheel 0 goes left and wheel 1 right. Against the 1 x 0.6 box, x = ±0.4 lies 0.1
				// inside each side (half width 0.5), and y = -0.3 is the box's bottom edge (half
				// height 0.3).
				wheel.transform.localPosition = new Vector3(i == 0 ? -0.4f : 0.4f, -0.3f, 0);
				Rigidbody2D wheelBody = wheel.AddComponent<Rigidbody2D>();
				wheelBody.gravityScale = 0;
				// Both joints are components on the lander itself, each linking the lander's body
				// to one wheel body, so wheels[i] pairs with "Wheel" + i by the loop index.
				lander.wheels[i] = landerObject.AddComponent<WheelJoint2D>();
				lander.wheels[i].connectedBody = wheelBody;
			}
			GameObject stars = new GameObject("Stars");
			// With worldPositionStays false, the new object keeps its zero local position, so the
			// stars sit at the lander's origin and move with it.
			stars.transform.SetParent(landerObject.transform, false);
			lander.stars = stars.AddComponent<ParticleSystem>();

			CommonVerticalScrollBackgroundManager background = new GameObject("Background").AddComponent<CommonVerticalScrollBackgroundManager>();
			background.backgroundPrefab = tile;
			background.backgroundScale = Vector3.one;
			background.backgroundSize = 10;
			background.lowestTilePosition = new Vector3(0, -20, 10);
			background.scrollSpeed = -1;

			SpaceLander_GameController game = new GameObject("GameController").AddComponent<SpaceLander_GameController>();
			game.planetPrefabs = planetPrefabs;
			// These are the same two templates again, held as GameObjects rather than
			// SpaceLander_Planet components, in the same order.
			game.prefabs = new[] { planetPrefabs[0].gameObject, planetPrefabs[1].gameObject };
			game.planetContainer = container;
			game.lander = lander;
			game.playerCamera = camera.gameObject;
			game.numPlanets = 5;
			game.planetOffsets = new Vector4(3, 8, 3, 2);
			game.planetScales = new Vector2(1.5f, 2.5f);
			game.planetRotation = 30;
			game.backgroundManager = background;
		}
	}
}
