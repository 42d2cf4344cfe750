/*
 * Adds one point to the board score for each Ball-tagged collider that enters this trigger.
 */
using UnityEngine;

public class BouncyBall_ScoreBox : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Ball")
        {
            // get a point
            BouncyBall_BoardManager.instance.IncrementScore();
        }
    }
}
