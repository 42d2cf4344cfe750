using UnityEngine;

/// <summary>
/// Adjusts the FOV according to the device aspect ratio.
/// </summary>
public class Common_CameraFOV : MonoBehaviour
{
	/// <summary>
	/// The aspect ratios mapped to the max and min FOV.
	/// </summary>
    public float maxRatio = 3.0f / 4, minRatio = 9.0f / 20;
	/// <summary>
	/// The max and min camera FOV.
	/// </summary>
	public float maxFOV = 50, minFOV = 60;
	/// <summary>
	/// The main camera.
	/// </summary>
	private Camera mainCamera;

    // Start is called before the first frame update
    void Start()
    {
        // The aspect ratio is mapped linearly onto the FOV. With the defaults, 3/4 gives 50 and
        // 9/20 gives 60, so taller screens get a wider view.
        mainCamera = GetComponent<Camera>();
        // The width is cast to float so the division is not done in integers.
        float aspect_ratio = (float)Screen.width / Screen.height;
        float num = aspect_ratio - minRatio;
        float denom = maxRatio - minRatio;
        float factor = num / denom;
        float maxDiff = maxFOV - minFOV;
        float fieldOfViewNew = factor * maxDiff + minFOV;
        Debug.LogFormat("ratio {0} fov {1}", aspect_ratio, fieldOfViewNew);
        // The value is cut to a whole number, and ratios outside the range give FOVs outside 50 to
        // 60.
        mainCamera.fieldOfView = (int)fieldOfViewNew;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
