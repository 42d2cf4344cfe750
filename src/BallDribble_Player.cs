/*
 * Steers the player object by dragging on the floor. Start instantiates the configured player
 * object under this transform and places it at carStartPosition. On each physics step while
 * playing, the object is advanced by the board's forward velocity. The drag offset from the press
 * point sets a target x (and also z in SlideEverywhere), clamped to plus or minus carLimits, and
 * an impulse moves the velocity toward that target. Falling below minPlayerY ends the run.
 * MoveBack shifts the object, the drag anchors and the trail back by the same z amount.
 */
using UnityEngine;

public class BallDribble_Player : MonoBehaviour {

	public Camera mainCamera;
	public Rigidbody mainCameraRB;
	public BallDribble_BoardManager boardManager;
	
	public float carLimits = 1.5f;
	[Header("Player Movement")]
	public Collider floorMovementCollider;
	public Vector3 prevPosition;
	public Collider blockTouchCollider;

	[Header("Player Rotation")]
	public float maxRotation = 10.0f;
	public float targetAngle = 0.0f;
	public float rotationSpeed = 40.0f;
	public float forceMultiplier = 2.0f;
	public float diffMultiplier = 2.0f;
	public float forwardForce = 0.1f;

	[Header("Firing")]
	public float firingRate = 1.0f;
	public float bulletVelocity = 100f;

	Vector3[] trailPositions = new Vector3[100];
	[Header("TrailRenderer")]
	TrailRenderer trailRenderer;

	public BallDribble_PlayerObject playerObject;
	Rigidbody carRB;
	public GameObject carForward;

	Vector3 prevMousePosition;
	Vector3 targetPosition;

	bool mouseDown;
    Vector3 mouseDownFloorPosition;
    Vector3 mouseDownCarPosition;

	[Header("TEST")]
	public int testCounter = 0;

	void Awake() {
		// Runs in Awake, so mainCamera must already be assigned in the inspector.
		mainCameraRB = mainCamera.GetComponent<Rigidbody>(); 
	}
	void Start() {
		this.playerObject = Instantiate(boardManager.GetGameData().playerObject);
        this.playerObject.transform.parent = transform;
		this.playerObject.PassBoardManager(boardManager);

		this.carRB = this.playerObject.GetComponent<Rigidbody>();
		this.trailRenderer = this.playerObject.GetComponent<TrailRenderer>();

		// ResetPosition reads carRB, so it has to follow the rigidbody lookup.
		this.ResetPosition();

		carLimits = boardManager.GetGameData().xMovementBoundary;
    }

	public void ResetPosition() {
		this.playerObject.transform.localPosition = boardManager.GetGameData().carStartPosition;
		this.carForward.transform.localPosition = Vector3.zero;
		targetPosition = carRB.position;
	}

	public void StartGame() {
		this.playerObject.ClearCrashed();
		playerObject.ShowInGameParticleSystem(true);
		floorMovementCollider.gameObject.SetActive(false);
		floorMovementCollider.gameObject.SetActive(true);
	}

	public void GameOver() {
		playerObject.ShowInGameParticleSystem(false);
	}

    void FixedUpdate() {
		if (boardManager.boardState == BallDribble_BoardManager.BoardState.Playing) {

			if (playerObject.transform.localPosition.y < boardManager.GetGameData().minPlayerY) {
                // Falling below minPlayerY ends the run with the LostBall message.
                string message = MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.gameOverMessages[(int)BallDribble_GameOver.GameOverMessageType.LostBall];
                boardManager.GameOver(message);
                return;
            }					

			var newPosition = carRB.position;
			// The player advances this far on each FixedUpdate call. Both drag anchors advance by
			// the same amount, so the drag offset does not pull the player back against its
			// forward motion.
			newPosition.z += boardManager.GetForwardVelocity();
			carRB.MovePosition(newPosition);
			mouseDownCarPosition.z += boardManager.GetForwardVelocity();
			mouseDownFloorPosition.z += boardManager.GetForwardVelocity();

			// With no active drag, the target is the current position. The impulse below then
			// reduces to minus the horizontal velocity, which stops any sideways drift.
			targetPosition = carRB.position;

			// The held state is read, not the press and release events: a rendered frame may run no
			// physics step, and its event would be missed here.
			if (Input.GetMouseButton(0) && !this.mouseDown) {
                prevMousePosition = Input.mousePosition;

                Vector3 floorPosition;
                // A press counts only when the ray reaches the floor and is not blocked; otherwise
                // mouseDown stays false and the next step tries again.
                if (GetFloorPosition(Input.mousePosition, out floorPosition)) {
                    this.mouseDown = true;
                    this.mouseDownFloorPosition = floorPosition;
                    this.mouseDownCarPosition = this.carRB.position;
                }
                else {
                    GetFloorPosition(Input.mousePosition, out floorPosition);
                }
            }					


            Vector3 floorPosition2;
            if (Input.GetMouseButton(0) && this.mouseDown && GetFloorPosition(Input.mousePosition, out floorPosition2)) {                
                // Example: the press is at floor x 0 with the player at x 0.5. Dragging to x 0.4
                // with diffMultiplier 2 gives an offset of 0.8, so the target x is 1.3.
                var screenDiff = floorPosition2 - this.mouseDownFloorPosition;
                screenDiff.y = 0;

                screenDiff *= diffMultiplier;

                targetPosition = this.mouseDownCarPosition + screenDiff;

                Debug.LogFormat("diff {0} = floorPosition {1} - mouseDownFloorPosition {2} floorPosition {3}", screenDiff, floorPosition2, this.mouseDownFloorPosition, Input.mousePosition);
            }

            if (!Input.GetMouseButton(0)) {
                this.mouseDown = false;
            }

			// When the target passes the boundary, both anchors' x values are shifted by the
			// overshoot; for example, a target of 2.0 with limit 1.5 raises each anchor's x by
			// 0.5.
			var limitTargetX = Mathf.Clamp(targetPosition.x, -carLimits, carLimits);
            this.mouseDownCarPosition.x -= (limitTargetX - targetPosition.x);
            this.mouseDownFloorPosition.x -= (limitTargetX - targetPosition.x);
			targetPosition.x = limitTargetX;


			var carPosition = carRB.position;

			var carMovementDirection = targetPosition - carPosition;
			carMovementDirection.y = 0.0f;			
			
			if (MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.movementType == BallDribble_GameData.MovementType.SlideLeftRight ||
				MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.movementType == BallDribble_GameData.MovementType.RotateLeftRight) {
				// In the lateral-only modes, forward progress comes only from the MovePosition
				// step above.
				carMovementDirection.z = 0.0f;
			}
			
			carMovementDirection *= forceMultiplier;

			// The impulse is the desired velocity minus the current horizontal velocity. For
			// example, an offset of 1 in x with forceMultiplier 2 wants an x velocity of 2; if the
			// current one is 0.5, the impulse is 1.5.
			var diff = (carMovementDirection - carRB.velocity);
			diff.y = 0;

			carRB.AddForce(diff, ForceMode.Impulse);

			testCounter += 1;

			prevPosition = carRB.position;
			return;
		}

		// Outside Playing, the drag is dropped and the player is stopped, so a held press does not
		// carry over into the next run.
		mouseDown = false;
		carRB.velocity = Vector3.zero;
    }
	/// <summary>
	/// The rigidbody position is set directly instead of through MovePosition. The anchors move by
	/// the same amount, so an ongoing drag keeps its offset.
	/// </summary>
	public void MoveBack(float movementResetLimit) {
		var newPosition = carRB.position;
		newPosition.z -= movementResetLimit;

		carRB.position = newPosition;

		this.mouseDownCarPosition.z -= movementResetLimit;
		this.mouseDownFloorPosition.z -= movementResetLimit;

		// Move trail position back too
		if (!!this.trailRenderer) {
			// At most 100 trail points fit in the buffer; those read are shifted and written back.
			var numPositions = this.trailRenderer.GetPositions(this.trailPositions);
			for (int index = 0; index < numPositions; index++) {
				this.trailPositions[index].z -= movementResetLimit;	
			}

			this.trailRenderer.SetPositions(this.trailPositions);				
		}
				
    }

	public bool GetFloorPosition(Vector3 mousePosition, out Vector3 floorPosition) {
		RaycastHit hit;
        Ray touchRay = this.mainCamera.ScreenPointToRay(mousePosition);		
		// Collider.Raycast tests only that one collider. The result is true only when the ray
		// misses blockTouchCollider within 100 units and hits floorMovementCollider tagged Floor;
		// otherwise it is false with a zero vector.
		if (!this.blockTouchCollider.Raycast(touchRay, out hit, 100) &&
			this.floorMovementCollider.Raycast(touchRay, out hit, 100) && 
			hit.collider.tag == "Floor") {							

            floorPosition = hit.point;
			return true;
		}

		floorPosition = Vector3.zero;
		return false;
	}

	[ContextMenu("Fire")]
	public void Fire() {
		playerObject.Fire(this.bulletVelocity);
	}
}
