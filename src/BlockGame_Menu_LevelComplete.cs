/*
 * Level-complete popup. On each showing it writes the moves left into the body text and hides the
 * star objects; Update then counts down a delay per star and pops each star in when its delay runs
 * out.
 */
using UnityEngine;

public class BlockGame_Menu_LevelComplete : BlockGame_Menu_BasePopup
{
    public GameObject[] starAnimationParents;
    private Animator[] starAnimators;

    public float[] starAnimationTimes;
    private float[] currentStarAnimationTimes;

    public override void Start()
    {
        base.Start();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // The animators are looked up once, on the first enable, and reused on later showings.
        if ( starAnimators == null )
        {
            starAnimators = new Animator[starAnimationParents.Length];

            for ( int i = 0; i < starAnimators.Length; i++ )
            {
                starAnimators[i] = starAnimationParents[i].GetComponent<Animator>();
            }
        }

        if ( currentStarAnimationTimes == null )
        {
            currentStarAnimationTimes = new float[starAnimationTimes.Length];
        }

        insidePanelBodyText.text = BlockGame_BoardManager.Instance.movesLeft.ToString();

        // Restarts every countdown from its configured delay. starAnimationParents must have at
        // least as many entries as starAnimationTimes.
        for ( int i = 0; i < starAnimationTimes.Length; i++ )
        {
            currentStarAnimationTimes[i] = starAnimationTimes[i];
            starAnimationParents[i].SetActive( false );
        }
    }

    public override void Update()
    {
        for ( int i = 0; i < currentStarAnimationTimes.Length; i++ )
        {
            // A star pops in the frame its timer first drops below zero; after that the timer
            // stays negative and is skipped. For example, delays of {0.2, 0.5, 0.8} pop the stars
            // about 0.2, 0.5 and 0.8 s after enabling.
            if ( currentStarAnimationTimes[i] >= 0 )
            {
                currentStarAnimationTimes[i] -= Time.deltaTime;

                if ( currentStarAnimationTimes[i] < 0 )
                {
                    starAnimationParents[i].SetActive( true );
                    starAnimators[i].Play( "Star pop" );
                }
            }
        }
    }
}
