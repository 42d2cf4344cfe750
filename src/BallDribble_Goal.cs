/*
 * Goal trigger at a level's end: when the ball or the player enters, it asks the board manager to
 * complete the level stored in levelIndex, and plays the goal particles and sound only if that
 * call returns true.
 */
using UnityEngine;

public class BallDribble_Goal : MonoBehaviour
{
	public ParticleSystem[] goalParticles;
	int levelIndex = 0;

	void Start ()
	{
		
	}

	void Update ()
	{
		

	}

	public void SetGoalLevelIndex (int goalLevelIndex)
	{
		levelIndex = goalLevelIndex;
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.tag.Equals ("Ball") || other.tag.Equals ("Player"))
		{
			if (BallDribble_GameManager.Instance.boardManager.GoToLevelComplete(levelIndex))
			{
				if (goalParticles != null)
				{
					for (int i = 0; i < goalParticles.Length; i++)
						goalParticles [i].Play ();
				}

				SoundManager.Instance.PlaySFX ("goal");
			}
		}
	}
}
