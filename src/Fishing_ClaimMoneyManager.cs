/*
 * Drives the claim-money panel: ShowClaimMoneyManager writes the earned amount, leaves exactly one
 * of the double or triple reward animations visible and replays the congratulations animations,
 * while RewardedVideoAvailable turns the buttons inside both animation objects on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fishing_ClaimMoneyManager : MonoBehaviour {
  public Text moneyEarnedText;
  public GameObject doubleEaringsAnimation;
  public GameObject tripleEaringsAnimation;
  public Fishing_BoardManager boardManager;
  public Text congratulationsText;
  /// <summary>
  /// Written by ShowClaimMoneyManager and read again in Start, so a call made before Start still
  /// decides which animation stays shown.
  /// </summary>
  private bool triple;

  /// <summary>
  /// Both animators are started while their objects are active, then only the animation the last
  /// ShowClaimMoneyManager chose is left visible, the double one by default.
  /// </summary>
  private void Start() {
    doubleEaringsAnimation.SetActive(true);
    tripleEaringsAnimation.SetActive(true);
    doubleEaringsAnimation.GetComponent<Animator>().Play("double");
    tripleEaringsAnimation.GetComponent<Animator>().Play("triple");
    tripleEaringsAnimation.SetActive(triple);
    doubleEaringsAnimation.SetActive(!triple);
  }

  public void ShowClaimMoneyManager(string moneyEarned, bool triple) {
    this.triple = triple;
    doubleEaringsAnimation.SetActive(!triple);
    tripleEaringsAnimation.SetActive(triple);

    moneyEarnedText.text = moneyEarned;
    if (congratulationsText != null) congratulationsText.GetComponent<Animator>().Play("congratulations");
    if (moneyEarnedText != null) moneyEarnedText.GetComponent<Animator>().Play("congratulations");
  }

  public void RewardedVideoAvailable(bool available) {
	  // Passing true makes GetComponentInChildren search inactive children as well, so the button
	  // under the hidden animation is updated too.
	  doubleEaringsAnimation.GetComponentInChildren<Button>(true).interactable = available;
	  tripleEaringsAnimation.GetComponentInChildren<Button>(true).interactable = available;
  }
}
