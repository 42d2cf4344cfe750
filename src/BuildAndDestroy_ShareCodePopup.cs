/*
 * Popup for entering a numeric share code. LoadShareCode parses the text and requests that level
 * through BuildAndDestroy_LoadLevelData. It then swaps the input for the loading label. Invalid
 * input shows the error instead. OnEnable resets the popup to the input-only view.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildAndDestroy_ShareCodePopup : Common_PopUp
{
    public InputField inputField;
    public Text error;
    public Text loading;

    // Use this for initialization
    void Start()
    {
        
    }
	
    // Update is called once per frame
    void Update()
    {
		
    }

    void OnEnable()
	{
		error.gameObject.SetActive(false);
		loading.gameObject.SetActive(false);
        inputField.gameObject.SetActive(true);
    }

	public void LoadShareCode()
	{
        int levelIndex;
        // Empty, non-numeric or out-of-range text, such as "12a", shows the error and sends
        // nothing.
        if (!int.TryParse(inputField.text, out levelIndex))
        {
            ShowError();
            return;
        }
		BuildAndDestroy_LoadLevelData.Instance.LoadLevelFromServerData(levelIndex);
        error.gameObject.SetActive(false);
        inputField.gameObject.SetActive(false);
        loading.gameObject.SetActive(true);
	}

	public void InputFieldChanged()
	{
		error.gameObject.SetActive(false);
	}

	/// <summary>
	/// Public so callers can bring the input back after a failed load.
	/// </summary>
	public void ShowError()
	{
		inputField.gameObject.SetActive(true);
		loading.gameObject.SetActive(false);
		error.gameObject.SetActive(true);
	}
}
