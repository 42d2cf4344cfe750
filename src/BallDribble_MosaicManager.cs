/*
 * Groups the mosaic floors of one board piece. InitMosaic gives each floor an atlas tile from the
 * floor manager's shared mosaicIndex, advancing that index in order or jumping at random, and can
 * resize obstacles to the smallest pixel height. Update averages the floors' percentRemoved and
 * plays "board cleared" once every floor meets the requirement. FloorPlaced and InitMosaic re-arm
 * that animation. FloorRemoved and ClearMosaics forward to each floor that is set.
 */
using UnityEngine;

public class BallDribble_MosaicManager : MonoBehaviour
{

	// Merged mosaics
	public BallDribble_MosaicFloor[] mosaicFloors;
	public Texture2D renderToTexture;
	public Camera renderToTextureCamera;

	[Header ("Mosaic clearing")]
	public float percentRemoved;
	public Animator mosaicClearedAnimator;
	/// <summary>
	/// Keeps the clear animation to one play per placement.
	/// </summary>
	public bool playingClearAnimation;

	public GameObject[] obstacles;
	public bool scaleObstaclesToMosaicY;

	void Start ()
	{
		
	}

	void Update ()
	{
		bool mosaicCleared = true;
		percentRemoved = 0f;

		for (int i = 0; i < mosaicFloors.Length; i++)
		{
			percentRemoved += mosaicFloors [i].percentRemoved;
			if (mosaicFloors [i].percentRemoved < BallDribble_GameManager.Instance.gameData.mosaicClearRequirement)
			{
				mosaicCleared = false;
			}
		}
		// The stored value is an average (0.8 and 0.6 give 0.7), but clearing requires each floor
		// to meet the requirement on its own.
		percentRemoved /= mosaicFloors.Length;
		if (mosaicCleared && !playingClearAnimation && mosaicClearedAnimator != null)
		{
			mosaicClearedAnimator.Play ("board cleared");
			playingClearAnimation = true;
		}
	}

	public void SetFloorCommonParent (BallDribble_FloorCommon floorCommonParent)
	{
		if (mosaicFloors != null)
		{
			for (int i = 0; i < mosaicFloors.Length; i++)
			{
				if (mosaicFloors [i] != null)
				{
					mosaicFloors [i].floorCommonParent = floorCommonParent;
				}
			}
		}
	}

	public void FloorPlaced ()
	{
		if (renderToTextureCamera != null)
		{
			// Takes a fresh texture snapshot from the camera each time the floor is placed.
			renderToTexture = CommonFunctions.Instance.RenderToTexture (renderToTextureCamera);
		}
		playingClearAnimation = false;
		if (mosaicClearedAnimator != null)
		{
			mosaicClearedAnimator.Play ("idle");
		}
	}

	public void FloorRemoved ()
	{
		if (mosaicFloors != null)
		{
			for (int i = 0; i < mosaicFloors.Length; i++)
			{
				if (mosaicFloors [i] != null)
				{
					mosaicFloors [i].FloorRemoved ();
				}
			}
		}
	}

	public void InitMosaic (Texture2D bombPattern, bool pixelize, BallDribble_MosaicPool mosaicPool, BallDribble_GameData gameData, int uniqueFloorID)
	{
		if (mosaicFloors != null)
		{
			float minY = -1;
			for (int i = 0; i < mosaicFloors.Length; i++)
			{
				if (mosaicFloors [i] != null)
				{
					// The z and w components carry the atlas size; x and y are replaced below with
					// the chosen tile.
					Vector4 textureIndices = new Vector4 (1f, 0f, gameData.mosaicAtlasSize.x, gameData.mosaicAtlasSize.y);


					// The modulo keeps linear advancing in range, wrapping past the last atlas
					// entry back to 0.
					int index = BallDribble_GameManager.Instance.boardManager.floorManager.mosaicIndex % gameData.mosaicAtlasIndices.Length;

					textureIndices.x = gameData.mosaicAtlasIndices [index].x;
					textureIndices.y = gameData.mosaicAtlasIndices [index].y;
					mosaicFloors [i].InitMosaic (textureIndices, bombPattern, pixelize, mosaicPool, gameData, uniqueFloorID + i);

					if (gameData.showMosaicsLinearly)
					{
						BallDribble_GameManager.Instance.boardManager.floorManager.mosaicIndex++;
					}
					else
					{
						// Random.value can return 1, giving Length, which the modulo above folds
						// back to 0.
						BallDribble_GameManager.Instance.boardManager.floorManager.mosaicIndex = (int)(Mathf.Floor (Random.value * gameData.mosaicAtlasIndices.Length));
					}

					if (mosaicFloors [i] != null && mosaicFloors [i].mosaicPixels.Count > 0)
					{
						float yScale = mosaicFloors [i].mosaicPixels[i].transform.localScale.y;
						// minY starts at -1, so the first positive scale is taken and smaller ones
						// replace it.
						if (minY <= 0 || minY > yScale)
						{
							minY = yScale;
						}
					}
				}
			}
			if (minY > 0 && scaleObstaclesToMosaicY && obstacles != null)
			{
				for (int i = 0; i < obstacles.Length; i++)
				{
					Vector3 scale = obstacles [i].transform.localScale;
					scale.y = minY;
					obstacles [i].transform.localScale = scale;

					Vector3 position = obstacles [i].transform.localPosition;
					// For a mesh centred on its pivot, this sets the obstacle's base at 0.5: minY
					// 0.4 puts the centre at 0.7, spanning 0.5 to 0.9.
					position.y = 0.5f + (minY / 2f);
					obstacles [i].transform.localPosition = position;
				}
			}
		}
		// Re-arms the clear animation for the newly built mosaic.
		playingClearAnimation = false;
	}

	public void ClearMosaics ()
	{
		if (mosaicFloors != null)
		{
			for (int i = 0; i < mosaicFloors.Length; i++)
			{
				if (mosaicFloors [i] != null)
				{
					mosaicFloors [i].ClearMosaic ();
				}
			}
		}
	}
}
