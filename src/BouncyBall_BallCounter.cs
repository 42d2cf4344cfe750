/*
 * Tells the board manager once for each object tagged Ball that enters this trigger.
 */
using UnityEngine;

public class BouncyBall_BallCounter : MonoBehaviour {
	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag == "Ball") {
			BouncyBall_BoardManager.instance.BallAdded();
		}
	}
}
