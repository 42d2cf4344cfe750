using UnityEngine;

/// <summary>
/// Common data shared across all popups
/// </summary>
public class Common_PopUp : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

	/// <summary>
	/// Is the current popup enabled.
	/// </summary>
	/// <returns>True if enabled.</returns>
	public bool IsEnabled()
	{
		// This is false while the object or any of its parents is inactive.
		return isActiveAndEnabled;
	}

	/// <summary>
	/// Closes the popup.
	/// </summary>
	public void ClosePopup()
	{
		// It is hidden, not destroyed, so the popup can be shown again.
		gameObject.SetActive(false);
	}
}
