/*
 * Sends a BallInPipe message to any Ball-tagged object that enters this trigger.
 */
using UnityEngine;

public class BouncyBall_RightWall : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Ball")
        {
            other.gameObject.SendMessage("BallInPipe");
        }
    }
}
