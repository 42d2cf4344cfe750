/*
 * Once at Start, lowers this object by topOffset local units when CommonFunctions reports a tall
 * screen.
 */
using UnityEngine;

public class NotchOffset : MonoBehaviour
{
    public float topOffset = 100f;

    private void Start()
    {
        if (Singleton<CommonFunctions>.Instance.IsTallDevice())
        {
            Vector3 currentPosition = transform.localPosition;
            currentPosition.y -= topOffset;
            transform.localPosition = currentPosition;
        }
    }

    void Update()
    {
        
    }
}
