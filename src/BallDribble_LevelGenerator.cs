/*
 * Writes floor-tile key sequences and forward speeds into gameData.levelData. GenerateLevels
 * either copies the first repeatXLevels levels in a cycle over the rest, or generates every level
 * from startGenerateLevelIndex onward. In that second mode, length and speed grow from level to
 * level, and each level's difficulty comes from its index band. GenerateLevel reseeds the shared
 * RandomManager from the level index before building each level. GetNextTile then fills each slot
 * from a weighted list that excludes the previous key and the previous position. Results go
 * straight back into gameData, which the rest of the game reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallDribble_LevelGenerator
{
	public enum Difficulty
	{
		Easy,
		Medium,
		Hard,
	}

	RandomManager levelGeneratorRandom = new RandomManager ();

	/// <summary>
	/// Weighted pick list that GetNextTile rebuilds for each tile; it is created only on the
	/// generating path of GenerateLevels.
	/// </summary>
	public List<string> tempFloorKeys;
	public List<int> tempFloorIndices;
	public Queue<string> floorKeyStrings;
	public Queue<float> floorWeights;

	public void GenerateLevels()
	{
		BallDribble_GameData gameData = BallDribble_GameManager.Instance.GetGameData ();
		// Repeat mode returns before the seed and the lists are set up.
		if (gameData.repeatXLevels > 0)
		{
			RepeatXLevels (gameData.repeatXLevels);
			return;
		}
		tempFloorKeys = new List<string> (gameData.floorObjects.Length);

		// small hack, seed it first
		levelGeneratorRandom.Init( 0  );

		floorKeyStrings = new Queue<string> (gameData.floorObjects.Length);
		floorWeights = new Queue<float> (gameData.floorObjects.Length);

		int numTiles = gameData.levelLengthStart;
		float levelSpeed = gameData.levelSpeedStart;

		// Index bands: below easyLevelsEnd is Easy, below mediumLevelsEnd is Medium, and anything
		// else is Hard; with ends 10 and 20, level 15 is Medium.
		for (int i = gameData.startGenerateLevelIndex; i < gameData.levelData.Length; i++)
		{
			// Check difficulty
			BallDribble_GameData.FloorDifficulty floorDifficulty = BallDribble_GameData.FloorDifficulty.Easy;
			if ( i >= gameData.easyLevelsEnd)
			{
				if ( i < gameData.mediumLevelsEnd)
				{
					floorDifficulty = BallDribble_GameData.FloorDifficulty.Medium;
				} else
				{
					floorDifficulty = BallDribble_GameData.FloorDifficulty.Hard;
				}
			}

			GenerateLevel (i, numTiles, floorDifficulty, levelSpeed);
			numTiles += gameData.levelLengthIcrease;
			numTiles = numTiles > gameData.levelLengthMax ? gameData.levelLengthMax : numTiles;
			levelSpeed += gameData.levelSpeedIncrement;
			// Past levelSpeedMax the speed drops back by five increments rather than clamping:
			// with increment 0.5 and max 10, a speed of 10.5 becomes 8.0 and then climbs again.
			levelSpeed = levelSpeed > gameData.levelSpeedMax ? levelSpeed - gameData.levelSpeedIncrement * 5f : levelSpeed;
		}
	}

	public void RepeatXLevels(int numLevelsToRepeat)
	{
		BallDribble_GameData gameData = BallDribble_GameManager.Instance.GetGameData ();
		int previousCounter = 0;
		// Levels below numLevelsToRepeat keep their data; with 3, level 3 copies 0, 4 copies 1, 5
		// copies 2 and 6 copies 0 again. Each copy gets a new array, so no two levels share one.
		for (int i = numLevelsToRepeat; i < gameData.levelData.Length; i++)
		{

			int levelIndex = previousCounter % numLevelsToRepeat;
			int currentLevelIndex = i;
			gameData.levelData [currentLevelIndex].floorKeyStrings = new string[gameData.levelData [levelIndex].floorKeyStrings.Length];

			for (int j = 0; j < gameData.levelData [levelIndex].floorKeyStrings.Length; j++)
			{
				gameData.levelData [currentLevelIndex].floorKeyStrings [j] = gameData.levelData [levelIndex].floorKeyStrings [j];
			}

			gameData.levelData [currentLevelIndex].forwardVelocity = gameData.levelData [levelIndex].forwardVelocity;

			previousCounter++;
		}
	}

	public void GenerateLevel (int levelIndex, int numTiles, BallDribble_GameData.FloorDifficulty difficulty, float levelSpeed)
	{
		BallDribble_GameData gameData = BallDribble_GameManager.Instance.GetGameData ();
		// Seeds from the index, draws a value below 32768 and reseeds with it, so each level's
		// generator state depends only on its index.
		int levelSeed = levelIndex * 2;
		levelGeneratorRandom.SetSeed (levelSeed);

		int seedNext = levelGeneratorRandom.RandomInt (32768);
		levelGeneratorRandom.SetSeed (seedNext);


		// Fixed slots: 0 "empty", 1 "start", the last "goal" and the one before it "empty";
		// numTiles must be at least 4 for these to stay distinct.
		string[] floorKeyStrings = new string[numTiles];
		floorKeyStrings [0] = "empty";
		floorKeyStrings [1] = "start";
		int i = 2;



		floorKeyStrings [numTiles-1] = "goal";
		floorKeyStrings [numTiles-2] = "empty";

		string prevKey = "start";
		BallDribble_GameData.FloorPosition prevPosition = BallDribble_GameData.FloorPosition.Middle;

		// With 8 tiles, normal levels fill 2 through 6, overwriting the preset "empty" at 6; Easy
		// levels fill 2 through 5, keeping that gap before the goal.
		int tileCounter = numTiles - 1;
		if (difficulty == BallDribble_GameData.FloorDifficulty.Easy)
		{
			// change numTiles so that easy levels dont have a goal right on the next level
			tileCounter = numTiles-2;
		}
			while (i < tileCounter)
		{
			string key = GetNextTile(difficulty, prevKey, prevPosition);

			floorKeyStrings [i] = key;
			++i;
			prevKey = key;
			// A key that is not among floorObjects maps to Middle.
			prevPosition = GetPositionForKey (key);
		}

		// Done generating, save back into gameData file
		gameData.levelData [levelIndex].floorKeyStrings = new string[floorKeyStrings.Length];
		for (int j = 0; j < floorKeyStrings.Length; j++)
		{
			gameData.levelData [levelIndex].floorKeyStrings [j] = floorKeyStrings [j];
		}
		gameData.levelData [levelIndex].forwardVelocity = levelSpeed;
	}
	BallDribble_GameData.FloorPosition GetPositionForKey (string key)
	{
		BallDribble_GameData gameData = BallDribble_GameManager.Instance.GetGameData ();
		for (int i = 0; i < gameData.floorObjects.Length; i++)
		{
			if (gameData.floorObjects [i].keyString == key)
				return gameData.floorObjects [i].position;
		}

		return BallDribble_GameData.FloorPosition.Middle;
	}

	string GetNextTile (BallDribble_GameData.FloorDifficulty difficulty, string prevKey, BallDribble_GameData.FloorPosition prevPosition)
	{
		BallDribble_GameData gameData = BallDribble_GameManager.Instance.GetGameData ();

		// The list is cleared on every call, so weights never carry over from one tile to the
		// next.
		tempFloorKeys.Clear ();
		for (int j = 0; j < gameData.floorObjects.Length; j++)
		{
			// A candidate's difficulty must be above None and no higher than the level's, and its
			// key must differ from the previous one.
			if (gameData.floorObjects [j].difficulty > BallDribble_GameData.FloorDifficulty.None &&
				gameData.floorObjects [j].difficulty <= difficulty &&
				gameData.floorObjects [j].keyString != prevKey)
			{
				bool validPosition = false;
				// last floor was an item or no floor
				if (prevPosition == BallDribble_GameData.FloorPosition.None)
				{
					validPosition = true;
				}
				// check if positions are not the same it may or may not be the next object
				else if (gameData.floorObjects [j].position != prevPosition)
				{
					validPosition = true;
				}
				if (validPosition)
				{
					// Entries per candidate equal weightMultiplier plus (int)difficulty - 1: a
					// multiplier of 2 at value 3 gives 4 entries.
					for (int k = 0; k < gameData.floorObjects [j].weightMultiplier; k++)
					{
						tempFloorKeys.Add (gameData.floorObjects [j].keyString);
					}
					// harder floors get extra weight according to their difficulty
					for (int l = 1; l < (int)gameData.floorObjects [j].difficulty; l++)
					{
						tempFloorKeys.Add (gameData.floorObjects [j].keyString);
					}
				}
			}
		}

		// If no floor qualifies the list is empty, and the indexing throws.
		int nextFloor = levelGeneratorRandom.RandomInt(tempFloorKeys.Count);
		return tempFloorKeys[nextFloor];
	}

	void Update ()
	{
		
	}
}
