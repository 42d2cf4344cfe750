using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the reward button on the game-over screen and starts its animation.
/// </summary>
public class BuildAndDestroy_GameOverMenu : MonoBehaviour
{
    public Button rewardButton;
    public Animator rewardButttonAnimator;

    // Use this for initialization
    void Start()
    {
		
    }
	
	public void ShowRewardButton(bool showButton)
	{
		rewardButton.gameObject.SetActive(showButton);

		// Plays the "triple" state every time the button is shown.
		rewardButttonAnimator.Play("triple");
	}

    // Update is called once per frame
    void Update()
    {
		
    }
}
