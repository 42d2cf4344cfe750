/*
 * Base for popup menus. Awake caches the animator from the animation object. Start styles every
 * assigned text, panel, button and star image once, using the palette colours and UI sprites from
 * the game data. OnEnable runs on every showing and refreshes what depends on the current level:
 * how many stars are lit, the goal slots and the "Level N" title. The enter and exit methods play
 * a named animator state and mark the animation object as playing; that object clears the flag
 * itself when the exit animation finishes. Subclasses override Start, OnEnable and Update and call
 * the base versions first.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_Menu_BasePopup : MonoBehaviour
{
    
    /// <summary>
    /// DropDown and LeftToRight each map to one enter and one exit animator state name; None
    /// matches no case, so no state is played.
    /// </summary>
    public enum MenuAnimation
    {
        DropDown,
        LeftToRight,
        None
    }
    
    public MenuAnimation menuAnimation;

    public GameObject titlePanel;
    public Text titleText;

    public GameObject bodyPanel;
    public Text bodyText;

    public GameObject insidePanelTitle;
    public Text insidePanelTitleText;

    public GameObject insidePanelBody;
    public Text insidePanelBodyText;

    public Button[] actionButtons;
    public Button cancelButton;

    public Image[] starsBackground;
    public Image[] starsForeground;

    public Image[] goalImages;
    public Text[] goalText;
    public Text[] goalCheckmarks;

    /// <summary>
    /// When true, OnEnable overwrites titleText with the 1-based level number, so titleText must be
    /// assigned.
    /// </summary>
    public bool titleIsLevelNumber;
    /// <summary>
    /// When false, OnEnable leaves every foreground star hidden.
    /// </summary>
    public bool useLevelStars = true;

    public BlockGame_Menu_Animation animationObject;

    /// <summary>
    /// Set only when an animation object is assigned; while null, the enter and exit methods do
    /// nothing.
    /// </summary>
    private Animator animator;

    public virtual void Awake()
    {
        if ( animationObject != null )
        {
            animator = animationObject.GetComponent<Animator>();
        }
    }

    public virtual void Start()
    {
        // Runs once per popup. Each optional text or panel is styled only if it is assigned, and
        // all panels share the same panel sprite.
        BlockGame_GameData gameData = BlockGame_GameManager.Instance.gameData;

        // texts
        if ( titleText != null )
        {
            titleText.color = gameData.palette.uiPanelTitleTextColor;
        }

        if ( bodyText != null )
        {
            bodyText.color = gameData.palette.uiPanelBodyTextColor;
        }

        if ( insidePanelTitleText != null )
        {
            insidePanelTitleText.color = gameData.palette.uiPanelTitleTextColor;
        }

        if ( insidePanelBodyText != null )
        {
            insidePanelBodyText.color = gameData.palette.uiPanelInsideBodyTextColor;
        }


        // panels

        if ( titlePanel != null )
        {
            CommonFunctions.Instance.TintPanel( titlePanel, gameData.palette.uiPanelTitleColor );
            CommonFunctions.Instance.ReplacePanelSprite( titlePanel, gameData.UIData.panelSprite );
        }

        if ( bodyPanel != null )
        {
            CommonFunctions.Instance.TintPanel( bodyPanel, gameData.palette.uiPanelBodyColor );
            CommonFunctions.Instance.ReplacePanelSprite( bodyPanel, gameData.UIData.panelSprite );
        }

        if ( insidePanelTitle != null )
        {
            CommonFunctions.Instance.TintPanel( insidePanelTitle, gameData.palette.uiPanelTitleColor );
            CommonFunctions.Instance.ReplacePanelSprite( insidePanelTitle, gameData.UIData.panelSprite );
        }

        if ( insidePanelBody != null )
        {
            CommonFunctions.Instance.TintPanel( insidePanelBody, gameData.palette.uiPanelInsideBodyColor );
            CommonFunctions.Instance.ReplacePanelSprite( insidePanelBody, gameData.UIData.panelSprite );
        }

        if ( actionButtons != null )
        {
            for ( int i = 0; i < actionButtons.Length; i++ )
            {
                Button button = actionButtons[i];
                CommonFunctions.Instance.TintButton( button, gameData.palette.buttonColor );
                CommonFunctions.Instance.ReplaceButtonSprite( button, gameData.UIData.buttonSprite );
                // Every Text under the button, including nested labels, gets the button text
                // colour.
                Text[] texts = button.GetComponentsInChildren<Text>();
                foreach ( Text text in texts )
                {
                    text.color = gameData.palette.buttonTextColor;
                }
            }
        }

        if ( cancelButton != null )
        {
            CommonFunctions.Instance.TintButton( cancelButton, gameData.palette.buttonCancelColor );
            CommonFunctions.Instance.ReplaceButtonSprite( cancelButton, gameData.UIData.buttonSprite );
            
            // Only the first Text found under the cancel button is recoloured.
            cancelButton.GetComponentInChildren<Text>().color = gameData.palette.buttonCancelTextColor;            
        }

        // there are always three stars, at least empty ones
        for ( int i = 0; i < starsBackground.Length; i++ )
        {
            // Background stars always get the empty sprite and colours, and foreground stars the
            // filled ones; OnEnable decides which foreground stars are visible.
            CommonFunctions.Instance.TintImage( starsBackground[i], gameData.palette.starEmptyColors );
            CommonFunctions.Instance.ReplaceImageSprite( starsBackground[i], gameData.UIData.starEmpty );
        }

        for ( int i = 0; i < starsForeground.Length; i++ )
        {
            CommonFunctions.Instance.TintImage( starsForeground[i], gameData.palette.starFilledColors );
            CommonFunctions.Instance.ReplaceImageSprite( starsForeground[i], gameData.UIData.starFilled );
        }

        if ( goalText != null )
        {
            for ( int i = 0; i < goalText.Length; i++ )
            {
                goalText[i].color = gameData.palette.goalTextColor;
            }
        }
    }

    /// <summary>
    /// Unlike Start, this runs on every activation, so anything that changes between levels is
    /// refreshed here.
    /// </summary>
    public virtual void OnEnable()
    {
        BlockGame_GameData gameData = BlockGame_GameManager.Instance.gameData;

        // All foreground stars are hidden first so stars lit on a previous showing don't stay on.
        if ( starsForeground.Length > 0 )
        {
            // turn off star graphics before enabling the proper ones for level completion
            for ( int i = 0; i < starsForeground.Length; i++ )
            {
                starsForeground[i].gameObject.SetActive( false );
            }

            // if the level completion star graphics are to be shown enable the proper star graphics
            if ( useLevelStars )
            {
                int numStars = BlockGame_GameManager.Instance.GetNumStarsForCurrentState();
                // Clamps to the available images. For example, with 3 star images and a value of
                // 5, three stars are lit; with a value of 0, none are lit.
                if ( numStars > starsForeground.Length )
                {
                    numStars = starsForeground.Length;
                }
                for ( int i = 0; i < numStars; i++ )
                {
                    starsForeground[i].gameObject.SetActive( true );
                }
            }
        }

        // make sure the goal info is correct for if the player has recently beaten a level and started a new one
        if ( goalImages != null && goalImages.Length > 0 )
        {
            InitGoals();
        }

        // make sure the right level number is being shown
        if ( titleIsLevelNumber )
        {
            titleText.text = string.Format( "Level {0}", BlockGame_BoardManager.Instance.levelIndex + 1 );
        }
    }

    /// <summary>
    /// Hides every slot, then fills slots in order with only the colours that have a goal. For
    /// example, goals of {0, 24, 24, 0, 0} put colour 1 in slot 0 and colour 2 in slot 1.
    /// </summary>
    public virtual void InitGoals()
    {
        BlockGame_GameData gameData = BlockGame_GameManager.Instance.gameData;

        if ( goalImages != null )
        {
            // reset
            for ( int i = 0; i < goalImages.Length; i++ )
            {
                goalImages[i].enabled = false;
            }
        }
        else
        {
            // Without goal images there is nothing to fill.
            return;
        }

        if ( goalText != null )
        {
            for ( int i = 0; i < goalText.Length; i++ )
            {
                goalText[i].gameObject.SetActive( false );
            }
        }

        if ( goalCheckmarks != null )
        {
            for ( int i = 0; i < goalCheckmarks.Length; i++ )
            {
                goalCheckmarks[i].gameObject.SetActive( false );
            }
        }

        int currentGoalIndex = 0;
        BlockGame_LevelData currentLevel = BlockGame_BoardManager.Instance.currentLevel;

        if ( currentLevel == null )
        {
            // With no current level, every slot stays hidden.
            return;
        }

        // get the goals, since all goals must be 0, make sure that there is a goal when checking them
        for ( int j = 0; j < currentLevel.goals.Length; j++ )
        {
            // The level's goals decide which colours get a slot, while blocksGoal[j] decides
            // whether that slot shows a number or a checkmark.
            if ( currentLevel.goals[j] > 0 )
            {
                if ( goalImages[currentGoalIndex] != null )
                {
                    goalImages[currentGoalIndex].enabled = true;

                    // all blocks looking the same, we can use the "normal blocks" to tint the images in the goals
                    Sprite blockSprite = BlockGame_BoardManager.Instance.GetSpriteForBlockIndex( 0, j );
                    goalImages[currentGoalIndex].sprite = blockSprite;

                    // set the colorblind texture
                    Material goalImageMaterial = new Material( goalImages[currentGoalIndex].material );
                    BlockGame_BlockFunctions.Instance.TintBlockOrElementMaterial( goalImageMaterial, 0, j );
                    BlockGame_BlockFunctions.Instance.SetColorBlindTexture( 0, j, goalImageMaterial );

                    // set the image's material so that it's a new one and tints independently
                    goalImages[currentGoalIndex].material = goalImageMaterial;
                }

                // The count is shown only while blocksGoal for this colour is above zero.
                if ( goalText != null && goalText[currentGoalIndex] != null && BlockGame_BoardManager.Instance.blocksGoal[j] > 0 )
                {
                    goalText[currentGoalIndex].gameObject.SetActive( true );
                    goalText[currentGoalIndex].text = BlockGame_BoardManager.Instance.blocksGoal[j].ToString();
                    goalText[currentGoalIndex].color = gameData.palette.goalTextColor;
                }

                // if the goal is 0 and there is a checkmark available, show that instead
                if ( goalCheckmarks != null && goalCheckmarks.Length > currentGoalIndex && goalCheckmarks[currentGoalIndex] != null 
                    && BlockGame_BoardManager.Instance.blocksGoal[j] == 0 )
                {
                    if ( goalText[currentGoalIndex] != null )
                    {
                        goalText[currentGoalIndex].gameObject.SetActive( false );
                    }
                    goalCheckmarks[currentGoalIndex].gameObject.SetActive( true );
                    goalCheckmarks[currentGoalIndex].color = gameData.palette.goalCheckmarkColor;
                }

                // The slot index advances only for colours that have a goal, which keeps the used
                // slots contiguous.
                currentGoalIndex++;
            }

            // Stops once every slot is used; goal colours beyond the number of slots are not
            // shown.
            if ( currentGoalIndex >= goalImages.Length )
            {
                break;
            }
        }
    }

    public void PlayEnterAnimation()
    {
        if ( animator )
        {
            switch ( menuAnimation )
            {
                case MenuAnimation.DropDown:
                    {
                        animator.Play( "Menu_Enter_DropFromTop" );
                    }
                    break;
                case MenuAnimation.LeftToRight:
                    {
                        animator.Play( "Menu_Enter_LeftToRight" );
                    }
                    break;
            }
            // Marks the animation as playing even when no enter state matched.
            animationObject.AnimationStarted();
        }
    }

    public void PlayExitAnimation()
    {
        if ( animator )
        {
            switch (menuAnimation)
            {
                case MenuAnimation.DropDown:
                    {
                        animator.Play( "Menu_Exit_DropFromTop" );
                    }
                    break;
                case MenuAnimation.LeftToRight:
                    {
                        animator.Play( "Menu_Exit_LeftToRight" );
                    }
                    break;
            }
            animationObject.AnimationStarted();
        }
    }

    /// <summary>
    /// Returns false when no animation object is assigned.
    /// </summary>
    public bool IsPlayingAnimation()
    {
        bool isPlayingAnimation = false;

        if ( animationObject != null )
        {
            isPlayingAnimation = animationObject.IsPlayingAnimation();
        }

        return isPlayingAnimation;
    }

    /// <summary>
    /// Empty, so subclasses can override it and still call base.Update.
    /// </summary>
    public virtual void Update()
    {
        
    }
}
