/*
 * A pooled floor tile: the floor manager places it with FloorPlaced and parks it with
 * FloorRemoved, and in between it runs obstacle animations, shows level and progress text, passes
 * mosaic setup and clearing to its mosaic manager, and can pause the board's forward movement once
 * when the camera reaches it. Awake collects child colliders tagged "Floor" so the player can be
 * made to pass through them. uniqueID and myLevelIndex are set on placement and reset to -1 on
 * removal; ClearMosaics uses myLevelIndex to act only on tiles of the level asked for.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;
using TMPro;

public class BallDribble_FloorCommon : MonoBehaviour {

    /// <summary>
    /// -1 while the tile is parked in the pool.
    /// </summary>
    int myLevelIndex = -1;

    #region Texts
	public TextMeshPro progressTextMeshPro;
	public TextMeshPro levelTextMeshPro;
	#endregion

	#region Goal
	public BallDribble_Goal goal;
	#endregion

	#region Mosaic
	[Header("Mosaic")]
	public BallDribble_MosaicManager mosaicManager;
	#endregion

	#region Animations
	[Header("Animations")]
	public Animator[] obstacleAnimators;
	public string[] obstacleAnimations;
	#endregion

	#region Moving Floor
	[Header("Movement")]
	public GameObject floor;
	public bool pauseOnThisFloor;
	/// <summary>
	/// Latch so the pause in LateUpdate fires once per placement; FloorPlaced and FloorRemoved
	/// clear it.
	/// </summary>
	bool pausedHappened;
	#endregion
	#region Collider
	[HideInInspector]
	public List<Collider> floorColliders = new List<Collider> ();

	void Awake() {

		// GetComponentsInChildren without arguments returns only colliders on active objects, this
		// tile included.
		Collider[] colliders = gameObject.GetComponentsInChildren<Collider>();

		for (int i = 0; i < colliders.Length; i++) {
			if (colliders [i].tag == "Floor") {
				floorColliders.Add (colliders [i]);
			}
		}

		// Animators are started at a random point and their playback then stopped; Start plays
		// them again and pauses them until the tile is placed.
		PlayObstacleAnimations ();

		if (obstacleAnimators != null && obstacleAnimations != null && (obstacleAnimators.Length == obstacleAnimations.Length)) {
			for (int i = 0; i < obstacleAnimators.Length; i++) {
				obstacleAnimators [i].StopPlayback ();
			}
		}

		if (mosaicManager != null) {
			// Gives the mosaic manager a link back to this tile.
			mosaicManager.SetFloorCommonParent (this);
		}
	}
	#endregion

	// Use this for initialization
	void Start () {
		if (progressTextMeshPro != null) {
			progressTextMeshPro.text = "";
		}
		PlayObstacleAnimations ();
		PauseObstacleAnimations (true);

		// The handler is removed again in OnDestroy so the static event keeps no link to a
		// destroyed tile.
		BallDribble_GameManager.OnStateChange += new BallDribble_GameManager.StateChange (OnStateChange);

	}

	void OnDestroy () {
		BallDribble_GameManager.OnStateChange -= new BallDribble_GameManager.StateChange (OnStateChange);
	}

	/// <summary>
	/// Acts only when both arrays exist and have the same length; animator i plays animation i.
	/// </summary>
	public void PlayObstacleAnimations() {
		
		if (obstacleAnimators != null && obstacleAnimations != null && (obstacleAnimators.Length == obstacleAnimations.Length)) {
			for (int i = 0; i < obstacleAnimators.Length; i++) {
				// Starting each clip at a random normalized time on layer 0 keeps tiles of the
				// same prefab out of step.
				obstacleAnimators [i].Play (obstacleAnimations [i], 0, Random.value);
			}
		}

	}

	/// <summary>
	/// Pausing disables the Animator components, which freezes them where they are.
	/// </summary>
	public void PauseObstacleAnimations(bool pause)
	{
		if (obstacleAnimators != null && obstacleAnimations != null && (obstacleAnimators.Length == obstacleAnimations.Length)) {
			for (int i = 0; i < obstacleAnimators.Length; i++) {
				obstacleAnimators [i].enabled = !pause;
			}
		}
	}

	/// <summary>
	/// Makes the physics engine ignore contacts between each collected floor collider and the given
	/// player collider.
	/// </summary>
	public void IgnorePlayerFloorColliders(Collider playerCollider)
	{
		for (int i = 0; i < floorColliders.Count; i++) {
			Physics.IgnoreCollision (floorColliders[i], playerCollider);

		}
	}

	/// <summary>
	/// Re-enables any animator that is not active and enabled, so while this tile is active a pause
	/// from PauseObstacleAnimations holds only until the next Update.
	/// </summary>
	void Update()
	{
		if (obstacleAnimators != null && obstacleAnimations != null && (obstacleAnimators.Length == obstacleAnimations.Length)) {
			for (int i = 0; i < obstacleAnimators.Length; i++) {
				if (!obstacleAnimators[i].isActiveAndEnabled) {
					obstacleAnimators[i].enabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Uses uniqueID, so it must be called after FloorPlaced has set it, which is the order the
	/// floor manager uses.
	/// </summary>
	public void InitMosaic(Texture2D bombPattern, bool pixelize, BallDribble_MosaicPool mosaicPool, BallDribble_GameData gameData)
	{
		if (mosaicManager != null) {
			mosaicManager.InitMosaic (bombPattern, pixelize, mosaicPool, gameData, uniqueID);
		}
	}

	#region Event Handlers
	/// <summary>
	/// Level 0, tile 3 shows "1-3" as progress text when showOnFloorProgress is on, and "LEVEL 1";
	/// the event fires after text, goal and animations are set up.
	/// </summary>
	public void FloorPlaced(int levelIndex, int floorIndex, int uniqueFloorID) {

		var boardManager = MonoBehaviourSingleton<BallDribble_GameManager>.Instance.boardManager;

		uniqueID = uniqueFloorID;
		this.myLevelIndex = levelIndex;
		if (progressTextMeshPro != null) {
			progressTextMeshPro.text = boardManager.showOnFloorProgress ? string.Format("{0}-{1}", levelIndex + 1, floorIndex) : "";
		}
		if (levelTextMeshPro != null) {
			levelTextMeshPro.text = string.Format ("LEVEL {0}", levelIndex + 1);
		}
		if (goal != null) {
			goal.SetGoalLevelIndex (this.myLevelIndex);
		}
		PauseObstacleAnimations (false);
		PlayObstacleAnimations ();
		FloorPlacedEvent.Invoke ();
		pausedHappened = false;
	}

	public void FloorRemoved(Vector3 removePosition)
	{
		// The tile is moved to the park position before being deactivated, and the removal event
		// fires after that.
		transform.position = removePosition;
		PauseObstacleAnimations (true);
		this.gameObject.SetActive (false);
		FloorRemovedEvent.Invoke ();
		if (mosaicManager != null) {
			mosaicManager.FloorRemoved ();
		}
		uniqueID = -1;
		myLevelIndex = -1;
		pausedHappened = false;
	}
	#endregion

	#region Morphing
	public void CreateMosaic(int width, int height, Texture2D mosaicTexture, GameObject mosaicCube)
	{
	}
	#endregion

	#region Event Handlers
	void OnStateChange(BallDribble_GameManager.GameState gameState)
	{
	}
	#endregion

	#region Signals
	public UnityEvent FloorRemovedEvent;
	public UnityEvent FloorPlacedEvent;
	#endregion

	/// <summary>
	/// Floor ID given by FloorPlaced and passed to mosaic setup; -1 after removal.
	/// </summary>
	public int uniqueID;

	void LateUpdate() {
		// Needs a MeshRenderer on floor. The camera position is moved to the height of the floor's
		// bounds centre, so only its x and z decide whether it is over this tile.
		if (this.pauseOnThisFloor && pausedHappened == false) {
			Bounds bounds = floor.GetComponent<MeshRenderer> ().bounds;
			Vector3 cameraPosition = MonoBehaviourSingleton<BallDribble_GameManager>.Instance.boardManager.mainCamera.transform.position;
			cameraPosition.y = bounds.center.y;
			if (bounds.Contains (cameraPosition)) {
				MonoBehaviourSingleton<BallDribble_GameManager>.Instance.boardManager.pauseForwardMovement = true;
				pausedHappened = true;
			}
		}

	}

	public void ClearMosaics (int levelIndex)
	{
		// Clears only when this tile was placed for the given level.
		if (mosaicManager != null && myLevelIndex == levelIndex) {
			mosaicManager.ClearMosaics ();
		}
	}

}
