using UnityEngine;

/// <summary>
/// Nudges the camera by a fixed offset once at start, only on tall devices.
/// </summary>
public class CameraOffset : MonoBehaviour
{
	/// <summary>
	/// Offset the camera if it's a tall device.
	/// </summary>
	public Vector3 cameraOffset = Vector3.zero;
	// Start is called before the first frame update
	void Start()
	{
		// This runs once in Start, so a device rotated later keeps its first placement.
		if (Singleton<CommonFunctions>.Instance.IsTallDevice())
		{
			// The position is copied out, changed, and written back, because the Vector3 it
			// returns is a value copy.
			Vector3 newPosition = GetComponent<Camera>().transform.position;
			newPosition += cameraOffset;
			GetComponent<Camera>().transform.position = newPosition;
		}
	}

	// Update is called once per frame
	void Update()
	{
		
	}
}
