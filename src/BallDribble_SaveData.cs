/*
 * Save record that the game manager writes and reads as JSON with JsonUtility.
 */
using UnityEngine;

[System.Serializable]
public class BallDribble_SaveData
{
	public int currentLevelIndex;

	public bool mute;
	public bool muteMusic;
	public bool muteSFX;

}
