using UnityEngine;

/// <summary>
/// Keeps track of game data.
/// </summary>
[CreateAssetMenu (menuName = "BuildAndDestroy/GameData", fileName = "Data", order = 1)]
public class BuildAndDestroy_GameData : ScriptableObject
{
	/// <summary>
	/// The level information for this data set.
	/// </summary>
	[Header ("Level Data")]
	public BuildAndDestroy_LevelData levelData;
	/// <summary>
	/// The initial level indices when this asset has no save information.
	/// </summary>
	public int[] initialLevelIndices;
	/// <summary>
	/// Completed levels won't be repeated.
	/// </summary>
	public bool useOnlyInitialLevels;
	/// <summary>
	/// The input type for game control.
	/// </summary>
	public enum InputType {TapToAim, HoldToFire, DoubleTapToAim, GyroToAim};
	/// <summary>
	/// The current input type in use.
	/// </summary>
	public InputType inputType;
	/// <summary>
	/// Only animate the floor when it's set on fire.
	/// </summary>
	public bool animateFloorOnFireOnly;
	/// <summary>
	/// Only run the physics when it needs it.
	/// </summary>
	public bool runPhysicsOnlyOnMousedown;
	/// <summary>
	/// The cannon fire rate.
	/// </summary>
	public float cannonFireRate;
	/// <summary>
	/// Level won't start until we mousedown.
	/// </summary>
	public bool startOnMouseDown;
	/// <summary>
	/// The cube drop limit below the cube is removed.
	/// </summary>
	public float cubeDropLimit = -1;

	/// <summary>
	/// Camera settings; as with the headers below, each one groups the fields after it in the
	/// inspector.
	/// </summary>
	[Header ("Camera")]
	/// <summary>
	/// The main camera layout.
	/// </summary>
	public Vector3 cameraPosition;
	/// <summary>
	/// The main camera rotation.
	/// </summary>
	public Vector3 cameraRotation;
	/// <summary>
	/// The camera follows the ball when set.
	/// </summary>
	public bool followBall = false;

	/// <summary>
	/// The cannon prefab and the pose it is placed with; the rotation is given as Euler angles in
	/// degrees.
	/// </summary>
	[Header ("Cannon")]
	/// <summary>
	/// The cannon prefab.
	/// </summary>
	public BuildAndDestroy_Cannon cannon;
	/// <summary>
	/// The cannon position.
	/// </summary>
	public Vector3 cannonPosition = Vector3.zero;
	/// <summary>
	/// The cannon rotation.
	/// </summary>
	public Vector3 cannonRotation = Vector3.zero;
	/// <summary>
	/// The cannon fire delay.
	/// </summary>
	public float cannonFireDelay;
	/// <summary>
	/// The cannon fire animation clip must stop at after firing.
	/// </summary>
	public string cannonFireAnimation = "";
	/// <summary>
	/// The cannon looping animation clip.
	/// </summary>
	public string cannonIdleAnimation = "";
	/// <summary>
	/// The cannon dead looping animation clip.
	/// </summary>
	public string cannonGameOverAnimation = "";
	/// <summary>
	/// The cannon fire force.
	/// </summary>
	public float cannonFireForce = 20f;
	/// <summary>
	/// The fixed fire vector if the ball doesn't fire to the current direction.
	/// </summary>
	public Vector3 fixedFireVector = Vector3.forward;

	/// <summary>
	/// The ball prefab, its effects, and the explosion values for normal and mega balls.
	/// </summary>
	[Header ("Ball")]
	/// <summary>
	/// The ball prefab.
	/// </summary>
	public BuildAndDestroy_Ball ballPrefab;
	/// <summary>
	/// The water splash particle effect.
	/// </summary>
	public ParticleSystem waterSplashPrefab;
	/// <summary>
	/// The explosion particle effect.
	/// </summary>
	public ParticleSystem ballRemoveEffectPrefab;
	/// <summary>
	/// The mega ball explosion.
	/// </summary>
	public ParticleSystem megaBallEffectPrefab;
	/// <summary>
	/// The explosion radius.
	/// </summary>
	public float explosionRadius = 2f;
	/// <summary>
	/// The explosion force.
	/// </summary>
	public float explosionForce = 1f;
	/// <summary>
	/// The mega ball explosion radius.
	/// </summary>
	public float megaBallExplosionRadius = 2f;
	/// <summary>
	/// The mega ball explosion force.
	/// </summary>
	public float megaBallExplosionForce = 200f;
	/// <summary>
	/// The number of balls per level.
	/// </summary>
	public int[] numBallsPerLevel = new int[] { 10, 9, 8, 7, 6, 5, 4 };
	/// <summary>
	/// How many cubes to gather for a megaball.
	/// </summary>
	public int numBlocksForMegaBall = 1000;
	/// <summary>
	/// Show the number of balls on screen.
	/// </summary>
	public bool showNumBalls = true;
	/// <summary>
	/// Remove the ball on hitting an obstacle.
	/// </summary>
	public bool removeBallOnHit = false;

	/// <summary>
	/// The floor, the animations picked for it, and the obstacle index thresholds used as levels
	/// progress.
	/// </summary>
	[Header ("Floor")]
	/// <summary>
	/// The floor with level animations.
	/// </summary>
	public GameObject floorAnimation;
	/// <summary>
	/// The floor within which the level builds.
	/// </summary>
	public GameObject floor;
	/// <summary>
	/// The floor prefab position.
	/// </summary>
	public Vector3 floorPosition;
	/// <summary>
	/// The above-floor animations to pick from.
	/// </summary>
	public string[] floorAnimations;
	/// <summary>
	/// The obstacle start index when rotation begins.
	/// </summary>
	public int rotationObstacleLimitIndex;
	/// <summary>
	/// The obstacle start index.
	/// </summary>
	public int obstacleStartIndex;
	/// <summary>
	/// The level difficulty interval.
	/// </summary>
	public BuildAndDestroy_LevelDifficulty[] levelDifficulty;

	/// <summary>
	/// The obstacle prefab and the below-floor animation names picked from for it.
	/// </summary>
	[Header ("Obstacles")]
	/// <summary>
	/// The obstacle prefab.
	/// </summary>
	public GameObject obstacle;
	/// <summary>
	/// The obstacle prefab position.
	/// </summary>
	public Vector3 obstaclePosition;
	/// <summary>
	/// The below-floor animations to pick from.
	/// </summary>
	public string[] obstacleAnimations;

	/// <summary>
	/// Position, rotation and scale are held as plain vectors, so the rotation is Euler angles and
	/// not a quaternion.
	/// </summary>
	[Header ("Terrain")]
	/// <summary>
	/// The terrain prefab to sit it within.
	/// </summary>
	public GameObject terrainPrefab;
	/// <summary>
	/// The terrain prefab position.
	/// </summary>
	public Vector3 terrainPosition;
	/// <summary>
	/// The terrain prefab rotation.
	/// </summary>
	public Vector3 terrainRotation;
	/// <summary>
	/// The terrain prefab scale.
	/// </summary>
	public Vector3 terrainScale;

	/// <summary>
	/// The cube prefab and its grid size; the defaults of 8 by 8 by 16 allow up to 1024 cells.
	/// </summary>
	[Header ("Cube")]
	/// <summary>
	/// The cube prefab.
	/// </summary>
	public BuildAndDestroy_Cube cubePrefab;
	/// <summary>
	/// X, Y, Z positions in grid.
	/// </summary>
	public int gridWidth = 8, gridDepth = 8, gridHeight = 16;
	/// <summary>
	/// The move remove timer amount before it's really removed.
	/// </summary>
	public float moveRemoveTimer;
	/// <summary>
	/// Play the remove animation when the user moves the cube.
	/// </summary>
	public float onMovePlayRemoveAnimation;
	/// <summary>
	/// Play the remove animation when the ball contacts the cube.
	/// </summary>
	public float onContactPlayRemoveAnimaton;
	/// <summary>
	/// The remove animation.
	/// </summary>
	public string removeAnimation = "remove shrink";
	/// <summary>
	/// Play the remove animation on explosion.
	/// </summary>
	public bool onExplosionPlayRemoveAnimaton;

	/// <summary>
	/// The cube palette; the materials array is hidden in the inspector because it is filled at run
	/// time.
	/// </summary>
	[Header ("Palette")]
	/// <summary>
	/// The color to put on the cubes.
	/// </summary>
	public Color[] colors;
	/// <summary>
	/// The sprite to put on the cubes.
	/// </summary>
	public Sprite[] sprites;
	/// <summary>
	/// The texture atlas size.
	/// </summary>
	public Vector2 atlasSize;
	/// <summary>
	/// The indices for each prefab.
	/// </summary>
	public Vector2[] indices;
	/// <summary>
	/// The texture material.
	/// </summary>
	public Material textureMaterial;
	/// <summary>
	/// The materials to set color onto.
	/// </summary>
	[HideInInspector]
	public Material[] materials;

	/// <summary>
	/// Background colors and sprites, held as two separate arrays.
	/// </summary>
	[Header ("Background")]
	/// <summary>
	/// The color to put on the background image.
	/// </summary>
	public Color[] backgroundColors;
	/// <summary>
	/// The background image texture store.
	/// </summary>
	public Sprite[] backgroundSprites;

	/// <summary>
	/// The pallete icon for scrolling.
	/// </summary>
	public BuildAndDestroy_PaletteScrollBarIcon palleteiconPrefab;

	/// <summary>
	/// The default gravity is Earth gravity pointing down the Y axis.
	/// </summary>
	[Header ("Gameplay")]
	/// <summary>
	/// Gravity of the game.
	/// </summary>
	public Vector3 gravity = new Vector3(0, -9.8f, 0);
	/// <summary>
	/// Can the user build?
	/// </summary>
	public bool canBuild = true;
	/// <summary>
	/// Amount tolerable to be built on the board before the level is complete.
	/// </summary>
	public float boardCompletionPercent = 1f;

	/// <summary>
	/// The shared localization data and the data for this app.
	/// </summary>
	[Header ("Localization")]
	/// <summary>
	/// The common localization.
	/// </summary>
	public CommonLocalizationData commonLocalizationData;
	/// <summary>
	/// The localization data for this app.
	/// </summary>
	public LocalizationData localizationData;

	/// <summary>
	/// The shared sound data; the save file name below is added onto a base path, so it starts with
	/// a slash.
	/// </summary>
	[Header ("Sounds")]
	/// <summary>
	/// The common sound data.
	/// </summary>
	public CommonSoundData soundData;

	/// <summary>
	/// The saving filename.
	/// </summary>
	public string saveGameFile = "/BuildAndDestroy1.dat";

}
