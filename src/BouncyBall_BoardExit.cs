using UnityEngine;

/// <summary>
/// A ball leaving this trigger is killed only while it is InPlay.
/// </summary>
public class BouncyBall_BoardExit : MonoBehaviour {
	void OnTriggerExit2D(Collider2D other) {
		if (other.gameObject.tag == "Ball") {

			BouncyBall_Ball ball = other.gameObject.GetComponent<BouncyBall_Ball>();

			// Balls moving along paths or waiting also cross this trigger and must not be killed.
			if (ball && ball.getState() == BouncyBall_Ball.BallState.InPlay) {		// make sure the ball is actually in play before removing it
				other.gameObject.SendMessage("KillBall");
			}
		}
	}
}
