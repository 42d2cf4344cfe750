/*
 * Plays the logo fade, and when the animation reports that it has finished, ends loading in the
 * game manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fishing_Logo : MonoBehaviour
{
    private Animator animator;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void FadeLogo()
    {
        animator.Play("fade");
    }

    public void FadeAnimationDone()
    {
        MonoBehaviourSingleton<Fishing_GameManager>.Instance.LoadingDone();
    }
}
