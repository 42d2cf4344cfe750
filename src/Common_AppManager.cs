using UnityEngine;

/// <summary>
/// Scene-wide holder for the shared app data read by the capsule, options menu and notifications.
/// </summary>
public class Common_AppManager : MonoBehaviourSingleton<Common_AppManager>
{
    /// <summary>
    /// The shared app data.
    /// </summary>
	public CommonAppData commonAppData;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

	/// <summary>
	/// The cached shadow distance for when we change the game context.
	/// </summary>
	public float shadowDistance =100;
}
