/*
 * Level-number labels: all are hidden at Start, and UpdateLevelUI reveals either a current/next
 * pair or a single "Level N" text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallDribble_InGameUI : MonoBehaviour
{
	public BallDribble_BoardManager boardManager;

	public Text currentLevel;
	public Text nextLevel;

	public Text fullLevelText;

	void Start ()
	{
		currentLevel.gameObject.SetActive (false);
		nextLevel.gameObject.SetActive (false);
		fullLevelText.gameObject.SetActive (false);
	}

	void Update ()
	{
		
	}

	public void UpdateLevelUI (bool showNextLevel)
	{
		if (showNextLevel)
		{
			currentLevel.gameObject.SetActive (true);
			nextLevel.gameObject.SetActive (true);
			// Shown one-based: index 0 displays as 1, with 2 as the next level.
			currentLevel.text = (boardManager.currentLevelIndex+1).ToString();
			nextLevel.text = (boardManager.currentLevelIndex+2).ToString();
		} else
		{
			fullLevelText.gameObject.SetActive (true);
			fullLevelText.text = string.Format ("Level {0}", (boardManager.currentLevelIndex+1).ToString ());
		}
	}
}
