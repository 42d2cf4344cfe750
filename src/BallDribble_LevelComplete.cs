/*
 * A level-complete banner that hides itself: OnEnable zeroes the timer each time it is shown, and
 * Update deactivates it after levelCompleteTimerMax seconds.
 */
using UnityEngine;

public class BallDribble_LevelComplete : MonoBehaviour
{
	public float levelCompleteTimerMax = 1f;
	public float levelCompleteTimer = 0f;

	void Start ()
	{
		
	}

	void Update ()
	{
		levelCompleteTimer += Time.deltaTime;

		if (levelCompleteTimer > levelCompleteTimerMax)
			gameObject.SetActive (false);

	}

	void OnEnable ()
	{
		levelCompleteTimer = 0f;
	}
}
