/*
 * Options panel that starts hidden, goes back to the main menu on Escape, and shows the sound
 * button that matches the mute state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fishing_OptionsMenu : MonoBehaviour
{
    public Button soundOn;
    public Button soundOff;
    public Button restorePurchases;
    public Button rateUs;
    // Use this for initialization
    void Start()
    {
        
        restorePurchases.gameObject.SetActive(false);
        rateUs.gameObject.SetActive(true);
    }

    private void Awake()
    {
        // Because the menu is hidden in Awake, Start runs only when it is first opened.
        gameObject.SetActive(false);
    }

    private void OnDestroy()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            MonoBehaviourSingleton<Fishing_GameManager>.Instance.boardManager.GoToMainMenu();
        }
    }

    public void UpdateSoundButtons()
    {
        // When muted, soundOff is shown, and otherwise soundOn, so exactly one of them is active.
        soundOff.gameObject.SetActive(MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute);
        soundOn.gameObject.SetActive(!MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute);
    }
}
