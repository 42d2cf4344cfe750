// The scene that runs CommonBackground_Boxes (nothing in src/ places it): a 4 x 3 grid of boxes
// cloned from the box template (a MeshRenderer) under the box parent, colours between red and blue.
using UnityEngine;

namespace Host.Scenes
{
	public static class Boxes
	{
		public static void Build()
		{
			GameObject box = new GameObject("BackgroundBox");
			box.AddComponent<MeshRenderer>();
			CommonBackground_Boxes boxes = new GameObject("Background").AddComponent<CommonBackground_Boxes>();
			boxes.backgroundBox = box;
			boxes.boxParent = new GameObject("Boxes");
			boxes.startingPosition = new Vector3(-3, -1, 0);
			boxes.positionDiff = new Vector3(2, 0, 1.5f);
			boxes.width = 4;
			boxes.height = 3;
			boxes.color1 = Color.red;
			boxes.color2 = Color.blue;
		}
	}
}
