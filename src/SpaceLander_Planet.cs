/*
 * Spins the planet at planetRotation degrees per second and forwards the first contact normal of
 * every collision to the game controller's lander. It also picks, among its own 2D colliders, the
 * one nearest to a given collider.
 */
using UnityEngine;

public class SpaceLander_Planet : MonoBehaviour
{
    public float planetRotation;
    /// <summary>
    /// Cached in Awake; GetSmallestDistance reads colliders[0], so at least one collider is needed.
    /// </summary>
    private Collider2D[] colliders;
    private void Awake()
    {
        colliders = GetComponents<Collider2D>();
    }
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Init(float rotation)
    {
        planetRotation = rotation;
    }
    // Update is called once per frame
    void Update()
    {
        Vector3 localRotation = transform.localRotation.eulerAngles;
        localRotation.z = localRotation.z + planetRotation * Time.deltaTime;
        transform.localRotation = Quaternion.Euler(localRotation);
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        Vector3 normal = collision.contacts[0].normal;
        MonoBehaviourSingleton<SpaceLander_GameController>.Instance.lander.CollisionHappened(normal);
    }

    public float GetAngularVelocity()
    {
        return 0f;
    }

    public Collider2D GetCollider2D()
    {
        Collider2D collider = GetComponent<Collider2D>();
        // Returns the last enabled collider in the list, or the GetComponent result when none is
        // enabled.
        for (int i = 0; i < colliders.Length; i++)
        {
            if (colliders[i].enabled)
                collider = colliders[i];
        }
        return collider;
    }
    public ColliderDistance2D GetSmallestDistance(Collider2D landerCollider)
    {
        ColliderDistance2D distance = landerCollider.Distance(colliders[0]);
        for (int i = 1; i < colliders.Length; i++)
        {
            ColliderDistance2D newDistance = landerCollider.Distance(colliders[i]);
            // An invalid current result is replaced by the next one, whatever its state; a valid
            // result is replaced only by a valid and smaller one. The result is invalid only if
            // every distance is invalid.
            if (!distance.isValid || 
                (newDistance.isValid && newDistance.distance < distance.distance))
            {
                distance = newDistance;
            }
        }
        return distance;
    }
}
