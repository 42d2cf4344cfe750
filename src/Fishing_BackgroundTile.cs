/*
 * Controls one background tile: its left and right rock sprites, its wave sprites and a background
 * image. The board's shared random generator picks which textures each tile shows. The manager
 * must call SetBoardManager and SetRockSprites before RandomizeTextures, because that method reads
 * both. It must also call RandomizeTextures every time the tile wraps.
 */
using UnityEngine;

public class Fishing_BackgroundTile : MonoBehaviour
{
	public GameObject[] 	leftSideRocks;
	public GameObject[] 	rightSideRocks;
	public GameObject[] 	waves;

	public GameObject 		background;

	public Sprite[] 		rocks;

	public Fishing_BoardManager boardManager;

	/// <summary>
	/// Right-side rocks are mirrored so that the same rock sprites face inward on both edges.
	/// </summary>
	void Start()
	{
		for(int i = 0; i < leftSideRocks.Length; i++)
		{
			leftSideRocks[i].GetComponent<SpriteRenderer>().flipX = false;
		}
		for(int i = 0; i < rightSideRocks.Length; i++)
		{
			rightSideRocks[i].GetComponent<SpriteRenderer>().flipX = true;
		}
		for(int i = 0; i < waves.Length; i++)
		{
			waves[i].SetActive(true);
		}
	}

	public int GetRandomRockIndex()
	{
		// Caps the index at the last rock, so a random value of 1 cannot index past the end.
		return (int)Mathf.Min(Mathf.Floor(boardManager.randomGenerator.Random() * (float)rocks.Length), rocks.Length - 1);
	}

	public void SetBoardManager(Fishing_BoardManager boardManagerRef)
	{
		boardManager = boardManagerRef;
	}

	void Update()
	{

	}

	/// <summary>
	/// The manager passes its darkened background color as waterColor; only the background sprite
	/// receives that color.
	/// </summary>
	public void TintRocks(Color waterColor, Color rockColor)
	{
		for(int i = 0; i < leftSideRocks.Length; i++)
		{
			leftSideRocks[i].GetComponent<SpriteRenderer>().color = rockColor;
		}
		for(int i = 0; i < rightSideRocks.Length; i++)
		{
			rightSideRocks[i].GetComponent<SpriteRenderer>().color = rockColor;
		}
		rockColor.a = 1f;
		background.GetComponent<SpriteRenderer>().color = waterColor;
	}

	public void SetBackgroundImage(Sprite backgroundSprite, Vector3 backgroundScale)
	{
		background.GetComponent<SpriteRenderer>().sprite = backgroundSprite;
		background.transform.localScale = backgroundScale;
		background.SetActive(true);
	}

	public void SetRockSprites(Sprite[] newRocks)
	{
		rocks = newRocks;
	}

	/// <summary>
	/// Each call draws values from the board's shared generator, so changing the number or order of
	/// draws changes every later result.
	/// </summary>
	public void RandomizeTextures(bool underDepthLimit, bool forceFirstBackground)
	{
		if(boardManager.gameData.backgroundTextures.Length > 0)
		{
			// Either flag forces texture 0; otherwise the texture is picked at random from the
			// whole list.
			int textureIndex = (underDepthLimit || forceFirstBackground) ? 0 : (int)Mathf.Floor(boardManager.randomGenerator.Random() * (float)boardManager.gameData.backgroundTextures.Length);
			SetBackgroundImage(boardManager.gameData.backgroundTextures[textureIndex], boardManager.gameData.backgroundScale);
		}

		if(boardManager.gameData.waves.Length > 0)
		{
			for(int i = 0; i < waves.Length; i++)
			{
				int waveIndex = (int)Mathf.Floor(boardManager.randomGenerator.Random() * (float)boardManager.gameData.waves.Length);
				waves[i].GetComponent<SpriteRenderer>().sprite = boardManager.gameData.waves[waveIndex];
			}
		}

		// Skipped when no rock sprites are set, because GetRandomRockIndex would otherwise return
		// -1.
		if(rocks.Length > 0)
		{
			for(int i = 0; i < leftSideRocks.Length; i++)
			{
				// Each rock shows with about even odds, and all rocks are hidden above the depth
				// limit. A sprite is still assigned to each one.
				bool isActive = !underDepthLimit && (boardManager.randomGenerator.Random() > 0.5f);
				leftSideRocks[i].SetActive(isActive);
				leftSideRocks[i].GetComponent<SpriteRenderer>().sprite = rocks[GetRandomRockIndex()];
			}
			for(int i = 0; i < rightSideRocks.Length; i++)
			{
				bool isActive = !underDepthLimit && (boardManager.randomGenerator.Random() > 0.5f);
				rightSideRocks[i].SetActive(isActive);
				rightSideRocks[i].GetComponent<SpriteRenderer>().sprite = rocks[GetRandomRockIndex()];
			}
		}
	}

	public void TintWaterColor(Color waterColor)
	{
		background.GetComponent<SpriteRenderer>().color = waterColor;
	}
}
