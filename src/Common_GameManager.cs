using UnityEngine;

/// <summary>
/// This class holds the data that's shared across all the scenes.
/// </summary>
/// <typeparam name="T"></typeparam>
public class Common_GameManager<T> : MonoBehaviourSingleton<T> where T : Component
{
	// Common Attributes:

	/// <summary>
	/// SFX or music mute for resuming after ad play.
	/// </summary>
	protected bool soundState;
	/// <summary>
	/// The loading screen UI.
	/// </summary>
	public CommonLoading commonLoadingUI;

	/// <summary>
	/// The pre-instantiated prefab objects.
	/// </summary>
	public GameObject[] prefabs;

	/// <summary>
	/// Popups list to close on loading.
	/// </summary>
	public Common_PopUp[] popUps;

	/// <summary>
	/// Common timer to wait after a popup was closed.
	/// </summary>
	public Vector2 popupClosedTimer = new Vector2(0, 0.5f);

	/// <summary>
	/// The in game screenshot.
	/// </summary>
	public CommonScreenshot screenshot = new CommonScreenshot();
    /// <summary>
    /// Delay when the screens are loading in.
    /// </summary>
    public float loadingTime =1;
	/// <summary>
	/// Loading timer
	/// </summary>
	public float loadingTimer;

	/// <summary>
	/// App instantiate.
	/// </summary>
	protected override void Awake()
	{
		// The singleton base must run first, before the prefabs and ad hooks are set up.
		base.Awake();

		// This throws if the prefabs array is null.
		for (int index =0 ; index < prefabs.Length ; index++)
		{
			prefabs[index].SetActive(false);
		}
		// Set up callback
		MonoBehaviourSingleton<CommonCapsule>.Instance.RegisterAdDelegates(OnAdOpen, OnAdClose);

		if (commonLoadingUI != null)
		{
			commonLoadingUI.gameObject.SetActive(true);
		}

		// Get all popups in the scene
		popUps = Resources.FindObjectsOfTypeAll<Common_PopUp>();
		Debug.LogFormat("popUps found: {0}", popUps.Length);
		for (int index =0; index < popUps.Length; index++)
		{
			popUps[index].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// App start.
	/// </summary>
	protected virtual void Start()
	{
		Singleton<SELRETECAnalytics>.Instance.SendUserData();
	}

	/// <summary>
	/// App update start.
	/// </summary>
	protected virtual void Update()
	{
		// Screenshot the frame
		if(UnityEngine.Input.GetKeyDown("space"))
		{
			print("space key was pressed");
			string filename = string.Format ("{0} {1}x{2} {3}.png", Application.productName, 
				Screen.width, Screen.height, Time.realtimeSinceStartup);
			screenshot.TakeScreenshotNow (filename, 1);
		}
	}

	/// <summary>
	/// Check to see if there's any popup triggered.
	/// </summary>
	/// <returns></returns>
	public bool PopupEnabled()
	{
		// Check all popups are closed
		for (int index = 0; index < popUps.Length; index++)
		{
			// Each frame a popup is open pushes back the start of the 0.5 s quiet period after it
			// closes.
			if (popUps[index].gameObject.activeSelf)
			{
				popupClosedTimer.x = Time.realtimeSinceStartup;
				return true;
			}
		}

		// Common wait timer
		if (Time.realtimeSinceStartup - popupClosedTimer.x < popupClosedTimer.y)
		{
			return true;
		}
        

		// Passed tests
		return false;
	}

	/// <summary>
	/// Delegate for when an ad opens.
	/// </summary>
    private void OnAdOpen()
    {
        // The music is muted for the ad, and unmuted on close, only if neither the effects nor
        // the music were muted when the ad opened.
        soundState = MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute || MonoBehaviourSingleton<MusicManager>.Instance.muteMusic;
		// Only mute if the sfx and the music were unmuted
		if (!soundState)
		{
			MuteMusic(true);
		}
    }

	/// <summary>
	/// Delegate for when an ad closes.
	/// </summary>
	private void OnAdClose()
    {
		// Only unmute if the sfx and the music were unmuted
		if (!soundState)
		{
			MuteMusic(false);
		}
    }

	/// <summary>
	/// Mute the sound effects.
	/// </summary>
	/// <param name="mute"></param>
	public virtual void MuteSFX(bool mute)
	{
		MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute = mute;
	}

	/// <summary>
	/// Mute the music.
	/// </summary>
	/// <param name="mute"></param>
	public virtual void MuteMusic(bool mute)
	{
		MonoBehaviourSingleton<MusicManager>.Instance.Mute(mute);
	}

	/// <summary>
	/// Mute the app.
	/// </summary>
	public virtual void ToggleMute()
	{
		// Both channels end up with the same state, taken from the sound effects channel, even
		// when they differed before.
		MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute = !MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute;
		MonoBehaviourSingleton<MusicManager>.Instance.Mute(MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute);
	}
}
