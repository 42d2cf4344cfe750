/*
 * Once at Start on a wide screen, shrinks this object's x and y scale by the scale factor (e.g. 1
 * becomes 0.85) and lowers it by yOffset local units.
 */
using UnityEngine;

public class ScaleForWideDevice : MonoBehaviour
{
    public float scale = 0.85f;
    public float yOffset;
    private void Start()
    {
        if (Singleton<CommonFunctions>.Instance.IsWideDevice())
        {
            Vector3 currentScale = transform.localScale;
            currentScale.x *= scale;
            currentScale.y *= scale;
            transform.localScale = currentScale;

            Vector3 currentPosition = transform.localPosition;
            currentPosition.y -= yOffset;
            transform.localPosition = currentPosition;
        }
    }

    void Update()
    {
        
    }
}
