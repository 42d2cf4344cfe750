/*
 * A ball moved by 2D physics and thrown by FireBall. FireBall sets the velocity from the direction
 * times velocity, places the ball at firePosition with depth startZ, and applies ballGravity.
 * While the ball rises, its scale stays at downScale. Once it falls, its depth switches to
 * fallingZ and its scale grows with how much the vertical velocity has dropped since the throw.
 */
using UnityEngine;

public class BallToss_BallController : MonoBehaviour
{
    private BallState ballState;

    public Vector3 upScale = new Vector3(1.0f, 1.0f, 1.0f);
    public Vector3 downScale = new Vector3(1.0f, 1.0f, 1.0f);
    public Vector3 currentScale = new Vector3(1.0f, 1.0f, 1.0f);

    public Vector3 firePosition;
    public float velocity;
    public float ballGravity;
    
    public float startZ;
    public float fallingZ;

    private float startYVelocity;

    public enum BallState
    {
        Waiting,
        InPlay,
        InCup,
        Out
    }

    private Rigidbody2D rb;

    public bool scored = false;
    // Start is called before the first frame update
    void Start()
    {
        // The rigidbody is fetched in Start, so FireBall cannot run before Start.
        rb = gameObject.GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
        if (GetVelocityY() < 0)
        {
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, fallingZ);

            // Example: a launch vy of 5 and a current vy of -1 give a factor of 6; with up 1.2 and
            // down 1.0, the scale is 1 + 6×0.2 = 2.2. Nothing clamps it, and only x and y change.
            currentScale.x = currentScale.y = (startYVelocity - rb.velocity.y) * (upScale.x - downScale.x) + downScale.x;
        }
        else
        {
            currentScale = downScale;

        }
        transform.localScale = currentScale;
    }

    public float GetVelocityY()
    {
        return rb.velocity.y;
    }

    public void SetBallState(BallState newBallState)
    {
        ballState = newBallState;
    }

    public void FireBall(Vector3 ballDirection)
    {
        // Re-enables Update if the component was disabled.
        enabled = true;
        // Rigidbody2D velocity is two-dimensional, so the z part is dropped.
        rb.velocity = new Vector3(ballDirection.x * velocity, ballDirection.y * velocity, ballDirection.z * velocity);
        startYVelocity = rb.velocity.y;
        transform.localPosition = firePosition;
        SetBallState(BallState.Waiting);
        rb.gravityScale = ballGravity;
        rb.drag = 0;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, startZ);
        scored = false;

        currentScale = upScale;
        GetComponent<SpriteRenderer>().enabled = true;
    }
}
