/*
 * One voxel of the cube map. A color index shows it through a per-renderer material property
 * block, and -1 hides it. During play, after the first shot, cubes that are not hanging become
 * dynamic. Once one drifts past half its width it is flagged as moved. It is removed when it
 * leaves the view, drops below the limit (with a splash), or plays a remove animation. A ball hit
 * keeps the ball moving and reports an explosion at this cube's cell. Reset returns it to its
 * default pose, hidden. The loading animation flies it in from a random point.
 */
using System;
using UnityEngine;

public class BuildAndDestroy_Cube : MonoBehaviour
{
    /// <summary>
    /// Local position captured by SetDefaultPosition. Resets, the moved test and the loading
    /// animation all measure against it.
    /// </summary>
    public Vector3 defaultPosition = Vector3.zero;
    /// <summary>
    /// Grid cell of this cube; it is truncated to ints for ExplosionHappened.
    /// </summary>
    public Vector3 cubeMapPosition = Vector3.zero;
    public int colorIndex = 0;
    public bool grounded = false;
    public bool visited = false;
    /// <summary>
    /// While true, Update leaves the cube kinematic after shots; AddForce clears it.
    /// </summary>
    public bool hanging = false;
    public bool moved = false;
    public int opaqueCollisionLayer = 17;
    public int transparentCollisionLayer = 18;
    public bool loadingAnimation = false;
    private Animator animator;
    public float moveRemoveTimer = 0;
    private float loadingAnimationSpeed = 75;
    /// <summary>
    /// Half the renderer's x width at Awake. Example: a 1-unit cube must move 0.5 units from its
    /// default position before it counts as moved.
    /// </summary>
    private float minMoveDistance;
    private Rigidbody rb;
    private MaterialPropertyBlock propBlock;
    private MeshRenderer meshRenderer;
    private float[] indices = new float[4];
    private void Awake()
    {
        GetRigidBody();
        propBlock = new MaterialPropertyBlock();
        meshRenderer = GetComponent<MeshRenderer>();
        minMoveDistance = GetComponent<MeshRenderer>().bounds.extents.x;
        animator = GetComponent<Animator>();
        if(animator != null)
        {
            animator.Play("idle");
        }
    }

    private void GetRigidBody()
    {
        if(rb == null)
        {
            rb = GetComponent<Rigidbody>();
        }
    }

    void Start()
    {
    }

    public void SetColorIndex(int newColorIndex)
    {
        BuildAndDestroy_GameData gameData = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData;
        Color[] colors = gameData.colors;
        Color noneColor = new Color(0, 0, 0, 0);
		
        // Too-large indices clamp to the last color, and negative ones pass through. Example: with
        // 5 colors, 7 becomes 4 and -1 hides the cube.
        if(newColorIndex < colors.Length)
        {
            colorIndex = newColorIndex;
        }
        else
        {
            colorIndex = colors.Length - 1;
        }
        
        if(colorIndex > -1)
        {
            gameObject.SetActive(true);
            
            // Reading the current block first keeps properties set elsewhere, such as _Brightness,
            // while the color is changed.
            meshRenderer.GetPropertyBlock(propBlock);

            bool hasMaterials = gameData.materials.Length > 0;
            propBlock.SetColor("_Color", colorIndex >= colors.Length ? noneColor : colors[colorIndex]);
            Debug.LogFormat("gameData.indices.Length {0}", gameData.indices.Length);
            // The atlas cell for this color, plus the atlas size, is packed into one Vector4.
            // gameData.indices must therefore cover every color index.
            if(gameData.indices.Length > 0)
            {
                indices[0] = gameData.indices[colorIndex].x;
                indices[1] = gameData.indices[colorIndex].y;
                indices[2] = gameData.atlasSize.x;
                indices[3] = gameData.atlasSize.y;
                Vector4 indicesVector = new Vector4(indices[0], indices[1], indices[2], indices[3]);
                Debug.LogFormat("indices {0}", indices);
                propBlock.SetVector("_Indices", indicesVector);
            }
            meshRenderer.SetPropertyBlock(propBlock);
            // A painted cube stays kinematic, so it holds its place until play makes it dynamic.
            SetKinematic(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public void SetKinematic(bool isKinematic)
    {
        // Speculative mode is the continuous mode Unity supports on kinematic bodies. A dynamic
        // body then takes the prefab's mode instead.
        rb.collisionDetectionMode = CollisionDetectionMode.ContinuousSpeculative;
        rb.isKinematic = isKinematic;
        if(!isKinematic)
        {
            rb.collisionDetectionMode = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.cubePrefabRB.collisionDetectionMode; //Keep in mind that continuous collsions are only check against static mesh colliders. Everything else, including rigidbody colliders, is discrete.
        }
    }

    public void SetDefaultPosition(Vector3 cubeMapPositionRef)
    {
        // Captures the current local position, so the cube must already be in place when this is
        // called.
        defaultPosition = transform.localPosition;
        cubeMapPosition = cubeMapPositionRef;
    }

    public void ResetPosition()
    {
        transform.localPosition = defaultPosition;
        Quaternion zeroRotation = Quaternion.Euler(0, 0, 0);
        transform.localRotation = zeroRotation;
        loadingAnimation = false;
    }

    public void Reset()
    {
        // The animator is played only while the object is active.
        if(isActiveAndEnabled && animator != null)
        {
            animator.Play("idle");
        }
        SetKinematic(true);
        gameObject.SetActive(true);
        ResetPosition();
        // The object is activated above, but this call hides it again, so a reset cube ends
        // hidden, kinematic and at its default pose.
        SetColorIndex(-1);
        loadingAnimation = false;
        moved = false;
        moveRemoveTimer = 0;
        SetCubeBrightness(0);
    }

    public void StartLevelLoadingAnimation()
    {
        Vector3 randomPos = defaultPosition;
        // x and z are replaced, not offset: each lands in [-50, 50) around the parent, 25 units
        // above the default height.
        randomPos.x = UnityEngine.Random.value * 100 - 50.0f;
        randomPos.y += 25;
        randomPos.z = UnityEngine.Random.value * 100 - 50.0f;
        transform.localPosition = randomPos;

        loadingAnimation = true;
    }

    void Update()
    {
        if(loadingAnimation)
        {
            // Moves at 75 units per second. Example: a start 100 units away takes about 1.3 s.
            transform.localPosition = Vector3.MoveTowards(transform.localPosition, defaultPosition, loadingAnimationSpeed * Time.deltaTime);
            float distToTarget = Vector3.Distance(transform.localPosition, defaultPosition);
            // Within 1 unit, the cube snaps exactly to its default pose and the animation flag is
            // cleared.
            if(distToTarget < 1)
            {
                ResetPosition();
            }
        }
        else
        {
            if(gameObject.activeSelf)
            {
                if(transform.localPosition.y < MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.cubeDropLimit)
                {
                    // Remove hides the cube and notifies the board. The position is still read
                    // afterwards for the splash.
                    Remove();
                    Vector3 splashPosition = transform.position;
                    MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.boardManager.SplashWater(splashPosition);
                    MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("splash");
                }
            }
            // The physics below runs only during Play with the board in game.
            if(rb != null && MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameState == BuildAndDestroy_GameManager.GameState.Play && MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.boardManager.boardState == BuildAndDestroy_BoardManager.BoardState.InGame)
            {
                // Before the first shot, the built structure stays kinematic and in place.
                if(MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.boardManager.numShotsFired > 0)
                {
                    if(!hanging)
                    {
                        if(rb.isKinematic)
                        {
                            SetKinematic(false);
                        }
                    }
                    if(gameObject.activeSelf)
                    {
                        if(!moved)
                        {
                            CheckMoved();
                        }
                        else
                        {
                            Vector3 position = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.mainCamera.WorldToViewportPoint(transform.position);
                            // Viewport x beyond 10% past either side, viewport y more than 10%
                            // above the top, or world z over 100 removes the cube.
                            if(position.x < -0.1f || position.x > 1.1f || position.y > 1.1f || transform.position.z > 100)
                            {
                                Remove();
                            }
                            // A cube that is no longer over the floor gets gravity, so it can fall
                            // to the drop limit.
                            if(!MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.boardManager.CheckIfPointOverFloor(transform.position))
                            {
                                SetKinematic(false);
                                rb.useGravity = true;
                            }
                        }
                    }
                }
            }
        }
    }

    public bool Moved()
    {
        return moved;
    }

    public void CheckMoved()
    {
        if(!moved)
        {
            float positionDistance = Vector3.Distance(transform.localPosition, defaultPosition);
            // The first time the displacement reaches minMoveDistance, CubeMoved runs; the moved
            // flag keeps it from running again.
            if(positionDistance >= minMoveDistance)
            {
                CubeMoved(positionDistance);
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The "Player" tag marks the ball. It gets back 90% of its pre-impact velocity, so it
        // keeps going. Example: (0, 0, 20) becomes (0, 0, 18).
        if(collision.gameObject.tag == "Player")
        {
            SetKinematic(false);
            Vector3 ballPrevVelocity = collision.gameObject.GetComponent<BuildAndDestroy_Ball>().prevVelocity;
            bool megaBall = collision.gameObject.GetComponent<BuildAndDestroy_Ball>().megaBall;
            collision.gameObject.GetComponent<Rigidbody>().velocity = ballPrevVelocity * 0.9f;
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("bump");
            MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.ExplosionHappened((int)cubeMapPosition.x, (int)cubeMapPosition.y, (int)cubeMapPosition.z, collision.transform.position, megaBall);
            MonoBehaviourSingleton<SoundManager>.Instance.Vibrate();
        }
        else
        {
            float velocity = rb.velocity.magnitude;
            // Landing on the floor gives feedback only above 0.1 units per second.
            if(collision.gameObject.tag == "Floor" && velocity > 0.1f)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.Vibrate();
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("bump");
            }
            float onContactPlayRemoveAnimaton = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData.onContactPlayRemoveAnimaton;
            // A threshold of zero or less turns off contact-triggered removal.
            if(onContactPlayRemoveAnimaton > 0)
            {
                if(rb.velocity.magnitude > onContactPlayRemoveAnimaton)
                {
                    StartRemoveAnimation();
                }
            }
        }
    }

    public void AddForce(Vector3 force)
    {
        hanging = false;
        SetKinematic(false);
        rb.useGravity = true;
        rb.AddForce(force);
        // The force magnitude, not a distance, is what gets compared with the move threshold in
        // CubeMoved.
        CubeMoved(force.magnitude);
        if(MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData.onExplosionPlayRemoveAnimaton)
        {
            StartRemoveAnimation();
        }
        MonoBehaviourSingleton<SoundManager>.Instance.Vibrate();
    }

    public void CubeMoved(float positionDistance)
    {
        moved = true;
        MonoBehaviourSingleton<SoundManager>.Instance.Vibrate();
        float onMovePlayRemoveAnimation = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData.onMovePlayRemoveAnimation;
        // A threshold of zero or less turns this off. Otherwise, the displacement or force passed
        // in must reach it.
        if(onMovePlayRemoveAnimation > 0 && positionDistance >= onMovePlayRemoveAnimation)
        {
            StartRemoveAnimation();
        }
    }

    public void StartRemoveAnimation()
    {
        if(animator != null)
        {
            // An empty state name in game data skips the remove animation.
            if(MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData.removeAnimation.Length > 0)
            {
                animator.Play(MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData.removeAnimation);
            }
        }
    }

    public void Remove()
    {
        // Hidden first, then the board is told it lost a cube.
        gameObject.SetActive(false);
        MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.boardManager.CubeRemoved();
        
    }

    public void SetCubeBrightness(float value)
    {
        // Like SetColorIndex, this reads the block first, so the color and atlas values are kept.
        meshRenderer.GetPropertyBlock(propBlock);
        propBlock.SetFloat("_Brightness", value);
        meshRenderer.SetPropertyBlock(propBlock);
    }
}
