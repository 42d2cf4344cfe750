/*
 * Moves its object around a looping list of local points at moveSpeed units per second; Hide and
 * Show turn the whole object on or off.
 */
using UnityEngine;

public class BouncyBall_DragText : MonoBehaviour
{
    public Vector2[] path;
    public float moveSpeed = 1.0f;
    int targetIndex;


    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 target = path[targetIndex];
        float speed = moveSpeed * Time.deltaTime;
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, target, speed);
        if (Vector2.Distance(transform.localPosition, target) < 0.1f)
        {
            // Within 0.1 units of a point, it aims at the next one and wraps to the first after
            // the last.
            targetIndex = (targetIndex + 1) % path.Length;
        }
    }
    public void Hide()
    {
        gameObject.SetActive(false);
    }
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
