using UnityEngine;
using Facebook;
using Facebook.Unity;

/// <summary>
/// Rate Us / Review Window
/// </summary>
public class Common_RateUs : Common_PopUp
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
	/// Shows the rate us popup for the first time on every app version.
	/// </summary>
	public void ShowRateUs()
	{
		// This runs at most once per app version, because the stored version matches after
		// MarkRateUsShown.
		if (MonoBehaviourSingleton<CommonCapsule>.Instance.RateUsAlreadyShown())
		{
			return;
		}
		// The popup is marked as shown as soon as it opens, so closing it without rating still
		// counts.
		gameObject.SetActive(true);
		MonoBehaviourSingleton<CommonCapsule>.Instance.MarkRateUsShown();
	}

	/// <summary>
	/// Calls rate us link.
	/// </summary>
	public void RateUs()
	{
		Application.OpenURL("market://details?id=" + Application.identifier);
		CloseRateUs();
	}

	/// <summary>
	/// Closes the rate us popup.
	/// </summary>
	public void CloseRateUs()
	{
        gameObject.SetActive(false);
	}
}
