using UnityEngine;

/// <summary>
/// The options popup forwards its buttons to static delegates, which the game must set before the
/// popup is used.
/// </summary>
public class Common_OptionsMenu : Common_PopUp
{
	/// <summary>
	/// Music sprites
	/// </summary>
	public GameObject musicOn, musicOff, sfxOn, sfxOff;

	/// <summary>
	/// Called on back button.
	/// </summary>
	public delegate void BackToMainMenuDelegate();
	/// <summary>
	/// Called on mute button.
	/// </summary>
	public delegate void MuteDelegate(bool mute);
	/// <summary>
	/// Called on toggle mute.
	/// </summary>
	public delegate void ToggleMuteDelegate();
	/// <summary>
	/// The main menu to call before exit.
	/// </summary>
	public static BackToMainMenuDelegate backToMainMenuDelegate;
	/// <summary>
	/// Mute button.
	/// </summary>
	public static ToggleMuteDelegate toggleMuteDelegate;
	/// <summary>
	/// SFX mute button.
	/// </summary>
	public static MuteDelegate muteSFXDelegate;
	/// <summary>
	/// Music mute button.
	/// </summary>
	public static MuteDelegate muteMusicDelegate;

	/// <summary>
	/// Menu start.
	/// </summary>
	private void Start ()
	{
		
	}

	/// <summary>
	/// Menu update
	/// </summary>
	void Update ()
	{
		// Escape to call on back button
		if( Input.GetKeyDown(KeyCode.Escape) )
		{
			// This throws if no handler was set for backToMainMenuDelegate.
			backToMainMenuDelegate();
		}
		// Update the sound icons
		UpdateSoundButtons();
	}

	/// <summary>
	/// Close the popup.
	/// </summary>
	public void BackToMainMenu()
	{
		backToMainMenuDelegate();
	}

	/// <summary>
	/// Called on every frame.
	/// </summary>
	public void UpdateSoundButtons()
	{
		// Update the icons
		if (sfxOff != null)
		{
			// Icons are refreshed every frame so they follow mute changes made from anywhere in
			// the app.
			sfxOff.gameObject.SetActive(MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute);
		}
		if (sfxOn != null)
		{
			sfxOn.gameObject.SetActive(!MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute);
		}
		if (musicOff != null)
		{
			musicOff.gameObject.SetActive(MonoBehaviourSingleton<MusicManager>.Instance.muteMusic);
		}
		if (musicOn != null)
		{
			musicOn.gameObject.SetActive(!MonoBehaviourSingleton<MusicManager>.Instance.muteMusic);
		}
	}

	/// <summary>
	/// Toggle mute on both channels.
	/// </summary>
	public void ToggleMute()
	{
		// The icons are updated after the delegate runs, so they show the new state.
		toggleMuteDelegate();
		// Update the icons
		UpdateSoundButtons();
	}

	/// <summary>
	/// SFX button mute.
	/// </summary>
	/// <param name="mute">True or false.</param>
	public void MuteSFX(bool mute)
	{
		muteSFXDelegate(mute);
		// Update the icons
		UpdateSoundButtons();
	}

	/// <summary>
	/// Music button mute.
	/// </summary>
	/// <param name="mute">True or false.</param>
	public void MuteMusic(bool mute)
	{
		muteMusicDelegate(mute);
		// Update the icons
		UpdateSoundButtons();
	}

	/// <summary>
	/// Launch rate us page.
	/// </summary>
	public void GoToRateUs()
	{
		// The market scheme opens the store app; the popup then closes through the back delegate.
		Application.OpenURL("market://details?id=" + Application.identifier);
		BackToMainMenu();
	}

	/// <summary>
	/// Launch email popup.
	/// </summary>
    public void GoToContactUs()
    {
		string emailAddress = MonoBehaviourSingleton<Common_AppManager>.Instance.commonAppData.contactEmail;
		string subject = Application.productName + " Feedback";
		// The device lines are placed after the divider so the support replies include them.
		string body = "Please Enter your message here\n\n\n\n________\n\nPlease Do Not Modify This" +
            "\n\nModel: " + SystemInfo.deviceModel + "\n\nOS: " + SystemInfo.operatingSystem +
            "\n\nApp: " + Application.identifier + "\n\nVersion: " + Application.version + "\n\n________";
        // Escaping of the subject and body is done inside EmailUs.
        MonoBehaviourSingleton<CommonContactUs>.Instance.EmailUs(emailAddress, subject, body);
	}

	/// <summary>
	/// Launch privacy policy page.
	/// </summary>
	public void GoToPrivacyPolicy()
	{
		// This opens the URL set in the shared app data.
		Application.OpenURL(MonoBehaviourSingleton<Common_AppManager>.Instance.commonAppData.privacyPolicyURL);
	}
	
}
