/*
 * Keeps one persistent manager that switches UI canvases by game state and saves the high score to
 * disk as JSON. Awake sets up audio and shows the main menu. The first Update after the board
 * manager exists loads the saved score into it, and the board calls Save when a new high score is
 * set.
 */
using UnityEngine;

public class BouncyBall_GameManager : MonoBehaviour
{
    public static BouncyBall_GameManager instance;

    public enum GameState { MainMenu, InGame, None };
    /// <summary>
    /// Starts as None so the first SetGameState(MainMenu) in Init passes the equality check.
    /// </summary>
    GameState gameState = GameState.None;

    [System.Serializable]
    public class BouncyBall_GameData
    {
        public int highScore;
    }
    BouncyBall_GameData gameData = new BouncyBall_GameData();

    public GameObject[] gameCanvases;
    /// <summary>
    /// The sound effects the game plays, registered with the SoundManager in Init.
    /// </summary>
    public CommonSoundData soundData;
    
    bool loadedFromSave;

    AudioSource audioSource;

    private void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);
        DontDestroyOnLoad(gameObject);

        Init();
    }
    void Init()
    {
        // init audio
        audioSource = GetComponent<AudioSource>();
        SoundManager.Instance.SetSoundData(soundData);

        SetGameState(GameState.MainMenu);
    }
    void Update()
    {
        // for some reason Load() doesn't work in Init()
        if (!loadedFromSave && BouncyBall_BoardManager.instance)
        {
            // The flag is set first so the load runs only once.
            loadedFromSave = true;
            Load();
        }
    }
    public void SetGameState(GameState newGameState)
    {
        // Canvases are indexed by enum value, and a state with no matching entry leaves every
        // canvas hidden.
        if (newGameState != gameState)
        {
            // set game state
            gameState = newGameState;

            // disable all containers
            for (int i = 0; i < gameCanvases.Length; i++)
            {
                gameCanvases[i].SetActive(false);
            }

            // enable one
            if ((int)gameState < gameCanvases.Length)
                gameCanvases[(int)gameState].SetActive(true);
        }
    }

    public void BackToMainMenu()
    {
        SetGameState(GameState.MainMenu);
    }
    public AudioSource GetAudioSource()
    {
        return audioSource;
    }

    public void Save()
    {
        gameData.highScore = BouncyBall_BoardManager.instance.GetHighScore();

        System.IO.File.WriteAllText(Application.persistentDataPath + "/GameInfo.dat", JsonUtility.ToJson(gameData));
    }
    public void Load()
    {
        if (System.IO.File.Exists(Application.persistentDataPath + "/GameInfo.dat"))
        {
            string json = System.IO.File.ReadAllText(Application.persistentDataPath + "/GameInfo.dat");
            BouncyBall_GameData load = null;
            try
            {
                // Malformed JSON throws ArgumentException, which is caught, so load stays null and
                // the board keeps its current high score.
                load = JsonUtility.FromJson<BouncyBall_GameData>(json);
            }
            catch (System.ArgumentException)
            {
            }

            if (load != null)
                BouncyBall_BoardManager.instance.SetHighscore(load.highScore);
        }
    }
}
