/*
 * Keeps a sliding window of poolSize floor tiles ahead of the camera, drawn from per-prefab pools
 * built once in Start. floorPiecesArray holds the window in placement order with the oldest tile
 * at index 0; LateUpdate recycles that tile once it is 1.5 tile lengths behind the camera and
 * places a new one at the far end. currentFloorIndex counts tiles placed in the current level;
 * once it passes the level's tile count, PlaceNewFloorPiece reads keys from the next level until
 * IncrementLevel subtracts the count. ResetLevel rebuilds the window on start or retry, and
 * MoveBack shifts it with the board's position reset.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallDribble_FloorManager : MonoBehaviour {

    public int currentFloorIndex;
	int uniqueFloorID = 1;

    public Vector3 floorStart;
    /// <summary>
    /// One list per floor prefab, each holding poolSize instances, so a single prefab can fill the
    /// whole window.
    /// </summary>
    public List<BallDribble_FloorCommon>[] floorPiecesPool;
    public int poolSize;
    /// <summary>
    /// How many placements after a retry are forced to "empty".
    /// </summary>
    public int retryNumEmptyTiles = 2;
    int numFloorPrefabs;

	public Queue<BallDribble_FloorCommon> floorPiecesShown;
	public BallDribble_FloorCommon[] floorPiecesArray;
    public Camera mainCamera;
    public Vector3 poolPosition;
    public BallDribble_BoardManager boardManager;
	public BallDribble_MosaicPool mosaicPool;
	/// <summary>
	/// Remaining forced-empty placements; PlaceNewFloorPiece counts it down.
	/// </summary>
	public int retryFloorCount = 0;
	public int mosaicIndex;
	/// <summary>
	/// Cycles through the game data's bomb patterns, one per placed tile with a mosaic.
	/// </summary>
	int bombPatternIndex;

	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
    {
		var gameData = boardManager.GetGameData();
		numFloorPrefabs = gameData.floorObjects.Length;

        floorPiecesShown = new Queue<BallDribble_FloorCommon>(poolSize);
		floorPiecesArray= new BallDribble_FloorCommon[poolSize];
        floorPiecesPool = new List<BallDribble_FloorCommon>[numFloorPrefabs];

        poolPosition = Vector3.zero;
		// Parked tiles sit 10 tile lengths behind the origin, e.g. z -200 for 20-unit tiles, so
		// GetFloorPiece's behind-the-camera test treats them as free.
		poolPosition.z = -gameData.floorTileLength * 10;

		var playerCollider = boardManager.player.playerObject.GetComponent<Collider> ();

        for (int i = 0; i < numFloorPrefabs; i++)
        {
            floorPiecesPool[i] = new List<BallDribble_FloorCommon>(poolSize);
			var placeholderFloorPiece = gameData.floorObjects[i].floorPrefab;
            for (int j = 0; j < poolSize; j++)
            {
                var newPlane = GameObject.Instantiate(placeholderFloorPiece);
				// Activating first makes sure the tile's Awake has collected its colliders before
				// FloorRemoved parks and deactivates it.
				newPlane.gameObject.SetActive(true);
                newPlane.transform.parent = this.transform;
                newPlane.transform.localScale = new Vector3(1, 1, 1);
                newPlane.FloorRemoved(poolPosition);
                floorPiecesPool[i].Add(newPlane);
            }
        }
    }
		

	/// <summary>
	/// Empties the window and parks every pooled tile, then picks the start index: 0 when starting
	/// over, or on retry the index stepped back by poolSize and clamped at 0, e.g. 23 with a pool
	/// of 8 gives 15. Tiles are then placed from floorStart, one tile length apart.
	/// </summary>
	public void ResetLevel(bool startOver)
    {
		var gameData = boardManager.GetGameData ();

		floorPiecesShown.Clear();

		for (int i = 0; i < floorPiecesArray.Length; i++) {
			floorPiecesArray [i] = null;
		}

		ResetFloorPiecePool ();
		if (startOver) {
			currentFloorIndex = 0;
		} else {
			// The next placements become empty tiles, except goal and start tiles.
			retryFloorCount = retryNumEmptyTiles;
			currentFloorIndex -= poolSize;
			if (currentFloorIndex < 0) {
				currentFloorIndex = 0;
			}
		}

		Vector3 floorPosition = floorStart;

		mosaicPool.Reset ();

		// A retry begins with two empty tiles (a goal or start tile stays); later tiles fill the rest
		// of the window.
		int startTileCount = startOver ? 0 : 2;
		int numEmptyTilesPlaced = 0;
		for (int i = 0; i < startTileCount; i++) {
			if (PlaceNewFloorPiece(floorPosition, "empty"))
			{
				floorPosition.z += gameData.floorTileLength;
				numEmptyTilesPlaced++;
			}
		}

		// A failed placement leaves the position where it was but still uses up one iteration.
		for (int i = numEmptyTilesPlaced; i < poolSize; i++) {
			if (PlaceNewFloorPiece(floorPosition, ""))
			{
				floorPosition.z += gameData.floorTileLength;
			}
		}
    }

	/// <summary>
	/// Rebases the tile index onto the next level; it runs before the board raises its level index.
	/// With a 30-tile level, index 34 becomes 4; below 30 it is left unchanged.
	/// </summary>
	public void IncrementLevel() {

		if (currentFloorIndex >= boardManager.GetNumTilesInCurrentLevel())
		{
			currentFloorIndex -= boardManager.GetNumTilesInCurrentLevel();
		}
	}

	/// <summary>
	/// Parks every pooled tile of every prefab at poolPosition.
	/// </summary>
	public void ResetFloorPiecePool()
    {
        for (int i = 0; i < numFloorPrefabs; i++)
        {
            for (int j = 0; j < poolSize; j++)
            {
				floorPiecesPool[i][j].FloorRemoved (poolPosition);
            }
        }
    }

    /// <summary>
    /// An unknown key falls back to prefab 0, and the first prefab with a matching key wins.
    /// </summary>
    public BallDribble_FloorCommon GetFloorPiece(string keyString)
    {
		var gameData = boardManager.GetGameData();
		int floorIndex = 0;
		for (int i = 0; i < gameData.floorObjects.Length; i++) {
			if (gameData.floorObjects [i].keyString.Equals (keyString)) {
				floorIndex = i;
				break;
			}
		}
		return GetFloorPiece (floorIndex);
    }

    /// <summary>
    /// A tile counts as free when it is more than one tile length behind the camera, which covers
    /// parked tiles; returns null when none is free, and the caller then places nothing.
    /// </summary>
    public BallDribble_FloorCommon GetFloorPiece(int floorIndex)
    {
		var gameData = boardManager.GetGameData();
		Vector3 cameraPosition = mainCamera.transform.position;
        for (int i = 0; i < floorPiecesPool[floorIndex].Count; i++)
        {
			var floorPiece = floorPiecesPool [floorIndex] [i];
			if ((floorPiece.transform.position.z - cameraPosition.z) < ((-gameData.floorTileLength)))
            {
				return floorPiece;
            }
        }
        return null;
    }

    void LateUpdate()
    {
		var gameData = boardManager.GetGameData();
		if (boardManager.boardState == BallDribble_BoardManager.BoardState.Playing)
		{
			var floorPiece = floorPiecesArray[0];
			Vector3 floorPosition = floorPiece.transform.position;
			Vector3 cameraPosition = mainCamera.transform.position;
			// Recycling at 1.5 tile lengths behind, beyond GetFloorPiece's one-length test, means
			// the removed tile is free again at once; with 10-unit tiles a tile goes at 15 units
			// behind.
			if ((floorPosition.z - cameraPosition.z) < (-gameData.floorTileLength * 1.5f))
			{
				floorPiece.FloorRemoved(poolPosition);
				for (int i = 0; i < floorPiecesArray.Length-1; i++)
				{
					floorPiecesArray[i] = floorPiecesArray[i+1];
				}
				floorPiecesArray[floorPiecesArray.Length-1] = null;
				// Next tile goes right after the last one: the removed tile's z plus tile length
				// times window size, e.g. 8 tiles of 10 units adds 80.
				floorPosition.z += gameData.floorTileLength * floorPiecesArray.Length;
				PlaceNewFloorPiece (floorPosition, "");
			}
		}
    }

	public bool PlaceNewFloorPiece(Vector3 floorPosition, string forceFloorKey)
    {
        int levelIndex = boardManager.currentLevelIndex;
		int floorIndex = currentFloorIndex;
		float percentLevelComplete = (float)(floorIndex) / (float)boardManager.GetNumTilesInCurrentLevel();
		// Past the current level's end, the tile comes from the next level, so the window crosses
		// the boundary before completion: with a 30-tile level, index 32 reads tile 2 of the next
		// level.
		if (currentFloorIndex >= boardManager.GetNumTilesInCurrentLevel())
		{
			floorIndex = currentFloorIndex - boardManager.GetNumTilesInCurrentLevel();
			percentLevelComplete = (float)(floorIndex) / (float)boardManager.GetNumTilesInNexttLevel();
			levelIndex++;
		}


		string keyString = boardManager.GetFloorKey (levelIndex, floorIndex);
		// A forced key, and "empty" while retry empties remain, replace every key except goal and start.
		keyString = (forceFloorKey.Length > 0) && ((keyString != "goal") && (keyString != "start")) ? forceFloorKey : keyString;
		keyString = (retryFloorCount > 0) && ((keyString != "goal") && (keyString != "start")) ? "empty" : keyString;
		var floorPiece = GetFloorPiece(keyString);

        if (floorPiece != null)
        {
			floorPiece.gameObject.SetActive(true);
			// Rounding z to whole units stops float error from building up over many placements.
			floorPosition.z = Mathf.Round (floorPosition.z);

            floorPiece.transform.position = floorPosition;

			// The new tile takes the first empty slot, just after the last occupied one.
			for (int i = 0; i < floorPiecesArray.Length; i++) {
				if (floorPiecesArray [i] == null) {
					floorPiecesArray [i] = floorPiece;
					break;
				}
			}
			floorPiece.FloorPlaced (levelIndex, floorIndex, uniqueFloorID);
			// Each placement gets its own ID, stepping by 100.
			uniqueFloorID += 100;
			var gameDataScriptRef = boardManager.GetGameData ();
			// Mosaics are set up only when atlas indices are configured; patterns cycle by index
			// modulo count, so 3 patterns give 0, 1, 2, 0.
			if (gameDataScriptRef.mosaicAtlasIndices != null && gameDataScriptRef.mosaicAtlasIndices.Length > 0) {
				Texture2D bombPatternTexture = null;
				if (gameDataScriptRef.bombPatterns.Length > 0) {
					bombPatternIndex = bombPatternIndex % gameDataScriptRef.bombPatterns.Length;
					bombPatternTexture = gameDataScriptRef.bombPatterns [bombPatternIndex].texture;
				}
				floorPiece.InitMosaic (bombPatternTexture, false, mosaicPool, boardManager.GetGameData ());
				bombPatternIndex++;
			}
			// The index and the retry countdown advance only on a successful placement.
			currentFloorIndex++;
			if (retryFloorCount > 0) {
				retryFloorCount--;
			}
			return true;
		}
		return false;
    }

    /// <summary>
    /// Shifts every window tile and the mosaic pool back by the same amount the board uses.
    /// </summary>
    public void MoveBack(float amount)
    {
		for (int i = 0; i < floorPiecesArray.Length; i++) {
			GameObject floorPiece = floorPiecesArray [i].gameObject;
			var position = floorPiece.transform.position;
			position.z -= amount;
			floorPiece.transform.position = position;
		}
		mosaicPool.MoveBack(amount);
    }

	/// <summary>
	/// Whole tiles passed are currentFloorIndex minus poolSize, since the window runs ahead; the
	/// point's local z on the oldest tile, shifted by half a tile, gives the fraction of that tile.
	/// With 20 tiles, pool 5, index 12, 10-unit tiles and local z 0: 7/20 + 0.5/20 = 0.375, clamped
	/// to 0..1.
	/// </summary>
	public float GetProgress(Vector3 carPosition) {
		var gameData = boardManager.GetGameData();
		int floorIndexProgress = (currentFloorIndex - poolSize);
		float floorProgress = (float)(floorIndexProgress) / (float)(boardManager.GetNumTilesInCurrentLevel ());

		float fractionFloorLength = gameData.floorTileLength;
		float floorFractionProgress = (floorPiecesArray [0].transform.InverseTransformPoint (carPosition).z + fractionFloorLength/2) / fractionFloorLength * (1.0f / boardManager.GetNumTilesInCurrentLevel ());
		float calculatedProgress = floorProgress + floorFractionProgress;


		return Mathf.Clamp (calculatedProgress, 0, 1.0f);
	}

	/// <summary>
	/// Highest mosaic removal fraction among tiles in the window; 0 when none has a mosaic manager.
	/// </summary>
	public float GetMosaicProgress()
	{
		float highProgress = 0;
		for (int i=0; i<floorPiecesArray.Length; i++) {
			if (floorPiecesArray [i] != null) {
				if (floorPiecesArray [i].mosaicManager != null) {
					if (floorPiecesArray [i].mosaicManager.percentRemoved > highProgress) {
						highProgress = floorPiecesArray [i].mosaicManager.percentRemoved;
					}
				}
			}
		}
		return highProgress;
	}

	/// <summary>
	/// Each tile clears only if it belongs to levelIndex.
	/// </summary>
	public void ClearMosaics (int levelIndex)
	{
		for (int i=0; i<floorPiecesArray.Length; i++) {
			if (floorPiecesArray [i] != null) {
				if (floorPiecesArray [i].mosaicManager != null) {
					floorPiecesArray [i].ClearMosaics (levelIndex);
				}
			}
		}
	}

}
