/*
 * Trigger volume that reacts only while the board is in the InGame state and only to colliders
 * tagged "Player". RemoveBall asks the ball component to remove itself. EndGame ends the game and
 * pushes the body back. DoNothing ignores the contact.
 */
using UnityEngine;

public class BuildAndDestroy_Obstacle : MonoBehaviour
{
    public enum ObstacleType
    {
        DoNothing,
        RemoveBall,
        EndGame,
    }
    public ObstacleType obstacleType;

    void OnTriggerEnter(Collider other)
    {
        if (BuildAndDestroy_GameManager.Instance.boardManager.boardState == BuildAndDestroy_BoardManager.BoardState.InGame)
        {
            if (other.tag == "Player")
            {
                if (obstacleType == ObstacleType.RemoveBall)
                {
                    BuildAndDestroy_Ball ball = other.gameObject.GetComponent<BuildAndDestroy_Ball>();
                    // A "Player" collider may lack the ball component; nothing happens in that
                    // case.
                    if (ball)
                    {
                        ball.RemoveBall();
                    }
                }
                
                if (obstacleType == ObstacleType.EndGame)
                {
                    BuildAndDestroy_GameManager.Instance.boardManager.GameOver();
                    Vector3 velocity = other.attachedRigidbody.velocity;
                    // Applies a force of minus twice the velocity, against the motion; a velocity
                    // of (0,0,5) gives a force of (0,0,-10).
                    other.attachedRigidbody.AddForce(-velocity * 2f);
                }
            }
        }
    }
}
