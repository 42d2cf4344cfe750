/*
 * Serializable configuration for the ball-dribble game. It holds per-level floor keys and speed,
 * floor prefab entries with difficulty, weight and lane, and a ScriptableObject asset with scene,
 * movement, mosaic and level-generation settings. Other components read this asset at run time:
 * the player takes its start position, x boundary, fall limit and movement type; mosaic pixels
 * take their fall limit and move-distance rule; the pool takes its prefabs and tile length; the
 * sweeper floor takes its clear requirement.
 */
using System;
using UnityEngine;

[Serializable] 
public class BallDribble_LevelData {
    public string[] floorKeyStrings;
    public float forwardVelocity = 0.02f;
}

[Serializable] 
public class BallDribble_FloorData {
    public string keyString = "";
    public BallDribble_FloorCommon floorPrefab;    
    public BallDribble_GameData.FloorDifficulty difficulty;
    public int weightMultiplier = 1;
    public BallDribble_GameData.FloorPosition position;
}

[CreateAssetMenu(fileName = "Data", menuName = "BallDribble/GameData", order = 1)]
public class BallDribble_GameData : ScriptableObject
{
	public enum ProgressType {
		Player,
		Ball,
		Camera,
		Mosaic
	}

	public enum FloorDifficulty {
		None,
		Easy,
		Medium,
		Hard
	}

	public enum FloorPosition {
		Middle,
		Left,
		Right,
		None
	}

	[Header("Game Data")]	
	public Vector3 lightRotation;
	public GameObject followCameraPrefab;
	public Vector3 followCameraPosition;
	public Vector3 followCameraRotation;

	public MovementType movementType = MovementType.SlideEverywhere;
	/// <summary>
	/// Player zeroes the z part of its steering for SlideLeftRight and RotateLeftRight, so only
	/// SlideEverywhere lets a drag move the player forward or back.
	/// </summary>
	public enum MovementType {
		SlideEverywhere,
		SlideLeftRight,
		RotateLeftRight
	}
	
	/// <summary>
	/// Indexed by casting a GameOverMessageType to int (LostBall, Crashed, Mosaic), so the array
	/// must be long enough for each of those indices.
	/// </summary>
	public string[] gameOverMessages;

	public ProgressType progressType = ProgressType.Player;

	[Header("In Game UI")]	
	public Texture progressImageTexture;
	public Color progressImageColor;

	[Header("Background Data")]	
	public Color[] backgroundColors;
	public int repeatXLevels;
	public int startGenerateLevelIndex; // the index to start generating a new level;
    public bool RVAdToContinue = true;
    public bool showNextLevel = true;

	[Header("Level Generation")]
    public bool generateLevelsOnStart = true;
    public int easyLevelsEnd = 5;
    public int mediumLevelsEnd = 10;
    public int levelLengthStart = 9;
    public int levelLengthIcrease = 1;
    public int levelLengthMax = 20;
    public float levelSpeedStart = 0.02f;
    public float levelSpeedMax = 0.025f;
    public float levelSpeedIncrement = 0.0025f;
	public BallDribble_FloorData[] floorObjects;
	public BallDribble_LevelData[] levelData;

    [Header("Localization")]	
    public CommonLocalizationData commonLocalizationData;
    public LocalizationData localizationData;

	[Header("Level Data")]		
	public float floorTileLength = 3.0f;
	/// <summary>
	/// Local position the player object is put back to by Player.ResetPosition.
	/// </summary>
	public Vector3 carStartPosition = new Vector3(0, 0, 2.0f);	
	public float forceMultiplier = 10.0f;
	public float diffMultiplier = 2.0f;	
	/// <summary>
	/// Copied into Player.carLimits at Start, and the drag target's x is clamped to plus or minus
	/// this value.
	/// </summary>
	public float xMovementBoundary = 1.5f;
	/// <summary>
	/// Compared with the player object's local y on each physics step while playing; going below it
	/// ends the run.
	/// </summary>
	public float minPlayerY = -5.0f;
	public Vector2 mosaicAtlasSize = Vector2.one;
	/// <summary>
	/// World y below which a mosaic pixel deactivates itself.
	/// </summary>
	public float minPixelY = -5.0f;

    [Header("Game Objects")]	
    public BallDribble_Ball ball;
    public BallDribble_PlayerObject playerObject;
	
	[Header("Bullet Data")]	
	public BallDribble_MosaicPixel mosaicBulletPrefab;
	public float firingRate;	

	[Header("Mosaic Data")]	
	public int mosaicWidthOverload = 0;
	public int mosaicHeightOverload = 0;
	public float mosaicScaleOverload;
	public BallDribble_MosaicPixel mosaicPixelPrefab;
	public BallDribble_MosaicPixel mosaicBombPrefab;
	public Sprite mosaicAtlas;
	public Vector2[] mosaicAtlasIndices;
	public bool showMosaicsLinearly = false;
	public Sprite[] bombPatterns;
	/// <summary>
	/// A fraction from 0 to 1 compared with the removed fraction of a floor's mosaic; 0.8 means 80%
	/// must be removed.
	/// </summary>
	public float mosaicClearRequirement;
	/// <summary>
	/// Zero or less turns the rule off; otherwise a pixel starts shrinking once it is this far from
	/// its last SetWorldPosition point.
	/// </summary>
	public float removePixelOnMoveDistance;	

    [Header("Sounds")]	    
    public CommonSoundData soundData;
}
