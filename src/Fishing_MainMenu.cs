using UnityEngine;

public class Fishing_MainMenu : MonoBehaviour
{
    public Fishing_GameplayButton[] gameplayButtons;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Forwards to each button to cache its localized text colours.
    /// </summary>
    public void SetTexturesFromGameData()
    {
        for (int i = 0; i < gameplayButtons.Length; ++i)
        {
            gameplayButtons[i].SetTexturesFromGameData();
        }
    }
}
