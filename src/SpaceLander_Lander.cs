/*
 * Each frame the lander looks up the planet chosen by the game controller's index. It takes the
 * unit vector toward that planet's center and the angle between it and straight down, and measures
 * the collider gap to the planet. Near the surface it is pushed along the last contact normal,
 * which the planet reports through CollisionHappened. Away from the surface it turns toward that
 * angle, gains the manual gravity and has its speed capped. Holding the mouse runs Thrust;
 * otherwise drag is chosen by distance and the wheel motors are released. LateUpdate then keeps
 * the camera over the lander.
 */
using UnityEngine;

public class SpaceLander_Lander : MonoBehaviour
{
    public float angularVelocity = 1.0f;
    public float thrustPower = 10.0f;
    public float maxVelocity = 100.0f;
    public float gravityTest = 2.0f;
    public float thrustRotation = 5.0f;
    public float minSpinThrustDistance = 0.2f;
    public float minOnPlanetDistance = 0.1f;
    public float planetRotationVelocity = 5.0f;
    public float planetLinearDrag = 1.0f;
    public float spaceLinearDrag = 1.0f;
    public float motorThrustSpeed = 100f;
    public float motorDrag = 1f;
    public Camera playerCamera;
    public float planetAngle;
    public int closetPlanetIndex;
    private ColliderDistance2D distanceToPlanet;
    public WheelJoint2D[] wheels;
    /// <summary>
    /// Starts at zero, so the surface push in Update adds nothing until the first collision is
    /// reported.
    /// </summary>
    public Vector3 prevCollisionNormal = Vector3.zero;
    public float motorSpeed;
    /// <summary>
    /// Recorded only on the frame the button goes down, so Thrust keeps choosing spin or drive by
    /// where the press began, even after the lander has moved.
    /// </summary>
    public float mouseDownDistance;
    // debug
    public Vector3 debugGravity;
    public Vector3 debugRBVelocity;
    public float debugRBAngularVelocity;

    public ParticleSystem stars;

    private Rigidbody2D rb;
    private Collider2D landerCollider2D;
    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        landerCollider2D = GetComponent<Collider2D>();
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // closetPlanetIndex must be a valid index into the controller's planets; it is changed
        // only through SetClosestPlanetIndex.
        SpaceLander_Planet closestPlanet = MonoBehaviourSingleton<SpaceLander_GameController>.Instance.planets[closetPlanetIndex];
        Vector2 gravity = (closestPlanet.transform.position - transform.position).normalized;
        // planetAngle is the target z rotation used below when the lander is away from the
        // surface.
        planetAngle = Singleton<CommonFunctions>.Instance.CalculateVectorAngle(gravity, new Vector3(0, -1, 0));
        // Computed before Thrust runs, because Thrust reads this distance in the same frame.
        distanceToPlanet = closestPlanet.GetSmallestDistance(landerCollider2D);
        if ( Input.GetMouseButtonDown(0) )
        {
            mouseDownDistance = distanceToPlanet.distance;
        }

        if (distanceToPlanet.distance < minOnPlanetDistance)
        {
            // The push is scaled by frame time: with gravityTest 2 at 60 frames per second, each
            // frame adds about 0.033 along the stored normal.
            rb.velocity += (Vector2)prevCollisionNormal * Time.deltaTime * gravityTest;
        }
        else
        {
            
            Vector3 localRotation = transform.localRotation.eulerAngles;
            // MoveTowardsAngle wraps around 360 and steps at most angularVelocity degrees per
            // second; at 1.0 and 60 frames per second that is about 0.017 degrees per frame.
            float newAngle = Mathf.MoveTowardsAngle(localRotation.z, planetAngle, angularVelocity * Time.deltaTime);
            localRotation.z = newAngle;
            transform.localRotation = Quaternion.Euler(localRotation);
            rb.velocity = rb.velocity + gravity * Time.deltaTime * gravityTest;
            // The cap applies only in this off-surface branch: a velocity of (120, 0) with
            // maxVelocity 100 becomes (100, 0).
            if (rb.velocity.magnitude > maxVelocity)
            {
                rb.velocity = rb.velocity.normalized * maxVelocity;
            }
        }
        
        if (Input.GetMouseButton(0) )
        {
            Thrust();
        }
        else
        {
            // Drag is set again on every frame the button is up, because driving on the surface
            // sets it to zero.
            rb.drag = distanceToPlanet.distance < minOnPlanetDistance ? planetLinearDrag : spaceLinearDrag;
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].useMotor = false;
                
            }
        }
    }

    private void RotateTowardsAngle(Vector3 vector)
    {
        
    }
    private void LateUpdate()
    {
        Vector3 landerPos = transform.position;
        Vector3 cameraPos = playerCamera.transform.position;
        cameraPos.x = landerPos.x;
        cameraPos.y = landerPos.y;
        playerCamera.transform.position = cameraPos;

        // These fields only mirror values for inspection; debugGravity shows the built-in 2D
        // gravity, not the manual gravity added in Update.
        debugGravity = Physics2D.gravity * rb.gravityScale;
        debugRBVelocity = rb.velocity;
        debugRBAngularVelocity = rb.angularVelocity;
    }

    public void SetClosestPlanetIndex(int planetIndex)
    {
        closetPlanetIndex = planetIndex;
    }

    public void SetVector(Vector2 direction)
    {
    }

    public void CollisionHappened(Vector3 collisionNormal)
    {
        Debug.LogFormat("CollisionHappened RotateTowardsVector({0}", collisionNormal);
        float vAngle = Singleton<CommonFunctions>.Instance.CalculateVectorAngle(collisionNormal, new Vector3(0, -1, 0));

        prevCollisionNormal = collisionNormal;
    }

    public void Thrust()
    {
        // Example with the defaults: a press started 0.5 away (above 0.2) spins the lander, while
        // a press started 0.05 away with a current distance of 0.05 (at most 0.1) drives the
        // wheels.
        if (mouseDownDistance > minSpinThrustDistance)
        {
            Debug.LogFormat("Applying thrust rotation! distance to planet {0}", distanceToPlanet.distance);
            Vector3 localRotation = transform.localRotation.eulerAngles;
            localRotation.z = localRotation.z + thrustRotation * Time.deltaTime;
            transform.localRotation = Quaternion.Euler(localRotation);
        }
        else if (distanceToPlanet.distance <= minOnPlanetDistance )
        {
            // Drag is zero while driving so the wheel motors and the added thrust are not damped.
            rb.drag = 0;

            JointMotor2D motor;
            for (int i = 0; i < wheels.Length; i++)
            {
                wheels[i].useMotor = true;
                motor = wheels[i].motor;
                // JointMotor2D is a struct, so it is copied, changed and assigned back; changing
                // the copy alone would not reach the joint.
                motor.motorSpeed = -motorThrustSpeed;
                wheels[i].motor = motor;
            }
            // Thrust is applied along the lander's local right axis and scaled by frame time.
            Vector2 appliedThrust = transform.right * (thrustPower * Time.deltaTime);
            rb.velocity = rb.velocity + appliedThrust;
        }

        // The star particles play on every call, even when neither branch above applies.
        stars.Play();
    }
}
