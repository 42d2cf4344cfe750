/*
 * Drives the game-over screen: it shows the message text passed to it and makes the reward button
 * clickable only while the game manager reports that rewarded videos are available.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallDribble_GameOver : MonoBehaviour
{
	public enum GameOverMessageType
	{
		Crashed,
		LostBall,
		DroppedBall,
		Mosaic,
	}
	public GameOverMessageType gameOverMessageType;

	public Text gameOverMessage;
	public string[] gameOverMessages;

	public Button rewardButton;

	void Start ()
	{
		
	}

	void Update ()
	{
		
	}

	public void ShowGameOverMessage (string message)
	{
		gameOverMessage.text = message;
	}

	public void RewardedVideosAvailable (bool available)
	{
		rewardButton.interactable = available;
	}
}
