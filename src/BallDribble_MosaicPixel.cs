/*
 * A pooled physics cube that serves as a mosaic pixel, bomb or bullet. The pool creates it
 * inactive, calls PassCamera, and activates it when handing it out. Fire sets a target velocity
 * that FixedUpdate pushes toward while the board is playing. Update deactivates the object when it
 * falls below minPixelY, drops more than two tile lengths behind the camera, or finishes
 * shrinking. Shrinking starts from ScaleDown, which is triggered by hitting an Obstacle or by
 * moving past removePixelOnMoveDistance. SetIndices writes per-object shader values through a
 * property block.
 */
using UnityEngine;

public class BallDribble_MosaicPixel : MonoBehaviour {

	public bool applyContinousVelocity = false;
	public float directionMutliplierZ = 1.0f;
	public float ballVelocityMultiplier = 2.0f;
	public float ballVelocityMax = 10.0f;
	public Vector3 continousForce = Vector3.zero;
	public Vector3 continuousVelocity = Vector3.zero;
	public float scaleDown = 0.9f;
	public float scaleDiffDT = 0.01f;
	public float scaleDiff = 1.0f;
	public int floorID = -1;

	Vector3 originalPosition = Vector3.zero;
	Bounds cubeBounds;
	Camera mainCamera;

	float floorTileLength;

	Rigidbody rb;
    MaterialPropertyBlock propBlock;
    float[] indices = new float[4];
    new Renderer renderer;
    MeshRenderer meshRenderer;

    void Awake() {
        this.rb = GetComponent<Rigidbody>();
        var cube = GetComponent<MeshRenderer>();
        // The bounds are a world-space snapshot taken at Awake; GetBounds returns this snapshot,
        // and it is not refreshed when the object moves.
        this.cubeBounds = cube.bounds;
		this.propBlock = new MaterialPropertyBlock();		
		this.renderer = GetComponent<Renderer>();		
		this.meshRenderer = GetComponent<MeshRenderer>();
        // Reset uses rb, so it must run after the rigidbody is fetched.
        Reset();
    }

	/// <summary>
	/// Until this is called, mainCamera is null and Update skips the behind-the-camera check.
	/// </summary>
	public void PassCamera(Camera mainCameraRef, float floorTileLengthRef) {
		this.mainCamera = mainCameraRef;
		this.floorTileLength = floorTileLengthRef;
	}

    // Start is called before the first frame update
    void Start() { 
    }

	public Bounds GetBounds() {
		return this.cubeBounds;
	}

    void FixedUpdate() {        
		if (MonoBehaviourSingleton<BallDribble_GameManager>.Instance.boardManager.boardState == BallDribble_BoardManager.BoardState.Playing) {
			
			if (applyContinousVelocity) {
				// The force is the target velocity minus the current one on every axis, so the
				// push fades as the target is approached; target (0,0,10) with current (0,0,4)
				// gives a force of (0,0,6).
				Vector3 velocityAddForce = continuousVelocity - rb.velocity;
				rb.AddForce(velocityAddForce);			
			}
		}
    }

	void Update() {
		// Deactivate if y is too low
		if (transform.position.y < MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.minPixelY) {
            gameObject.SetActive(false);
        }

		if (mainCamera != null) {
			// Deactivate if zPosition is too far behind the camera
			if (transform.position.z - mainCamera.transform.position.z < -floorTileLength*2) {
				gameObject.SetActive(false);
			}
		}

		// ScaleDown sets scaleDiff to scaleDown (0.9). Each frame the scale is multiplied by
		// scaleDiff, which then drops by scaleDiffDT, so scale goes 0.9, 0.9×0.89, and so on until
		// x falls under 0.01.
		if (scaleDiff < 1.0f) {
            transform.localScale = transform.localScale * scaleDiff;
            if (transform.localScale.x < 0.01f) {
                gameObject.SetActive(false);
            }

            scaleDiff -= scaleDiffDT;
        }

        // The scaleDiff check makes the distance rule start shrinking only once; it is skipped
        // while shrinking is already under way.
        if (MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.removePixelOnMoveDistance > 0 && scaleDiff >= 1.0f) {
            var moveDistance = (transform.position - originalPosition).magnitude;
            if (moveDistance >= MonoBehaviourSingleton<BallDribble_GameManager>.Instance.gameData.removePixelOnMoveDistance) {
                ScaleDown();
            }
        }       
	}

    /// <summary>
    /// Also moves the object to the world origin and records that as the move-distance reference.
    /// It does not change whether the object is active.
    /// </summary>
    public void Reset() {
        applyContinousVelocity = false;             
		continuousVelocity = Vector3.zero;
        transform.rotation = Quaternion.identity;
		rb.ResetInertiaTensor();
		rb.velocity = Vector3.zero;
		rb.angularVelocity = Vector3.zero;
		this.scaleDiff = 1.0f;
		this.transform.localScale = Vector3.one;
		SetWorldPosition(Vector3.zero);
    }

	/// <summary>
	/// Reset puts the object at the origin, so callers must call SetWorldPosition afterwards. The
	/// direction is not normalized here.
	/// </summary>
	public void Fire(Vector3 direction, float velocity) {
		this.Reset();

		this.continuousVelocity = direction * velocity;
		applyContinousVelocity = true;
	}

	void OnCollisionEnter(Collision collision) {	
		if (collision.collider.tag == "Obstacle") {
			ScaleDown();
		} 
	}

    /// <summary>
    /// Calling this again restarts the shrink at scaleDown.
    /// </summary>
    public void ScaleDown () {
        scaleDiff = scaleDown;
    }

	public void SetWorldPosition(Vector3 worldPosition) {
		transform.position = worldPosition;
		// This reference point is what the removePixelOnMoveDistance check measures from.
		this.originalPosition = worldPosition;
	}

    public void SetIndices(Vector4 pixelIndices, Vector4 textureIndices, float pixelizeFloat) {		
        // The existing block is read first, so other values already set on it are kept.
        this.meshRenderer.GetPropertyBlock(propBlock);
        propBlock.SetVector("_PixelIndices", pixelIndices);
		propBlock.SetVector("_TextureIndices", textureIndices);		
        propBlock.SetFloat("_Pixelize", pixelizeFloat);
        this.meshRenderer.SetPropertyBlock(propBlock);
    }
}
