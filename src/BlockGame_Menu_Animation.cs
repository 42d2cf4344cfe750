using UnityEngine;

/// <summary>
/// Sits on the animated object. The animation is expected to call these methods through events, and
/// the exit hides the whole popup.
/// </summary>
public class BlockGame_Menu_Animation : MonoBehaviour
{
    public GameObject parentObject;

    protected bool animationPlaying;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void AnimationStarted()
    {
        animationPlaying = true;
    }

    public bool IsPlayingAnimation()
    {
        return animationPlaying;
    }

    /// <summary>
    /// Hiding parentObject ends the popup. The flag is cleared so IsPlayingAnimation reports false
    /// afterwards.
    /// </summary>
    public virtual void ExitAnimationFinished()
    {
        parentObject.SetActive( false );
        animationPlaying = false;
    }
}
