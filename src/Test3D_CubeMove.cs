/*
 * Logs the cube's velocity when contact with a Player- or Obstacle-tagged object begins, and
 * during and after contact with a Player-tagged object.
 */
using UnityEngine;

public class Test3D_CubeMove : MonoBehaviour
{
    public float forceMultiplier = 10;
    public float minSlideVelocity = 4f;
    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnCollisionEnter(Collision collision)
    {
        // Contact start is logged for both tags; the stay and exit handlers below log only for
        // Player.
        if(collision.gameObject.tag == "Player" || collision.gameObject.tag == "Obstacle")
            Debug.LogFormat("OnCollisionEnter rb velocity {0}", rb.velocity);
    }
    private void OnCollisionStay(Collision collision)
    {
        if(collision.gameObject.tag == "Player")
            Debug.LogFormat("OnCollisionStay rb velocity {0}", rb.velocity);
    }

    private void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.tag == "Player")
            Debug.LogFormat("OnCollisionExit rb velocity {0}", rb.velocity);
    }
}
