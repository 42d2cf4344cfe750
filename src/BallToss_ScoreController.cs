/*
 * Awards one point when a collider enters this trigger. The ball's scored flag keeps it to one
 * point per ball. After that, the score label is rewritten, the ball's sprite is hidden and its
 * controller is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class BallToss_ScoreController : MonoBehaviour
{
	public Text scoreText;
	public BallToss_BallController ballController;
	public BallToss_GameController gameController;
	
	void OnTriggerEnter2D(Collider2D other)
    {
	    if(!ballController.scored)
	    {
			ballController.scored = true;				
			gameController.score++;
			scoreText.text = "Score " + gameController.score.ToString();
			ballController.GetComponent<SpriteRenderer>().enabled = false;
			ballController.enabled = false;
	    }
    }
}
