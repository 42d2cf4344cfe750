using UnityEngine;

/// <summary>
/// Builds a width by height grid of boxes in the XZ plane, each with its own random color, wave
/// offset and speed.
/// </summary>
public class CommonBackground_Boxes : MonoBehaviour
{
	/// <summary>
	/// The background box template object.
	/// </summary>
	public GameObject backgroundBox;
	/// <summary>
	/// The background box parent object.
	/// </summary>
	public GameObject boxParent;
	/// <summary>
	/// The background starting position and distance apart for each cube.
	/// </summary>
	public Vector3 startingPosition, positionDiff;
	/// <summary>
	/// Number of tiles to create.
	/// </summary>
	public int width,height;
	/// <summary>
	/// Colors to fade between.
	/// </summary>
	public Color color1,color2;
	/// <summary>
	/// Property block for color, wave offset and speed.
	/// </summary>
	MaterialPropertyBlock propBlock;

	// Start is called before the first frame update
	void Start()
	{
		// One property block is reused for every box, so all boxes share the material and batching
		// still works.
		propBlock = new MaterialPropertyBlock();		// Create a new property block
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				// Create new duplicate of the assigned background box
				GameObject box = Instantiate(backgroundBox);
				// Parent back ground provided
				box.transform.SetParent(boxParent.transform);
				// Put the background in the application
				box.transform.localPosition = new Vector3(startingPosition.x + positionDiff.x * i, startingPosition.y, startingPosition.z + positionDiff.z * j);
				// Randominze color, wave and speed
				MeshRenderer mesh = box.GetComponent<MeshRenderer>();
				// The existing values are read first, so properties not set here are kept.
				mesh.GetPropertyBlock(propBlock);
				float blend = UnityEngine.Random.Range(0f, 1f);
				// The color is divided by 2 after blending, so every box comes out at half the
				// brightness of the blend.
				Color color = (color1 * blend + color2 * (1-blend)) / 2f;
				float offset = UnityEngine.Random.Range(0f, 1f);
				float speed = UnityEngine.Random.Range(1f, 2f);
				propBlock.SetVector("_Color", color);
				propBlock.SetFloat("_Offset", offset);
				propBlock.SetFloat("_Speed", speed);
				mesh.SetPropertyBlock(propBlock);
			}
		}
		// The template is hidden only after it has been copied, so the copies stay active.
		backgroundBox.SetActive(false);
	}

	// FixedUpdate is called once per physics step
	void FixedUpdate()
	{
	}
}
