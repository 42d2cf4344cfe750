using UnityEngine;

/// <summary>
/// Collision hooks are present but do nothing.
/// </summary>
public class BouncyBall_BallBox : MonoBehaviour {
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnCollisionEnter2D(Collision2D collision) {
	}

}
