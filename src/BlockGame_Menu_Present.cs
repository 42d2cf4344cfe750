/*
 * Present popup. Each showing starts with the closed box. OpenPresent rolls one booster per gift
 * slot, grants and saves the boosters, then switches to the open view. Update then reveals the
 * gift objects one at a time, with a sound for each. ShowPresentClosed swaps the two containers
 * and their buttons, hides every gift, and starts the reveal when the open view is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_Menu_Present : BlockGame_Menu_BasePopup
{
    public GameObject presentOpenContainer;
    public GameObject presentClosedContainer;

    public GameObject presentOpen;
    public GameObject presentClosed;

    public GameObject[] gifts;
    protected Animator presentOpenAnimator;
    protected Animator presentClosedAnimator;

    public Image[] presentOpenImages;
    public Image presentClosedImage;

    public BlockGame_InGame_BottomPanelBooster[] giftImages;

    public Text touchToOpenText;

    public Button presentButton;
    public Button collectButton;

    private Color[] presentColors = new Color[3];

    /// <summary>
    /// The interval between gift reveals. Each gift appears after the timer passes 0.5 s, so three
    /// gifts take about 1.5 s in total.
    /// </summary>
    protected float giftAnimationTime = 0.5f;
    protected float giftAnimationTimer;
    protected int giftAnimationIndex;

    private bool giftOpening;

    /// <summary>
    /// One rolled booster index per gift slot. giftImages needs at least this many entries.
    /// </summary>
    protected int[] giftIndices = { -1, -1, -1 };

    public override void Awake()
    {
        base.Awake();
        presentOpenAnimator = presentOpen.GetComponent<Animator>();
        presentClosedAnimator = presentClosed.GetComponent<Animator>();
    }

    public override void Start()
    {
        base.Start();

        TintPresentBox();

        ShowPresentClosed( true );
    }

    public override void Update()
    {
        base.Update();

        if ( giftOpening )
        {
            giftAnimationTimer += Time.deltaTime;

            if ( giftAnimationTimer > giftAnimationTime )
            {
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX( "element spawned" );
                gifts[giftAnimationIndex].SetActive( true );

                giftAnimationIndex++;
                giftAnimationTimer = 0;

                // After the last gift is revealed, the reveal stops until the open view is shown
                // again.
                if ( giftAnimationIndex >= gifts.Length )
                {
                    giftOpening = false;
                }
            }
        }
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Resets the index so the next reveal starts from the first gift.
        giftAnimationIndex = 0;

        ShowPresentClosed( true );
    }

    public void ShowPresentClosed( bool showClosed )
    {
        presentClosedContainer.SetActive( showClosed );
        presentOpenContainer.SetActive( !showClosed );
        touchToOpenText.gameObject.SetActive( showClosed );
        presentButton.gameObject.SetActive( showClosed );
        collectButton.gameObject.SetActive( !showClosed );

        giftOpening = !showClosed;

        for ( int i = 0; i < gifts.Length; i++ )
        {
            gifts[i].SetActive( false );
        }
    }

    public void OpenPresent()
    {
        BlockGame_GameData gameData = BlockGame_GameManager.Instance.gameData;

        for ( int i = 0; i < giftIndices.Length; i++)
        {
            giftIndices[i] = BlockGame_GameManager.Instance.giftRandom.RandomInt( gameData.powerupData.Length );
            BlockGame_GameManager.Instance.IncrementBooster( giftIndices[i] );

            giftImages[i].SetBoosterIndex( giftIndices[i] );
            giftImages[i].TintSprite();
        }

        // The boosters are granted and saved before the open view appears, so the reward is kept
        // even if the reveal is never watched.
        BlockGame_GameManager.Instance.UpdatePresentLocation();
        BlockGame_GameManager.Instance.Save();

        ShowPresentClosed( false );
    }

    public void TintPresentBox()
    {
        BlockGame_GameData gameData = BlockGame_GameManager.Instance.gameData;

        // block colours 0 and 1 will be the present base colour
        int presentBaseIndex = (int)gameData.palette.presentColors[0];
        presentColors[0] = gameData.palette.pieceColors[presentBaseIndex];
        int presentOutlineIndex = (int)gameData.palette.presentColors[1];
        presentColors[1] = gameData.palette.pieceColors[presentOutlineIndex];
        int presentAccentIndex = (int)gameData.palette.presentColors[2];
        presentColors[2] = gameData.palette.pieceColors[presentAccentIndex];

        for ( int i = 0; i < presentOpenImages.Length; i++ )
        {
            // Every open-box image and the closed-box image get the same three-colour set.
            CommonFunctions.Instance.TintImage( presentOpenImages[i], presentColors );
        }
        CommonFunctions.Instance.TintImage( presentClosedImage, presentColors );
    }
}
