/*
 * Spins a dial at a constant rate and sends any Ball-tagged object that enters its trigger a color
 * index taken from the dial's current angle.
 */
using UnityEngine;

public class BouncyBall_ColorChanger : MonoBehaviour
{
	public BouncyBall_Colors ballColors;

	public GameObject dial;

	public float colorSpeed = 1.0f;
	public float dialRotationSpeed = 1.0f;

	int colorIndex;
	Rigidbody2D dialRb;

	// Start is called before the first frame update
	void Start()
    {
		dialRb = dial.GetComponent<Rigidbody2D>();
		dialRb.angularVelocity = dialRotationSpeed;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.tag == "Ball")
		{
			other.gameObject.SendMessage("ChangeColor", colorIndex);
		}
	}
    
    void Update()
    {
		colorIndex = (int)Mathf.Floor(dialRb.transform.localEulerAngles.z / 45.0f);
		// Each 45° sector maps to 2 minus the sector number, wrapped once by the color count; with
		// eight colors, sector 3 gives 7.
		colorIndex = (ballColors.color.Length - 1) - colorIndex - ((ballColors.color.Length - 1) - 2);
		if (colorIndex < 0)
			colorIndex += ballColors.color.Length;

		// Puts back the set spin if contact or physics changed it.
		if (dialRb.angularVelocity != dialRotationSpeed)
			dialRb.angularVelocity = dialRotationSpeed;
	}
}
