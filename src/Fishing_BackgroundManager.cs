/*
 * Builds a vertical stack of background tiles under the rock container and scrolls them as a
 * looping band, moving any tile that leaves one end to the other end with new random textures.
 * Each scroll step first works out the water color from the board's current depth and sets it as
 * the camera's background color. It then derives separate tints from that color for the rocks and
 * the tile backgrounds. Start must run before scrolling, because it creates the tiles and sets the
 * wrap height.
 */
using UnityEngine;

public class Fishing_BackgroundManager : MonoBehaviour
{
	///<summary>Background data</summary>
	[Header("Background data")]

	public Fishing_BackgroundTile 	backgroundTilePrefab;
	/// <summary>
	/// Sized and filled in Start from numBackgroundTiles; anything assigned here beforehand is
	/// replaced.
	/// </summary>
	public Fishing_BackgroundTile[] backgroundTiles;
	public int						numBackgroundTiles = 4;
	public float					tileStart = -622f;
	public float					tileSize = 622f;
	/// <summary>
	/// Half the stack's total height; tiles wrap once they pass plus or minus this value.
	/// </summary>
	public float					maxHeight;

	public Color					currentWaterColor;

	public GameObject				rockContainer;

	public Fishing_BoardManager		boardManager;

	public int 						backgroundTextureIndex;

	/// <summary>
	/// Counts every wrap in either direction; each even count forces the first background texture
	/// onto the wrapped tile.
	/// </summary>
	private int 					backgroundCounter;

	protected virtual void Start()
	{
		backgroundTiles = new Fishing_BackgroundTile[numBackgroundTiles];
		for(int i =0; i < backgroundTiles.Length; i++)
		{
			backgroundTiles[i] = Fishing_BackgroundTile.Instantiate(backgroundTilePrefab);
			backgroundTiles[i].transform.SetParent(rockContainer.transform);
			Vector3 newPos = backgroundTiles[0].transform.localPosition;
			newPos.x = 0f;
			// With the defaults, the tiles sit at y = -622, -1244, -1866 and -2488, edge to edge
			// below the container origin.
			newPos.y =  tileStart - tileSize * (float)i;
			newPos.z = 0f;
			backgroundTiles[i].transform.localPosition = newPos;

			backgroundTiles[i].transform.localScale = Vector3.one;
			backgroundTiles[i].SetBoardManager(boardManager);
			backgroundTiles[i].gameObject.SetActive(!boardManager.gameData.hideAtStart);
			backgroundTiles[i].SetRockSprites(boardManager.gameData.rocks);
			backgroundTiles[i].RandomizeTextures(false, false);
		}
		// Defaults give 622 * 4 / 2 = 1244, so the wrap band spans 2488, which is exactly the
		// stack's height and keeps the tiles contiguous after wrapping.
		maxHeight = tileSize * backgroundTiles.Length / 2f;
		// A zero move applies the first tint without shifting any tile.
		TranslateBackgroundTiles(0f, 0f);
		// Leaves the field at the first water color; the camera is not updated here.
		currentWaterColor = boardManager.gameData.waterColors[0];
	}

	protected virtual void Update()
	{

	}

	public virtual void TranslateBackgroundTiles(float currentDepth, float diffY)
	{
		SetWaterColorForCurrentDepth();
		Color rockColor = currentWaterColor;
		// Computes c * s + (1 - s), which blends from white toward the water color; water r 0.2
		// with scale 0.5 gives 0.6.
		rockColor.r = Mathf.Clamp(currentWaterColor.r * boardManager.gameData.rockColorScale.x + (1 - boardManager.gameData.rockColorScale.x), 0f, 1f);
		rockColor.g = Mathf.Clamp(currentWaterColor.g * boardManager.gameData.rockColorScale.y + (1 - boardManager.gameData.rockColorScale.y), 0f, 1f);
		rockColor.b =  Mathf.Clamp(currentWaterColor.b * boardManager.gameData.rockColorScale.z + (1 - boardManager.gameData.rockColorScale.z), 0f, 1f);

		Color backgroundColor = currentWaterColor;
		// Darkens the water color by a plain multiply, clamped so a scale above 1 cannot push a
		// channel past 1.
		backgroundColor.r = Mathf.Clamp(currentWaterColor.r * boardManager.gameData.backgroundColorScale.x, 0f, 1f);
		backgroundColor.g = Mathf.Clamp(currentWaterColor.g * boardManager.gameData.backgroundColorScale.y, 0f, 1f);
		backgroundColor.b = Mathf.Clamp(currentWaterColor.b * boardManager.gameData.backgroundColorScale.z, 0f, 1f);

		for(int i = 0; i < backgroundTiles.Length; i++)
		{
			Vector3 newPos = backgroundTiles[i].transform.localPosition;
			newPos.y += diffY;

			if(diffY > 0)
			{
				// A loop rather than an if, so one large move can wrap a tile more than once; a
				// tile that wraps upward is also made visible if it started hidden.
				while(newPos.y > maxHeight)
				{
					newPos.y -= (maxHeight * 2f);
					if(!backgroundTiles[i].isActiveAndEnabled)
						backgroundTiles[i].gameObject.SetActive(true);
					backgroundCounter++;
					bool firstBackground = backgroundCounter % 2 == 0;
					backgroundTiles[i].RandomizeTextures(false, firstBackground);
				}
			}
			// Wrapping to the top above backgroundStartDepth gives texture 0 and no rocks, which
			// keeps the surface area plain.
			while(diffY < 0 && newPos.y < -maxHeight)
			{
				newPos.y += (maxHeight * 2f);
				backgroundCounter++;
				bool firstBackground = backgroundCounter % 2 == 0;
				bool underDepthLimit = boardManager.currentDepth < boardManager.gameData.backgroundStartDepth;
				backgroundTiles[i].RandomizeTextures(underDepthLimit, firstBackground);
			}

			backgroundTiles[i].transform.localPosition = newPos;
			backgroundTiles[i].TintRocks(backgroundColor, rockColor);
		}
	}

	public void SetWaterColorForCurrentDepth()
	{
		// Maps depth onto the color list; with maxDepth 1000, four colors and depth 375, this
		// gives 1.5, so begin is 1 and end is 2.
		int beginIndex = (int)Mathf.Floor(boardManager.currentDepth / boardManager.gameMaxDepth * (float)boardManager.gameData.waterColors.Length);
		int endIndex = (int)Mathf.Ceil(boardManager.currentDepth / boardManager.gameMaxDepth * (float)boardManager.gameData.waterColors.Length);

		// Depths at or beyond either end clamp both indices to the same color, so the fraction
		// then has no effect.
		beginIndex = Mathf.Clamp(beginIndex, 0, boardManager.gameData.waterColors.Length - 1);
		endIndex = Mathf.Clamp(endIndex, 0, boardManager.gameData.waterColors.Length - 1);

		float indexOffset = boardManager.gameMaxDepth / (float)boardManager.gameData.waterColors.Length;
		// Continuing the example, offset is 250 and fraction is (375 - 250) / 250 = 0.5, halfway
		// between colors 1 and 2.
		float fraction = (boardManager.currentDepth - ((float)beginIndex * indexOffset)) / indexOffset;
		
		currentWaterColor.r = ((boardManager.gameData.waterColors[endIndex].r - boardManager.gameData.waterColors[beginIndex].r) * fraction) + boardManager.gameData.waterColors[beginIndex].r;
		currentWaterColor.g = ((boardManager.gameData.waterColors[endIndex].g - boardManager.gameData.waterColors[beginIndex].g) * fraction) + boardManager.gameData.waterColors[beginIndex].g;
		currentWaterColor.b = ((boardManager.gameData.waterColors[endIndex].b - boardManager.gameData.waterColors[beginIndex].b) * fraction) + boardManager.gameData.waterColors[beginIndex].b;
		// Alpha is fixed at 1 so the camera clear color stays opaque.
		currentWaterColor.a = 1f;
		
		SetWaterColor(currentWaterColor);
	}

	public void SetWaterToDefaultColor()
	{
		SetWaterColor(boardManager.gameData.waterColors[0]);
	}

	public void SetWaterColor(Color newColor)
	{
		currentWaterColor = newColor;
		boardManager.MainCamera.backgroundColor = currentWaterColor;
	}
}
