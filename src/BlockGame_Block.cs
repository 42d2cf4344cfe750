/*
 * Drives one board cell's piece. It holds the piece's type, color, hit points and the per-turn
 * flags that the board manager reads and sets, plus its on-screen motion and removal animation.
 * Screen positions are computed from grid indices by SetTempPositionByIndex. Update slides the
 * block toward its target while the board is in a drop, spawn or combine state, then adds a short
 * bounce. When the board's showVisual flag is off, motion snaps, animation queries report finished
 * and removal animations are skipped, so turns need not wait. A removal runs MarkForRemoval, then
 * RemoveBlock and StartRemoveAnimation, ending with FinishedRemoveAnimation from
 * BlockGame_BlockAnimation.AnimationDone.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_Block : MonoBehaviour
{
	/// <summary>
	/// Values below GetElementStartIndex() are plain pieces. Values at or above it are elements,
	/// indexing powerupData by the difference. A value of -1 hides the block object.
	/// </summary>
	public int blockType = -1; //based on block colored image in array
	/// <summary>
	/// Elements take their hp from element data in SetBlockType, while plain pieces get 1.
	/// </summary>
	private int hp = 1;  //hit point total  (we start at 1)
    /// <summary>
    /// Once set, only a smaller value can replace it. MarkForRemoval(-1) therefore always clears
    /// it.
    /// </summary>
    private int markedForRemoval = -1; //is this block rm on next logic turn
    private int markedForElementSpawn = -1; //set an element in next logic turn
    /// <summary>
    /// Type this cell becomes in SpawnElement. While this is set, RemoveBlock leaves needsToBeMoved
    /// false.
    /// </summary>
    private int elementSpawnType = -1;  //element type to spawn
	private int blockColorIndex = -1;
	private Vector3 currentPosition = new Vector3(0.0f, 0.0f);
	private Vector3 targetPosition = new Vector3(0.0f, 0.0f);
	private Vector3 tempPosition = new Vector2(0.0f, 0.0f);
	/// <summary>
	/// Grid column (x) and row (y) stored as floats. They are cast to int when positions are
	/// computed.
	/// </summary>
	public Vector2 indices = new Vector2(-1, -1);
	private bool needsToBeMoved = false;
	private bool playingRemoveAnimation = false;
	/// <summary>
	/// Stays true from FinishedRemoveAnimation until ResetRemoveAnimation or ResetTurnValues. While
	/// true, StartRemoveAnimation does nothing.
	/// </summary>
	private bool removeAnimationDone = false;
    /// <summary>
    /// Set by ShowCombineAnimation. The next arrival at the target snaps straight onto it without a
    /// bounce, and clears this flag.
    /// </summary>
    private bool combineAnimation = false;
	/// <summary>
	/// Depth used for every position computed from grid indices.
	/// </summary>
	private float zPosition;
	public GameObject blockObject;
	public GameObject child;
	public GameObject animationObject;
    private Animator animator;
	private Vector4 colorBlindAtlas = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
	private Vector4 colorBlindScale = new Vector4(0.0f, 0.0f, 0.0f, 0.0f);
	private Vector3 initialBlockSize = Vector3.zero;
    protected BlockGame_ElementData elementData;
    /// <summary>
    /// Upward speed in local units per second during a bounce. It drops by bounceGravity every
    /// frame.
    /// </summary>
    private float bounceSpeed;
    private float bounceGravity = 0.2f;
    public float bounceAmount = 0.05f; //based on % of block
    private bool blockBounce;
    public Text debugText;
    public bool showDebugText = true;
    public bool counted;

    /// <summary>
    /// The animator is cached only when animationObject is assigned. Later code tests it for null
    /// before use.
    /// </summary>
    public virtual void Awake()
    {
        //set up variables
        if(animationObject)
        {
	        animator = animationObject.GetComponent<Animator>();
        }
    }

    // Use this for initialization
    public virtual void Start() 
    {
        // Shows the current removal mark over the block when debug text and its Canvas exist.
        if(showDebugText
            && debugText != null
            && blockObject.GetComponentInChildren<Canvas>() != null)
        {
            blockObject.GetComponentInChildren<Canvas>().transform.localScale = Vector3.one;
            blockObject.GetComponentInChildren<Canvas>().transform.localPosition = Vector3.zero;
            debugText.text = markedForRemoval.ToString();
        }
	}

    /// <summary>
    /// Returns the block to type -1 with hp 1 and cleared turn flags. SetBlockType is not called,
    /// so the child object's active state and sprite stay as they were.
    /// </summary>
    public void Reset(bool resetLocation)
    {
		hp = 1;
		blockType = -1; //based on block colored image in array
		blockColorIndex = -1;

        ResetTurnValues();

        if(resetLocation)
        {
            ResetLocation();
        }

	    if(animator != null)
	    {
	        animator.Play("Idle");
	    }

        if(showDebugText)
        {
            blockObject.GetComponentInChildren<Canvas>().transform.localScale = Vector3.one;
            blockObject.GetComponentInChildren<Canvas>().transform.localPosition = Vector3.zero;
            debugText.text = markedForRemoval.ToString();
        }
    }

    /// <summary>
    /// Clears everything a single turn sets, but keeps type, color, hp and position.
    /// </summary>
    public void ResetTurnValues()
    {
        markedForRemoval = -1; //set as none
        needsToBeMoved = false;
        markedForElementSpawn = -1; //set as none
        playingRemoveAnimation = false;
        removeAnimationDone = false;
        elementSpawnType = -1;
        bounceSpeed = 0.0f;
        blockBounce = false;
        counted = false;
    }

    /// <summary>
    /// Places the block at its own grid cell and targets that same cell, so any slide in progress
    /// ends.
    /// </summary>
    public void ResetLocation()
    {
        SetLocationByIndex((int)indices.x, (int)indices.y);
        SetTargetByIndex((int)indices.x, (int)indices.y);
    }

    // Update is called once per frame
    public virtual void Update() 
    {
        float moveSpeed = 1.0f;
		// Blocks move only in the drop, spawn and combine board states. In any other state they
		// hold their current position.
		if(OkToMoveBlock())
		{
	        // Without visuals, the block jumps to its target in one frame.
	        if(MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.showVisual == false)
	        {
	            currentPosition = targetPosition;
	            this.transform.localPosition = currentPosition;
	        }
            else if(blockBounce)
            {
                // Trace: a start speed of 0.5 falls to 0.3, 0.1 and -0.1 over successive frames,
                // so the block rises briefly and then sinks.
                currentPosition.y += bounceSpeed * Time.deltaTime;
                bounceSpeed -= bounceGravity;
                
                // The bounce ends when the block drops below the target height, and it then snaps
                // exactly onto the target.
                if(currentPosition.y < targetPosition.y)
                {
                    blockBounce = false;
                    currentPosition = targetPosition;
                }

                this.transform.localPosition = currentPosition;
            }
			else if(Vector3.Distance(this.transform.localPosition, targetPosition) > 0.001f)
			{
				// The step is blockFallSpeed times frame time, so blockFallSpeed is in local units
				// per second.
				moveSpeed = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blockFallSpeed * Time.deltaTime;
				currentPosition = Vector3.MoveTowards(this.transform.localPosition, targetPosition, moveSpeed);
				// Keeps the depth equal to the target's, so layering does not change mid-slide.
				currentPosition.z = targetPosition.z;
				if(Vector3.Distance(currentPosition, targetPosition) < 0.001f)
				{
                    // A combine move ends exactly on the target. Any other arrival starts a bounce
                    // from the near-target position.
                    if(combineAnimation)
                    {
				        currentPosition = targetPosition;
                        combineAnimation = false;
                    }
                    else
                    {
                        // For example, a blockFallSpeed of 10 and a bounceAmount of 0.05 give an
                        // initial bounce speed of 0.5.
                        bounceSpeed = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blockFallSpeed * bounceAmount;
                        blockBounce = true;
                    }
				}

				this.transform.localPosition = currentPosition;
			}
		}

        //Cycle through the element's sprites
        if(blockType >= MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex())
        {
            int elementIndex = blockType - MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex();
            int spriteCount = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData.powerupData[elementIndex].spriteIndices.Length;
            if(spriteCount > 0)
            {
                spriteAnimationCounter -= Time.deltaTime;
                if(spriteAnimationCounter <= 0.0f)
                {
                    spriteAnimationCounter = spriteAnimationSpeed;
                    spriteIndex = (spriteIndex + 1) % spriteCount;
                    SpriteRenderer spriteRenderer = GetSpriteRenderer();
                    Sprite sprite = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetSpriteForBlockIndex(blockType, spriteIndex);
                    spriteRenderer.sprite = sprite;
                }
            }
        }
    }

    /// <summary>
    /// The three board states in which Update may move the block.
    /// </summary>
    public bool OkToMoveBlock()
    {
        return MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetBoardState() == BlockGame_BoardManager.BoardState.DropBlocks 
        || MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetBoardState() == BlockGame_BoardManager.BoardState.SpawnElements
         || MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetBoardState() == BlockGame_BoardManager.BoardState.VisuallyCombineBlocks;
    }

	/// <summary>
	/// The sprite lives on blockObject, the child, not on this component's own object.
	/// </summary>
	public SpriteRenderer GetSpriteRenderer()
	{
		return blockObject.GetComponent<SpriteRenderer>();
	}

	public Sprite GetSprite()
	{
		return blockObject.GetComponent<Sprite>();
	}

	/// <summary>
	/// Copies type, color, removal mark, hp and current position, but not the target. The mark
	/// passes through MarkForRemoval's rule. If this block holds 1 and the other holds 3, this
	/// block keeps 1.
	/// </summary>
	public void Copy(BlockGame_Block otherBlock)
	{
		SetBlockType(otherBlock.GetBlockType(), otherBlock.blockColorIndex);
		MarkForRemoval(otherBlock.IsMarkedForRemoval());
		hp = otherBlock.hp;
		SetLocation(otherBlock.currentPosition);
	}

	/// <summary>
	/// Moves only the displayed position by num block heights; a negative num moves it down. The
	/// target is unchanged, so Update later slides the block back to the target during a moving
	/// state.
	/// </summary>
	public void ShiftBlock(int num)
	{
		currentPosition.y += MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetBlockSize() * num;
		this.transform.localPosition = currentPosition;
	}

    public void ScaleBlock(Vector3 parentScale, float childScale)
    {
        this.transform.localScale = parentScale;
        blockObject.transform.localScale = new Vector3(childScale, childScale, 1.0f);
    }

    /// <summary>
    /// Plain pieces and elements use their own widthHeightRatio for the child's uniform scale.
    /// </summary>
    public void ScaleChildBlock()
    {
        BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
        float childScale = gameData.gamePieces.widthHeightRatio;
        if(GetBlockType() >= MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex())
        {
            childScale = gameData.gameElements.widthHeightRatio;
        }
        blockObject.transform.localScale = new Vector3(childScale, childScale, 1.0f);
    }
    
    /// <summary>
    /// Seconds left until the next element sprite frame.
    /// </summary>
    private float spriteAnimationCounter;
    public float spriteAnimationSpeed = 0.1f;
    private int spriteIndex = 0;

	/// <summary>
	/// Resets the sprite frame, looks up element data and HP, then assigns the first sprite, tints
	/// the material and applies the color-blind pattern.
	/// </summary>
	public virtual void SetBlockType(int newType, int colorIndex)
	{
	    blockColorIndex = colorIndex;
		blockType = newType;
	    spriteIndex = 0;
        //Check if we should hide block (like at spawn)
		if(blockType == -1)
		{
		    if(blockObject.activeSelf)
		    {
		        blockObject.SetActive(false);
		    }
		}
		else
		{
		    if(!blockObject.activeSelf)
		    {
		        blockObject.SetActive(true);
		    }
		        
            //Get obstacle/powerup data for child specific stuff
		    if(newType >= MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex())
		    {
		        // The element index is the type minus the element start. For example, with a start
		        // of 6, type 8 reads powerupData[2].
		        int elementIndex = blockType - MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex();
		        BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
                SetElementData(gameData.powerupData[elementIndex]);
                SetHP(elementData.hp);
		    }
		    else
		    {
		        SetHP(1);
		    }

            // When the bot runs without visuals, this returns before the sprite and material work
            // and also before ScaleChildBlock.
            if(MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.bot.running
                && MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.showVisual == false)
            {
                return;
            }

            //Set sprite and color
            SpriteRenderer spriteRenderer = GetSpriteRenderer();
	        Sprite sprite = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetSpriteForBlockIndex(newType, 0);
	        spriteRenderer.sprite = sprite;
            // Reading spriteRenderer.material gives this renderer its own material instance, so
            // tints stay per block.
            Singleton<BlockGame_BlockFunctions>.Instance.TintBlockOrElementMaterial(spriteRenderer.material, newType, blockColorIndex);
            
            //colorblind texture (stripe pattern)
            Singleton<BlockGame_BlockFunctions>.Instance.SetColorBlindTexture(newType, blockColorIndex, spriteRenderer.material);
		}
		
		ScaleChildBlock();
	}

    public void SetElementData(BlockGame_ElementData newElementData)
    {
        elementData = newElementData;
    }
    
    public BlockGame_ElementData GetElementData()
    {
        return elementData;
    }

    /// <summary>
    /// Refreshes only the color-blind pattern on the current material. The sprite and tint are left
    /// as they are.
    /// </summary>
    public void SetBlockPowerupOrColorBlindHint(int blockType, int blockColorIndex)
	{
		SpriteRenderer spriteRenderer = GetSpriteRenderer();
        Singleton<BlockGame_BlockFunctions>.Instance.SetColorBlindTexture(blockType, blockColorIndex, spriteRenderer.material);
	}
	
	public int GetBlockType()
	{
		return blockType;
	}

    public int GetBlockColorIndex()
    {
        return blockColorIndex;
    }
	
	public void MarkForElementSpawn(int value, bool triggerOnSpawn)
	{
		 // Same smallest-wins rule as MarkForRemoval.
		 if(value < markedForElementSpawn || markedForElementSpawn < 0) //Only allow smaller values to override previous ones (mainly used for powerup/obstacles)
		    {
			markedForElementSpawn = value;
		}
	}

	public int IsMarkedForElementSpawn()
	{
		return markedForElementSpawn;
	}
	
	public void MarkForRemoval(int value)
	{
	    // Trace: with a mark of 3, a value of 5 is ignored, 1 replaces it and -1 clears it.
	    if(value < markedForRemoval || markedForRemoval < 0) //Only allow smaller values to override previous ones (mainly used for powerup/obstacles)
	   {
		    markedForRemoval = value;
            if(showDebugText)
            {
                debugText.text = markedForRemoval.ToString();
            }
        }
	}

	public int IsMarkedForRemoval()
	{
		return markedForRemoval;
	}

	/// <summary>
	/// The block does nothing when there is no animator or when visuals are off. Both cases also
	/// clear the one-shot removal type.
	/// </summary>
	public void StartRemoveAnimation()
	{
	    if(!animator || !MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.showVisual)
	    {
	        tempRemovalType = BlockGame_BoardManager.BlockRemovalType.None;
	        playingRemoveAnimation = false;
	        return;
	    }
	    
        //Animation already done, so don't bother playing again
        if(removeAnimationDone)
        {
            return;
        }

        // A type given by SetTemporaryRemovalType overrides the game default for this one removal
        // and is then cleared.
        BlockGame_BoardManager.BlockRemovalType removalType = tempRemovalType;
        if(removalType == BlockGame_BoardManager.BlockRemovalType.None)
        {
            removalType = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData.blockRemovalType;
        }
        tempRemovalType = BlockGame_BoardManager.BlockRemovalType.None;

	    // Animation playback follows the board's scaleSpeed.
	    animator.speed = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.scaleSpeed;
	    playingRemoveAnimation = true;
        // Cancels any bounce so the removal animation plays in place.
        bounceSpeed = 0.0f;
        blockBounce = false;
		
	    switch(removalType)
	    {
	        case BlockGame_BoardManager.BlockRemovalType.Shrink:
            {
    	        animator.Play("Shrink");
                break;
	        }
	        case BlockGame_BoardManager.BlockRemovalType.ShrinkAndSpin:
            {
	            animator.Play("ShrinkRotate");
                break;
	        }
	        case BlockGame_BoardManager.BlockRemovalType.Pop:
            {
	            animator.Play("Pop");
                break;
	        }
	        case BlockGame_BoardManager.BlockRemovalType.Explode:
            {
                playingRemoveAnimation = false; //Have the exploded particles handed elsewhere
                break;
	        }
            case BlockGame_BoardManager.BlockRemovalType.None:
            {
                playingRemoveAnimation = false;
                break;
            }
	        default:
            {
                Debug.LogErrorFormat("Unsupported blockRemoveType set in gameData {0}", MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData.blockRemovalType);
                break;
	        }
	    }
	}

	/// <summary>
	/// Always false without visuals, so the board never waits on it.
	/// </summary>
	public bool PlayingRemoveAnimation()
	{
	    if(MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.showVisual == false)
	    {
	        return false;
	    }
	    return playingRemoveAnimation;
	}

	/// <summary>
	/// Reached from BlockGame_BlockAnimation.AnimationDone, which is called when the removal
	/// animation ends.
	/// </summary>
	public void FinishedRemoveAnimation()
	{
	    playingRemoveAnimation = false;
	    removeAnimationDone = true;

	    //Animation is done, so we can remove
	}

	/// <summary>
	/// The done flag is cleared only when an animator exists.
	/// </summary>
	public void ResetRemoveAnimation()
	{
	    if(animator != null)
	    {
	        animator.Play("Idle");
	        removeAnimationDone = false;
	    }
	}

    /// <summary>
    /// Moving is finished once the bounce has ended and the block is within 0.001 of its target.
    /// Without visuals it always counts as finished.
    /// </summary>
    public bool FinishedMoving()
    {
        if(MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.showVisual == false)
        {
            return true;
        }
        return (blockBounce == false && (Vector3.Distance(this.transform.localPosition, targetPosition) < 0.001));
    }

	public void SetNeedsToBeMoved(bool value)
	{
		needsToBeMoved = value;
	}

	public bool NeedsToBeMoved()
	{
		return needsToBeMoved;
	}

	public void SetElementSpawnType(int elementType)
	{
		elementSpawnType = elementType;
	}

	public int GetElementSpawnType()
	{
		return elementSpawnType;
	}

	/// <summary>
	/// Plays effects and the removal animation only when the block is marked and playAnimation is
	/// true. In every case it then clears the mark.
	/// </summary>
	public void RemoveBlock(bool playAnimation)
	{
		if(markedForRemoval > -1 & playAnimation) //This block needs to be removed, lets play animation and possibly show an element
		{
            //Check for any element specific sound effects or animations
		    if(blockType >= MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex()
		        && !removeAnimationDone
		        && elementData.removeAnimationIndex > -1)
		    {
		        MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.StartElementSpecialEffectsAnimation(elementData.removeAnimationIndex, blockColorIndex, elementData.removeAnimationDirection, elementData.removeSize, this.transform.localPosition);
		    }

			StartRemoveAnimation();
		}
		//Wait for animation to finish or remove now
		MarkForRemoval(-1); //initial state
		// A cell about to hold a spawned element stays in place, and other cells are flagged to
		// move.
		if(elementSpawnType == -1)
		{
		    needsToBeMoved = true; //this doesn't need to be visually shifted by other blocks
		}
	}

	/// <summary>
	/// Turns a pending element spawn into this block's new type, then clears the pending type so
	/// the element does not spawn twice.
	/// </summary>
	public void SpawnElement()
	{
		if(elementSpawnType > -1) //this slot has a new powerup or obstacle, so lets set this one
		{
            int colorIndex = -1;
            int elementIndex = elementSpawnType - MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex();
            BlockGame_GameData gameData = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
            // If any channel of the element's colors is -2, the element inherits this block's
            // color index. Otherwise it gets -1.
            if((int)gameData.gameElements.elementColors[elementIndex].x == -2 || (int)gameData.gameElements.elementColors[elementIndex].y == -2 || (int)gameData.gameElements.elementColors[elementIndex].z == -2)
            {
                colorIndex = blockColorIndex;
            }
			SetBlockType(elementSpawnType, colorIndex);
			SetElementSpawnType(-1);
			//make sure animation ready to play
			ResetRemoveAnimation();
		}
	}

	public Vector2 GetIndices()
	{
		return indices;
	}

	public void SetIndices(int indexI, int indexJ)
	{
		indices.x = indexI;
		indices.y = indexJ;
	}

	/// <summary>
	/// Sets where Update slides the block to, without moving it now.
	/// </summary>
	public void SetTargetByIndex(int indexI, int indexJ)
	{
		SetTempPositionByIndex(indexI, indexJ, zPosition);
		SetTargetPosition(tempPosition);
	}
	
	/// <summary>
	/// Moves the block immediately, and leaves the target unchanged.
	/// </summary>
	public void SetLocationByIndex(int indexI, int indexJ)
	{
		SetTempPositionByIndex(indexI, indexJ, zPosition);
		SetLocation(tempPosition);
	}

    public void SetZPosition(float zPos)
    {
        zPosition = zPos;
    }

    /// <summary>
    /// Without visuals, the flag is left unset, because Update snaps positions anyway.
    /// </summary>
    public void ShowCombineAnimation()
    {
		if(MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.showVisual == false)
		{
			return;
		}
        combineAnimation = true;
    }
    
    /// <summary>
    /// One-shot override read and cleared by StartRemoveAnimation.
    /// </summary>
    public BlockGame_BoardManager.BlockRemovalType tempRemovalType = BlockGame_BoardManager.BlockRemovalType.None;

	public void SetTemporaryRemovalType(BlockGame_BoardManager.BlockRemovalType removalType)
	{
		tempRemovalType = removalType;
	}

	/// <summary>
	/// Block size comes from grid height divided by row count, and the grid is centered on the
	/// origin. Row 0 is the top row. Example: bounds (6, 8) and 8 rows give a size of 1. Cell (0,
	/// 0) lands at (-2.5, 3.5) and cell (0, 7) at (-2.5, -3.5).
	/// </summary>
	public void SetTempPositionByIndex(int indexI, int indexJ, float z)
	{
        int boardHeight = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksHigh;
		Vector2 gridBounds = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetGridBounds();

		//Calculate important board values first
		//Assuming square blocks for now
		float blockSize = gridBounds.y / boardHeight;
		float startX = -gridBounds.x / 2.0f;
		float startY = -gridBounds.y / 2.0f;
		startX += blockSize / 2.0f;
		startY += blockSize / 2.0f;
		
        float x = startX + (blockSize * indexI);
		// Subtracting from boardHeight-1 flips the row order, so larger indexJ values sit lower on
		// screen.
		float y = startY + (blockSize * ((boardHeight - 1) - indexJ));
		tempPosition.x = x;
		tempPosition.y = y;
		tempPosition.z = z;
	}

	public void SetTargetPosition(Vector3 target)
	{
		targetPosition = target;
	}

	public void SetLocation(Vector3 newLocation)
	{
		currentPosition = newLocation;
		this.transform.localPosition = newLocation;
	}
	
	/// <summary>
	/// Returning a Vector2 drops the z value.
	/// </summary>
	public Vector2 GetLocation()
	{
		return currentPosition;
	}
	
	public Vector2 GettargetPosition()
	{
		return targetPosition;
	}
	
	public void DecremenetHP()
	{
		hp--;
	}
	
	public int GetHP()
	{
		return hp;
	}
	
	public void SetHP(int newHP)
	{
		hp = newHP;
	}
}
