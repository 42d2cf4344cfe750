/*
 * Tints three groups of UI images with powerup sprites and palette colors when the scene starts,
 * using entries 0, 2 and 3 of the game data.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_ScreenshotTinter : MonoBehaviour {
	public Image[] removeRowCol;
	public Image[] removeSquare;
	public Image[] removeColor;
    public Image[] blocks;

	// Use this for initialization
	void Start () {
		TintElement(removeRowCol, 0);
		TintElement(removeSquare, 2);
		TintElement(removeColor, 3);
	}

	void TintElement(Image[] imageArray, int elementIndex)
	{
		BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
		for(int i = 0, imax = imageArray.Length; i < imax; i++)
		{
			// Each vector component is truncated to an index into elementColors, and the three
			// colors are the same for every image in the array.
			Color tint1 = gameData.palette.elementColors[(int)gameData.gameElements.elementColors[elementIndex].x];
			Color tint2 = gameData.palette.elementColors[(int)gameData.gameElements.elementColors[elementIndex].y];
			Color tint3 = gameData.palette.elementColors[(int)gameData.gameElements.elementColors[elementIndex].z];
			imageArray[i].sprite = gameData.gameElements.sprites[gameData.powerupData[elementIndex].spriteIndices[0]];
			Singleton<CommonFunctions>.Instance.TintSprite(imageArray[i].material, tint1, tint2, tint3);
		}
	}

	// Update is called once per frame
	void Update () {
	}

}
