/*
 * Default player-facing strings, which the inspector can change for each asset.
 */
using UnityEngine;

[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/Text", order = 1)]
public class BlockGame_Text : ScriptableObject {

	public string[] levelFinishedCongratulations = { "Good job.", "Great job!", "Excellent!" };

	public string[] rateUsInfo = { "Tell us what you think", "Tell us what we can improve", "Please consider writing us a review" };
	public string[] rateUsButton = { "Rate us", "Contact us", "Write a review" };

	/// <summary>
	/// The block counts in these hints are only text, so they must be edited by hand if the powerup
	/// spawn rules ever change.
	/// </summary>
	public string[] startGameHints = { "Hint: tap 2 or more blocks of the same color to clear them", "Hint: tap 5 or 6 blocks of the same color to spawn a remove-row powerup", "Hint: tap 7 or 8 blocks of the same color to spawn an explosion powerup", "Hint: tap 5 or 6 blocks of the same color to spawn a remove-column powerup", "Hint: tap 9 or more blocks of the same color to spawn a remove-all-color powerup", "Hint: combine powerups to create even more powerful explosions" };
	
}
