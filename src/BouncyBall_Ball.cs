using UnityEngine;

/// <summary>
/// Pipe-fed ball: Update moves it along local-space paths by state, and physics drives it once in
/// play.
/// </summary>
public class BouncyBall_Ball : MonoBehaviour {
	public enum BallState
	{
		WaitingToStart,		// the ball has inited but is waiting to be added to the top of the screen
		Starting,			// calling start ball, showing transition from off screen to playing screen
		Waiting,			// not in play, but it is visible
		PrepareToFire,		// hide over bottom of screen before launch	
		InPlay,				// currently in play
		InPipe,				// in pipe
		InBay,				// in the bay, still counted as on the board
		Out					// currently outside fo play
		
	};

	public float pipeSpeed = 100f;

	public Vector2[] path;			// keep track of the local co-rdinates of path (local to parent pipe object) for each direction
	public Vector2[] startPath;
	public Vector2[] firePath;

	// all intermeditary locations where the ball can be for path calculations
	public Vector3 startPosition;		// the local position to start the ball - relative to the parent ball pipe
	public Vector3 firePosition;		// the ball location opening relative to the parent ball pipe

	Vector3 tempPosition;			// temp var to hold new position during calculations

	public BouncyBall_Colors ballColors;
	int colorIndex;

	BallState ballState;
	
	int pathTargetIndex;
	int startTargetIndex;
	int fireBallTargetIndex;
	BouncyBall_BoardManager boardManager;

	Rigidbody2D rb;
	
	public AudioClip sfxShootBall;
	public AudioClip sfxBallPop;
	public AudioClip sfxBallSuckedIntoPipe;

	// Use this for initialization
	void Start () {
		// Must be set before ResetBall below, which writes rb.gravityScale.
		rb = gameObject.GetComponent<Rigidbody2D>();

		// these transitions occur in local space relative to the parent pipe, so we adjust the elements of the paths to reposition them to the new board start position (which is relative to the parent pipe)
		boardManager = BouncyBall_BoardManager.instance;

		RectTransform parentRect = transform.parent.GetComponent<RectTransform>();

		// Shifts every path point down or up by the same amount, so the authored paths stay
		// relative to the board start. For example, a board start of 300 with a parent offset of 0
		// adds 300 to each y.
		float startingPositionY = boardManager.GetGameBoardStartingY() - parentRect.offsetMin.y;		// third number is where we want to start, second number is where the parent starts in global space (currently set to 0 since we start the game over at 0)

		// Start runs once, so the paths are offset only once; running these loops again would add
		// the offset twice.
		for (int i = 0; i < path.Length; i++) {
			path[i].y += startingPositionY;
		}

		for (int i = 0; i < startPath.Length; i++) {
			startPath[i].y += startingPositionY;
		}

		for (int i = 0; i < firePath.Length; i++) {
			firePath[i].y += startingPositionY;
		}

		startPosition.y += startingPositionY;
		firePosition.y += startingPositionY;

		// ResetBall deactivates the object and sets state to Out until StartBall is called.
		ResetBall();

		// colorIndex is still its default of 0 at this point, so every ball starts with the first
		// colour.
		ChangeColor(colorIndex);

	}	
	
	// Update is called once per frame
	void Update () {
		
		switch (ballState) {
		case BallState.Starting:
			rb.gravityScale = 0;		// no gravity while ball is in the pipe
			startTargetIndex = MoveToTarget(startTargetIndex, startPath, BallWaiting);
			break;
		case BallState.PrepareToFire:
			fireBallTargetIndex = MoveToTarget(fireBallTargetIndex, firePath, Fire);
			break;
		case BallState.InPipe:
			rb.gravityScale = 0;		// no gravity while ball is in the pipe

			pathTargetIndex = MoveToTarget(pathTargetIndex, path, BallWaiting);
			break;
		case BallState.Waiting:
			
			break;
		case BallState.InPlay:
			break;
		
		}
		
	}
	/// <summary>
	/// Called once when a path's final point is reached.
	/// </summary>
	public delegate void PathEndReached();		// delegate functions for when we hit the end of a path

	/// <summary>
	/// Returns the next index; the caller must store it, or the ball keeps aiming at the same
	/// point.
	/// </summary>
	public int MoveToTarget(int targetIndex, Vector2[] targetPath, PathEndReached callbackFunction) {
		// the board's local co-ordinate system moves relative to its parent object so we need to get the vectors into respect with the world space (relative to its parent
		
		
		Vector3 target = targetPath[targetIndex];	// @NOTE targetPath[x] does not include Z-axis, so we have to add this or it'll be 0 too
		
		// Uses the fire depth so MoveTowards does not drift the ball in z.
		target.z = firePosition.z;
		
		float step = pipeSpeed * Time.deltaTime;
		tempPosition = Vector3.MoveTowards(transform.localPosition, target, step);
		
		// On straight path segments, snap the unchanged axis to the target so the ball does not
		// wobble sideways.
		if (targetIndex > 0) {
			tempPosition.x = targetPath[targetIndex - 1].x == targetPath[targetIndex].x ? targetPath[targetIndex].x : tempPosition.x;
			tempPosition.y = targetPath[targetIndex - 1].y == targetPath[targetIndex].y ? targetPath[targetIndex].y : tempPosition.y;	// if the previous target location and the new one have the same x or y, then we want to lock the temp position's x and y respectively so that it doesn't do a left or right or up or down bounce			
		}
		
		// Within 0.1 units the point counts as reached. pipeSpeed times deltaTime must stay above
		// this or the ball can overshoot it.
		if (Vector2.Distance(tempPosition, target) < 0.1f) {

			tempPosition = targetPath[targetIndex];		// clamp it so that it is in the exact final position

			targetIndex++;

			// After the callback runs, the returned index equals Length; the state change must
			// stop this path being read again, or the next call goes out of range.
			if (targetIndex >= targetPath.Length) {
				// ball has reached end
				callbackFunction();
			}
		}
		
		tempPosition.z = firePosition.z;		// we don't use z at all when we're ball in pipe, but after using it we need to ensure that the ball will maintain the z depth of the fire position
		
		transform.localPosition = tempPosition;

		return targetIndex;
	}

	public void SetBallState(BallState newBallState) {
		ballState = newBallState;
	}

	public BallState getState() {
		return ballState;
	}

	/// <summary>
	/// Layer 9 is the moving layer here, while BallWaiting switches to layer 10.
	/// </summary>
	public void PrepareToFire() {
		fireBallTargetIndex = 0;
		gameObject.layer = 9;

		SetBallState(BallState.PrepareToFire);

		rb.velocity = new Vector3(0f, 0f, 0f);
		rb.gravityScale = 0;
	}
	
	void Fire() {
		// throw it
		rb.velocity = new Vector3(ballColors.speed[colorIndex], 0f, 0f);
		transform.localPosition = firePosition;

		SetBallState(BallState.InPlay);

		// turn gravity on
		rb.gravityScale = 1f;
		rb.drag = 0f;

		// Plays after the state is InPlay, so BoardExit may remove the ball from here on.
		MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("shoot");
	}

	/// <summary>
	/// Called through SendMessage from BouncyBall_BoardExit by name, so renaming it breaks removal
	/// without a compile error.
	/// </summary>
	void KillBall() {
		MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("splat");
		ResetBall();
	}

	public void StartBall() {
		transform.localPosition = startPosition;
		startTargetIndex = 0;
		gameObject.layer = 9;
		SetBallState(BallState.Starting);
		// Activated last, so the position and state are already set when Update first runs.
		gameObject.SetActive(true);
	}

	void BallInPipe() {

		rb.velocity = new Vector3(0f, 0f, 0f);
		
		SetBallState(BallState.InPipe);

		pathTargetIndex = 0;

		MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("swish");

	}


	void BallWaiting() {
		SetBallState(BallState.Waiting);
		gameObject.layer = 10;

		// Small random sideways push between -0.5 and 0.5 so waiting balls spread apart.
		rb.velocity = new Vector3(Random.value - 0.5f, 0f, 0f);

		rb.gravityScale = 0.5f;
		rb.drag = 0.1f;
	}

	/// <summary>
	/// The object is deactivated before it is moved, so the jump back to startPosition is never
	/// drawn.
	/// </summary>
	public void ResetBall() {
		SetBallState(BallState.Out);
		gameObject.SetActive(false);
		transform.localPosition = startPosition;
		rb.gravityScale = 0f;
	}

	/// <summary>
	/// Sets the sprite and the trail to the same palette colour.
	/// </summary>
	void ChangeColor(int newColorIndex) {		// changes the renderer and level together
		colorIndex = newColorIndex;
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		Color newColor = GetColor();
		// Reading .material makes a per-renderer material instance, so each ball can have its own
		// tint.
		sr.material.SetColor("_ColorRedTint", newColor);
		
		TrailRenderer tr = GetComponent<TrailRenderer>();
		tr.startColor = GetColor();
		tr.endColor = GetColor();
	}
	
	public Color GetColor() {
		return ballColors.color[colorIndex];
	}
}
