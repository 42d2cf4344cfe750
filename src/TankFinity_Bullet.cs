/*
 * Fire moves the bullet to a point and sets its velocity to direction times bulletSpeed, so longer
 * directions shoot faster.
 */
using UnityEngine;

public class TankFinity_Bullet : MonoBehaviour
{
    public float bulletSpeed = 1;
    private Rigidbody2D rb;
    private void Awake()
    {
        rb = gameObject.GetComponent<Rigidbody2D>();
    }
    // Update is called once per frame
    void Update()
    {
        
    }

    public void Fire(Vector3 position, Vector3 direction)
    {
        rb.velocity = direction * bulletSpeed;
        transform.position = position;
    }
}
