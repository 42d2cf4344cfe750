/*
 * Lays one mosaic floor surface out of pooled pixel objects. InitMosaic places a width×height grid
 * of pixels over the floor mesh's bounds, taking bombs where the bomb pattern has alpha and plain
 * pixels elsewhere, and tags each with this floor's mosaicID. Update counts the still-active
 * pixels carrying that ID, keeps percentRemoved at its highest value and shows either a percentage
 * or "CLEAR". FloorRemoved ends the game if this floor leaves play during InGame below the clear
 * requirement, then resets the percentage. ClearMosaic scales down the pixels that remain.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class BallDribble_MosaicFloor : MonoBehaviour
{
	public int width;
	public int height;
	public float yScale;

	public List<BallDribble_MosaicPixel> mosaicPixels;
	[HideInInspector]
	public BallDribble_FloorCommon floorCommonParent;
	public TextMeshPro mosaicClearedTextMeshPro;
	public float extraPixelScale = 0.9f;

	public float percentRemoved;
	public int mosaicID;

	void Awake ()
	{
		// The capacity uses the prefab's size; InitMosaic may later change width and height.
		mosaicPixels = new List<BallDribble_MosaicPixel> (width * height);
	}
	void Start ()
	{
		
	}

	public void InitMosaic (Vector4 textureIndices, Texture2D bombPattern, bool pixelize, BallDribble_MosaicPool mosaicPool, BallDribble_GameData gameData, int floorID)
	{
		percentRemoved = 0f;
		// Sent to every pixel's SetIndices as 1 or 0.
		float pixelAmount = pixelize ? 1f : 0f;
		mosaicID = floorID;


		// Pixels are pooled, so one reused by another floor takes that floor's ID; the floorID
		// checks in Update and ClearMosaic stop counting it here.
		mosaicPixels.Clear ();

		Bounds mosaicBounds = gameObject.GetComponent<MeshRenderer> ().bounds;

		// A gameData overload of 0 keeps the width and height set on this prefab; either way they
		// then hold the grid laid here, which Update counts against.
		width = gameData.mosaicWidthOverload == 0 ? this.width : gameData.mosaicWidthOverload;
		height = gameData.mosaicHeightOverload == 0 ? this.height : gameData.mosaicHeightOverload;
		// A scale overload below 0.1 counts as unset; this local shadows the field.
		float extraPixelScale = gameData.mosaicScaleOverload < 0.1f ? this.extraPixelScale : gameData.mosaicScaleOverload;

		Vector3 pixelSize = Vector3.one;
		// Pixels are square in x and y, while z follows the grid rows: a bounds width of 10 over
		// 20 columns gives a 0.5 × 0.5 face.
		pixelSize.x = mosaicBounds.size.x / width;
		pixelSize.y = pixelSize.x;
		pixelSize.z = mosaicBounds.size.z / height;
		BallDribble_MosaicPixel originalMosaic = mosaicPool.originalPixel;
		// The last floor's init hid the template, and a hidden renderer's bounds are empty.
		originalMosaic.gameObject.SetActive (true);
		originalMosaic.transform.localScale = pixelSize;
		Bounds originalMosaicBounds = originalMosaic.GetComponent<MeshRenderer> ().bounds;
		// Bottom left corner in floor local-space
		Vector3 bottomLeftCornerLocal = Vector3.zero;
		// Centres the first pixel half a pixel in from the corner and half a pixel above the
		// floor's top surface.
		bottomLeftCornerLocal.x = -mosaicBounds.extents.x + originalMosaicBounds.extents.x;
		bottomLeftCornerLocal.y = mosaicBounds.extents.y  + originalMosaicBounds.extents.y;
		bottomLeftCornerLocal.z = -mosaicBounds.extents.z + originalMosaicBounds.extents.z;

		// normal mosaic floors have mosaicManager as a "center" object
		bottomLeftCornerLocal += transform.localPosition;


		Vector3 bounds = mosaicBounds.size;
		bounds.x /= width;
		bounds.z /= height;

		Color[] bombPatternCols = null;
		if (bombPattern != null )
		{
			bombPatternCols = bombPattern.GetPixels ();
		}

		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				BallDribble_MosaicPixel mosaic;
				// The bomb pattern is read row by row, a row being the grid's width, so the texture
				// must match the grid size.
				if (bombPatternCols != null && bombPatternCols.Length > 0 && bombPatternCols [j * width + i].a > 0 )
				{
					mosaic = mosaicPool.GetBomb();
				} else
				{
					mosaic = mosaicPool.GetPixel();
				}
				// If the pool hands back null, the cell stays empty and is not counted in
				// mosaicPixels.
				if (mosaic != null)
				{
					Vector3 loopAddition = bottomLeftCornerLocal;
					loopAddition.x += (i) * bounds.x;
					loopAddition.z += (j) * bounds.z;

					// The offset includes this object's localPosition, so it is converted through
					// the parent's transform.
					Vector3 worldPos = transform.parent.TransformPoint (loopAddition);

					mosaic.Reset ();
					mosaic.SetWorldPosition (worldPos);
					mosaic.floorID = mosaicID;
					mosaic.transform.localScale = pixelSize * extraPixelScale;


					// Each pixel gets its column, its row and the grid size, plus the atlas tile
					// chosen by the manager.
					Vector4 indices = new Vector4 (i, j, width, height);
					mosaic.SetIndices (indices, textureIndices, pixelAmount);

					mosaicPixels.Add (mosaic);
				}
			}
		}

		originalMosaic.gameObject.SetActive (false);
	}

	public void Reset ()
	{
		PositionPixels ();
	}

	public void ClearMosaic ()
	{
		
		for (int i = 0; i < mosaicPixels.Count; i++)
		{
			if (mosaicPixels[i].isActiveAndEnabled && mosaicPixels[i].floorID == mosaicID)
				mosaicPixels [i].ScaleDown ();
		}
	}

	public void PositionPixels ()
	{
		
	}

	
	void Update ()
	{
		// Works only once MosaicManager.SetFloorCommonParent has attached this floor.
		if (floorCommonParent != null)
		{
			// The total is the grid laid by InitMosaic, overload sizes included.
			float total = width * height;
			float remaining = 0f;
			for (int i = 0; i < mosaicPixels.Count; i++)
			{
				if (mosaicPixels [i].isActiveAndEnabled && mosaicPixels[i].floorID == mosaicID)
					remaining++;
			}

			float removed = total - remaining;
			// On a 10 × 10 grid with 30 pixels left, 70 are removed, so the text shows 70% and
			// percentRemoved becomes 0.7 unless it was already higher.
			int percent = (int)(removed * 100f / total);

			// set perecent
			if (removed / total > percentRemoved)
			{
				percentRemoved = removed / total;
			}
			if (mosaicClearedTextMeshPro != null)
			{
				// CLEAR depends on the highest fraction reached, while the percentage text shows
				// the current count.
				if (percentRemoved >= BallDribble_GameManager.Instance.gameData.mosaicClearRequirement)
				{
					mosaicClearedTextMeshPro.text = "CLEAR";
				}
				else
				{
					mosaicClearedTextMeshPro.text = string.Format ("{0}%", percent);
				}
			}
		}
	}

	public void FloorRemoved ()
	{
		if (BallDribble_GameManager.Instance.gameState == BallDribble_GameManager.GameState.InGame)
		{
			Debug.LogFormat ("OnFloorRemoved floorID {1} - BroomSweeper_MosaicFloor OnFloorRemoved {0}", percentRemoved, mosaicID);
		if (percentRemoved < BallDribble_GameManager.Instance.gameData.mosaicClearRequirement)
		{
			string gameOverMessage = BallDribble_GameManager.Instance.gameData.gameOverMessages [(int)BallDribble_GameOver.GameOverMessageType.Mosaic];
			// Truncated rather than rounded: 0.456 shows as "MOSAIC 45% CLEARED".
			gameOverMessage = string.Format ("MOSAIC {0}% CLEARED", (int)(percentRemoved * 100));
			BallDribble_GameManager.Instance.boardManager.GameOver (gameOverMessage);
		}
		}
		// Reset whether or not the game ended, so each floor starts its next placement at zero.
		percentRemoved = 0f;
	}

}
