using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// Class keeps the list of level buttons
/// </summary>
public class BlockGame_LevelScroll : MonoBehaviourSingleton<BlockGame_LevelScroll>
{
    

    /// <summary>
    /// One instance of this prefab is made per map section, and its local position and scale are
    /// copied onto each clone.
    /// </summary>
    public BlockGame_LevelMap levelMapPrefab;


    /// <summary>
    /// Always three sections, recycled as the player scrolls. Index 1 is the middle one that
    /// ShiftMapPartsToCorrectLocation checks.
    /// </summary>
    protected BlockGame_LevelMap[] levelMaps;
    public GameObject levelMapContainer;
    

    /// <summary>
    /// A section is two of these tall, so 2 * |levelY| = 2130 units with the defaults.
    /// </summary>
    public float levelY = -1065;
    public float startY = -532.5f;                  // this is the y coordinate where the first set of levels start
    /// <summary>
    /// This is 0 at the top and goes negative as the player scrolls down the levels. Every move is
    /// clamped so it never goes above 0.
    /// </summary>
    public float relativeY;                         // this is the amount the map has been scrolled relative to starting position 0
    public float scrollToTargetVelocity = 4f;       // tells us how fast to scroll to the level when it's tapped
    public float targetY = 0;                       // this tells us what level has been tapped
    protected Vector3 mousePosition = Vector3.zero;
    protected Vector3 prevMousePosition = Vector3.zero;
    protected Vector3 tempPosition = Vector3.zero;
    protected Vector3 mouseDownPosition = Vector3.zero;
    private float mouseDownTime;

    public float scrollVelocity = 1f;
    public float minScrollVelocity = 1f;
    private float currentScrollVelocity;
    private float originalY;

    public Camera mainCamera;

    /// <summary>
    /// The sections are stacked 2130 units apart: y = -532.5, 1597.5 and 3727.5 with the defaults.
    /// Their z is 0, 1 and 2.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        Vector3 pos = Vector3.zero;
        // init the 3 maps that will scroll through the game that represent the levels
        levelMaps = new BlockGame_LevelMap[3];
        for ( int i = 0; i < 3; i++ )
        {
            BlockGame_LevelMap levelMap = Instantiate( levelMapPrefab );
            levelMap.transform.SetParent( levelMapContainer.transform );
            pos = levelMapPrefab.transform.localPosition;
            pos.y = startY + Mathf.Abs( levelY * i * 2 );
            pos.z = i;
            levelMap.transform.localPosition = pos;
            levelMap.transform.localScale = levelMapPrefab.transform.localScale;
            levelMaps[i] = levelMap;
        }

        // get the y value to use as reset position if the background animation is played
        originalY = levelMaps[1].transform.localPosition.y;
    }

    /// <summary>
    /// The first levels follow from placeholder counts. With 10 placeholders, the sections start at
    /// levels 1, 11 and 21.
    /// </summary>
    private void Start()
    {
        for ( int i = 0; i < levelMaps.Length; i++ )
        {
            BlockGame_LevelMap levelMap = levelMaps[i];            
            levelMap.SetLevels( i * levelMap.levelButtonsPlaceholders.Length + 1 );
            levelMap.AnimateClouds();
        }

        mousePosition = mainCamera.ScreenToWorldPoint( Input.mousePosition );
        prevMousePosition = mousePosition;        

        // Section 1 starts at 1597.5, above the 532.5 limit. This moves every section down by 2130
        // and decrements their levels once. relativeY is then reset so the shift does not count as
        // scroll.
        ShiftMapPartsToCorrectLocation();
        relativeY = 0;

        if ( BlockGame_GameManager.Instance.GetLastCompletedLevel() > -1 )
        {
            ScrollToLevel( BlockGame_GameManager.Instance.GetLastCompletedLevel() );
        }

        scrollMapOverlay.SetActive( true );
    }

   

    /// <summary>
    /// The map takes touch input only in the LevelMap state. Flick momentum and tap-to-level
    /// scrolling still run in other states.
    /// </summary>
    private void Update()
    {
        if ( BlockGame_GameManager.Instance.GetGameState() == BlockGame_GameManager.GameState.LevelMap )
        {
            if ( Input.GetMouseButtonDown( 0 ) )
            {
                mousePosition = mainCamera.ScreenToWorldPoint( Input.mousePosition );
                prevMousePosition = mousePosition;
                mouseDownPosition = mousePosition;
                mouseDownTime = Time.time;

                // A new press cancels any flick momentum and any pending scroll to a level.
                currentScrollVelocity = 0;
                targetY = relativeY;
            }

            if ( Input.GetMouseButton( 0 ) )
            {
                mousePosition = mainCamera.ScreenToWorldPoint( Input.mousePosition );

                // calculate the amount to move
                float moveAmt = ( mousePosition.y - prevMousePosition.y ) * 90;

                // stop movement at the top level
                if ( relativeY + moveAmt > 0 )
                {
                    // This clamps the move so that relativeY lands exactly on 0 at the top of the
                    // map.
                    moveAmt = -relativeY;
                    currentScrollVelocity = 0;
                }
                
                // move all positions
                relativeY += moveAmt;
                // Keeping targetY equal to relativeY stops the scroll-to-level block from pulling
                // against the drag.
                targetY = relativeY;

                MoveMapLocations( moveAmt );

                prevMousePosition = mousePosition;
            }

            if ( Input.GetMouseButtonUp( 0 ) )
            {
                // if the player lifted up touch quickly, get the velocity of them swiping
                if ( Time.time - mouseDownTime < 0.2f )
                {
                    // This is the whole press-to-release distance, not the last frame's delta.
                    float diffY = (mousePosition.y - mouseDownPosition.y) * 90;
                    // scrollVelocity is a divider that the difference is divided by, to control the amount of overshoot of the swipe
                    diffY = (currentScrollVelocity += diffY / scrollVelocity);

                    // stop movement at the top level
                    if ( relativeY + diffY > 0 )
                    {
                        diffY = -relativeY;
                        currentScrollVelocity = 0;
                    }
                }
                targetY = relativeY;
            }
        }

        // if the map is being swiped across, fade out scrolling movement
        if ( Mathf.Abs( currentScrollVelocity ) > 0 )
        {
            // stop movement at the top level
            if ( relativeY + currentScrollVelocity > 0 )
            {
                // Momentum is clamped so that this frame's step lands exactly on the top.
                currentScrollVelocity = -relativeY;
            }
            
            // move all positions
            relativeY += currentScrollVelocity;
            targetY = relativeY;

            MoveMapLocations( currentScrollVelocity );

            // lower the swipe velocity for a smooth scroll stop
            if ( Mathf.Abs( currentScrollVelocity ) > 0 )
            {
                // Momentum decays by 10% a frame and snaps to 0 once it falls below
                // minScrollVelocity. Without the snap it would only approach zero.
                currentScrollVelocity = currentScrollVelocity *= 0.9f;
                currentScrollVelocity = Mathf.Abs( currentScrollVelocity ) < minScrollVelocity ? 0 : currentScrollVelocity;
            }
        }

        // if a level has been tapped, scroll to it
        if ( !Mathf.Approximately( relativeY, targetY ) )
        {
            // move the positions
            float amt = relativeY < targetY ? scrollToTargetVelocity : -scrollToTargetVelocity;
            // stop movement at the top level
            if ( relativeY + amt > 0 )
            {
                amt = -relativeY;
            }
            // move the next to the target and not pash it
            float diffY = targetY - relativeY;
            // The step never overshoots the target. The last step is exactly the remaining
            // distance.
            if ( Mathf.Abs( amt ) > Mathf.Abs( diffY ) )
            {
                amt = diffY;
            }

            relativeY += amt;
            MoveMapLocations( amt );
        }
        
        ShiftMapPartsToCorrectLocation();
    }

    /// <summary>
    /// This keeps section 1 within |levelY| of startY (-1597.5 to 532.5 with the defaults). When it
    /// leaves that range, all three sections jump 2130 units and their level numbers shift by one
    /// section.
    /// </summary>
    public void ShiftMapPartsToCorrectLocation()
    {
        float amt = 0;

        // if it's going past, move up
        if ( levelMaps[1].transform.localPosition.y > startY + Mathf.Abs( levelY ) )
        {
            amt = -Mathf.Abs( levelY ) * 2;
        }

        // if it's below far below the starting point, move it up 
        if ( levelMaps[1].transform.localPosition.y < startY - Mathf.Abs( levelY ) )
        {
            amt = Mathf.Abs( levelY ) * 2;
        }

        // if the moving up or down takes place, move everything and do the proper decrement or increment of levels
        if ( amt < -Mathf.Abs( levelY ) || amt > Mathf.Abs( levelY ) )
        {
            MoveMapLocations( amt );
            if ( amt > 0 )
            {
                IncrementLevels();
            }
            else
            {
                DecrementLevels();
            }
        }
    }

    public void HideMapButtons( bool hide )
    {
        for ( int i = 0; i < levelMaps.Length; i++ )
        {
            levelMaps[i].HideMapButtons( hide );
        }

        scrollMapOverlay.SetActive( !hide );
    }

    public void TintOneButton( int mapIndex, int levelIndex )
    {
        ScrollToLevel( levelIndex );
        levelMaps[mapIndex].TintOneButton( levelIndex );
    }

    public void TintButtons()
    {
        for ( int i = 0; i < levelMaps.Length; i++ )
        {
            levelMaps[i].TintButtons();
        }
    }

    /// <summary>
    /// With 10 buttons per section, each level is -213 units, so level 8 gives targetY = -1065.
    /// Levels below 3 give a positive target, which the top clamp in Update stops at 0.
    /// </summary>
    public void ScrollToLevel( int levelIndex )
    {
        // calculate the ratio of map coords to pixel coords and multiply by the level index, subtract 3 since 3 levels are hidden off the screen
        float move = (levelY * 2) / levelMaps[1].GetNumButtons();
        targetY = move * (levelIndex-3);
    }

   /// <summary>
   /// This moves all three sections by the same amount, so their 2130-unit spacing never changes.
   /// </summary>
   public void MoveMapLocations( float diffY )
    {
        for ( int i = 0; i < levelMaps.Length; i++ )
        {
            BlockGame_LevelMap levelMap = levelMaps[i];
            
            tempPosition = levelMap.transform.localPosition;
            tempPosition.y += diffY;
            levelMap.transform.localPosition = tempPosition;
        }        
    }

    public void IncrementLevels()
    {
        for ( int i = 0; i < levelMaps.Length; i++ )
        {
            levelMaps[i].IncrementLevels();
        }

        UpdateMapButtonObjects();
    }

    public void DecrementLevels()
    {
        for ( int i = 0; i < levelMaps.Length; i++ )
        {
            levelMaps[i].DecrementLevels();
        }

        UpdateMapButtonObjects();
    }

    public void UpdateMapButtonObjects()
    {
        if ( levelMaps != null )
        {
            for ( int i = 0; i < levelMaps.Length; i++ )
            {
                levelMaps[i].UpdateMapButtonObjects();
            }
        }
    }

    public void AnimateClouds()
    {
        for ( int i = 0; i < levelMaps.Length; i++ )
        {
            levelMaps[i].AnimateClouds();
        }
    }

    public GameObject scrollMapOverlay;
}
