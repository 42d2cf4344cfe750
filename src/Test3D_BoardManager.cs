using UnityEngine;

/// <summary>
/// Dragging on the floor moves the ball by the mouse offset from the press point, times
/// diffMultiplier, measured from where the ball was at the press.
/// </summary>
public class Test3D_BoardManager : MonoBehaviour
{
    public Camera mainCamera;
    public GameObject ball;
    public Rigidbody ballRB;
    public float forceMultiplier = 2;
    public float diffMultiplier = 2;
    private Vector3 prevMousePosition;
    private Vector3 targetPosition;
    private Vector3 mouseDownFloorPosition;
    private Vector3 mouseDownBallPosition;
    private void Awake()
    {
        ballRB = ball.GetComponent<Rigidbody>();
    }
    // Start is called before the first frame update
    void Start()
    {
        targetPosition = ballRB.position;
    }

    // Update is called once per frame
    void Update()
    {
        // if the mouse comes down we want to calculate where the mouse was and we want to have it so that when the mouse moves after it goes down
        // the ball goes in the direction the mouse went.
        if (Input.GetMouseButtonDown(0))
        {
            prevMousePosition = Input.mousePosition;
            // see if we're on the floor
            Vector3 mouseDownPosition;
            // A press off the floor keeps the previous anchors, so a later drag is measured from
            // the old ones.
            if(GetFloorPosition(Input.mousePosition, out mouseDownPosition))
            {
                mouseDownFloorPosition = mouseDownPosition;
                mouseDownBallPosition = ballRB.position;
            }
        }
        if (Input.GetMouseButton(0))
        {
            Vector3 mouseMovePosition;
            if (GetFloorPosition(Input.mousePosition, out mouseMovePosition))
            {
                Vector3 mouseOffset = (mouseMovePosition - mouseDownFloorPosition);
                // The offset is flattened so the target only moves horizontally.
                mouseOffset.y = 0;
                mouseOffset *= diffMultiplier;
                targetPosition = mouseDownBallPosition + mouseOffset;
            }
        }
        Vector3 position = ballRB.position;
        // Desired speed is proportional to the remaining distance; for example, 2 units away with
        // forceMultiplier 2 gives 4 units per second.
        Vector3 velocity = targetPosition - position;
        velocity.y = 0;
        velocity = velocity * forceMultiplier;
        float distance = velocity.magnitude;
        Vector3 velocityChange = velocity - ballRB.velocity;
        // The difference goes straight into the velocity, ignoring mass, so frames that run
        // between two physics steps do not queue it again. Because the desired y is 0, it also
        // cancels any vertical velocity.
        ballRB.velocity += velocityChange;
    }

    // Just checking if there is a collider under the mouse to make sure the mouse is actually over the floor and not just somewhere random.
    public bool GetFloorPosition(Vector3 mousePosition, out Vector3 floorPosition)
    {
        Ray ray = mainCamera.ScreenPointToRay(mousePosition);
        RaycastHit hit;
        // Only hits within 100 units on a collider tagged "Floor" count.
        if (Physics.Raycast(ray, out hit, 100))
        {
            if (hit.collider.tag == "Floor")
            {
                floorPosition = hit.point;
                return true;
            }
        }
        floorPosition = Vector3.zero;
        return false;
    }
}
