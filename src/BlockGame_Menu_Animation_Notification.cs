/*
 * When the exit animation finishes, invokes any listeners of the configured event before hiding
 * the parent panel and clearing the playing flag.
 */
using UnityEngine;
using UnityEngine.Events;

public class BlockGame_Menu_Animation_Notification : BlockGame_Menu_Animation
{
    public UnityEvent animationFinishedEvent;

    public override void ExitAnimationFinished()
    {
        if ( animationFinishedEvent != null )
        {
            animationFinishedEvent.Invoke();
        }
        parentObject.SetActive( false );
        animationPlaying = false;
    }
}
