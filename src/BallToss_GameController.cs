/*
 * Turns a mouse press and release into a throw: the press records a world point, and the release
 * fires the ball along the normalized difference. The cup collider is active only while the ball's
 * vertical velocity is negative, so it can catch the ball only on the way down.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;



public class BallToss_GameController : MonoBehaviour
{
    public BallToss_BallController ball;    

    public GameObject cupCollider;

    // Use this for initialization
    void Start()
    {
	    score = 0;
    }

    private bool mouseDown;
    private bool mouseUp;
    private Vector3 mousePosition;
    private Vector3 mouseDownPosition;
    private Vector3 ballDirection;

    public Camera mainCamera;

    public int score;
    // Update is called once per frame
    void Update()
    {
        if (ball.GetVelocityY() < 0) {
            if (this.cupCollider.activeSelf == false) {
                this.cupCollider.SetActive(true);
            }
        } else {
            if (this.cupCollider.activeSelf == true) {
                this.cupCollider.SetActive(false);
            }
        }
        this.mouseDown = Input.GetMouseButtonDown(0);
        this.mouseUp = Input.GetMouseButtonUp(0);

        // Convert the touch position to a world position
        this.mousePosition = this.mainCamera.ScreenToWorldPoint(Input.mousePosition);

        // If the press and release land in the same frame, the press is handled and the release is
        // skipped.
        if (mouseDown) {
            this.mouseDownPosition = this.mousePosition;
        } else if (mouseUp) {
            // If the release point equals the press point, the direction normalizes to zero and
            // the ball is fired with no velocity.
            ballDirection = this.mousePosition - this.mouseDownPosition;
            ballDirection.Normalize();

            this.FireBall();
        }
	}

	[ContextMenu("FireBall")]
    public void FireBall()
    {
        // The collider is turned off at the throw and turned back on by Update once the ball
        // descends.
        this.cupCollider.SetActive(false);
        ball.FireBall(ballDirection);
    }
}
