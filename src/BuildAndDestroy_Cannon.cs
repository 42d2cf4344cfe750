/*
 * Drives the cannon's animator and its optional mega-ball fire effect. Each animation type maps to
 * a state name stored in game data. Start finds the animator in the child objects, plays idle,
 * hides the effect and caches the board manager.
 */
using UnityEngine;

public class BuildAndDestroy_Cannon : MonoBehaviour
{
    public enum CannonAnimationType
    {
        Idle = 0,
        Fire,
        Fail,
    }
    public GameObject ballFirePositionObject;
    public GameObject rotatingCannon;
    private Animator cannonAnimationController;
    public GameObject megaBallFire;
    private BuildAndDestroy_BoardManager boardManager;
    void Start()
    {
        // The animator is searched for in the child objects. If none is found, PlayAnimation does
        // nothing.
        cannonAnimationController = GetComponentInChildren<Animator>();
        PlayAnimation(CannonAnimationType.Idle);
        if(megaBallFire != null)
        {
            megaBallFire.SetActive(false);
        }

        boardManager = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.boardManager;
    }
    
    void Update()
    {
    
    }

    public void PlayAnimation(CannonAnimationType animationType)
    {
        if(cannonAnimationController != null)
        {
            // State names come from game data, so changing them there changes what plays for each
            // type.
            BuildAndDestroy_GameData gameData = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData;
            switch(animationType)
            {
                case CannonAnimationType.Idle:
                    cannonAnimationController.Play(gameData.cannonIdleAnimation);
                    break;
                case CannonAnimationType.Fire:
                    cannonAnimationController.Play(gameData.cannonFireAnimation);
                    break;
                case CannonAnimationType.Fail:
                    cannonAnimationController.Play(gameData.cannonGameOverAnimation);
                    break;
            }
        }
    }

    /// <summary>
    /// The effect object is optional, and calls are ignored without it.
    /// </summary>
    public void ShowMegalBallFire(bool show)
    {
        if(megaBallFire != null)
        {
            megaBallFire.SetActive(show);
        }
    }
}
