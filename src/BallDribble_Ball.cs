using UnityEngine;

/// <summary>
/// The dribbled ball, spawned by the board manager from game data and tagged "Ball" in its prefab
/// so goals accept it.
/// </summary>
public class BallDribble_Ball : MonoBehaviour
{
	public BallDribble_BoardManager boardManager;
	public Rigidbody rb;
}
