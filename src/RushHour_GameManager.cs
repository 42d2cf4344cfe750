/*
 * Game-wide singleton that hides its prefabs, relays ad callbacks to the board manager and hands
 * localization data to the localization manager. It starts in a timed Loading state; when
 * loadingTime has elapsed it loads save data and switches to Play, which activates the board
 * manager's object. Save and Load round-trip the save record as JSON in a file under the
 * persistent data path.
 */
using UnityEngine;

public class RushHour_GameManager : Common_GameManager<RushHour_GameManager>
{
    public enum GameState
    {
        Loading,
        Play,    
    }

    public RushHour_GameData    gameData;
    public GameState            gameState;

    public RushHour_BoardManager boardManager;


    public RushHour_SaveData    saveData;
    string saveGameFile = "/RushHour0.dat";

    protected override void Awake()
    {
        base.Awake();

        for(int i = 0; i < prefabs.Length; i++)
        {
            prefabs[i].SetActive(false);
        }

        // Ad availability and reward callbacks are relayed to the board manager, so boardManager
        // must be assigned before they fire.
        MonoBehaviourSingleton<CommonCapsule>.Instance.RegisterRewardedAvailableVideoDelegate( OnRVAvailabilityChanged );
        MonoBehaviourSingleton<CommonCapsule>.Instance.RegisterRVRewardReceivedDelegate(OnRVRewardReceived);

        Singleton<LocalizationManager>.Instance.commonLocalizationData = gameData.commonLocalizationData;
        Singleton<LocalizationManager>.Instance.localizationData = gameData.localizationData;
    }

    private void OnRVAvailabilityChanged(bool isReady)
    {
        boardManager.RewardedVideosAvailable(isReady);
    }

    private void OnRVRewardReceived(string rvName)
    {
        boardManager.RewardedVideoRewardRewardReceived(rvName);
    }

    protected override void Start()
    {
        base.Start();

        SetGameState(GameState.Loading);
    }

    public void LoadLevel(int index)
    {
    }

    public void SetGameState(GameState newGameState)
    {
        gameState = newGameState;

        if( gameState == GameState.Loading)
        {
            // Resets the timer that Update counts toward loadingTime.
            loadingTimer = 0f;
            commonLoadingUI.StartFadeOut();
        }

        if( gameState == GameState.Play)
        {
            boardManager.gameObject.SetActive(true);
        }
    }

    void Update()
    {
        if( gameState == GameState.Loading)
        {
            loadingTimer += Time.deltaTime;
            if( loadingTimer >= loadingTime)
            {
                // Load runs once, just before the switch to Play; leaving the Loading state stops
                // this branch.
                Load();
                SetGameState(GameState.Play);
            }
        }
    }

    public RushHour_SaveData GetSaveData()
    {
        return saveData;
    }

    public void Save()
    {
        // Overwrites the whole file on each call; the default record serializes as
        // {"currentLevel":1}.
        System.IO.File.WriteAllText(UnityEngine.Application.persistentDataPath + saveGameFile, JsonUtility.ToJson(saveData));
    }

    public void Load()
    {
        // With no file, or with JSON that fails to parse or yields null, saveData keeps its
        // current value.
        if( System.IO.File.Exists(UnityEngine.Application.persistentDataPath + saveGameFile))
        {
            string json = System.IO.File.ReadAllText(UnityEngine.Application.persistentDataPath + saveGameFile);
            try
            {
                RushHour_SaveData loadedData = JsonUtility.FromJson<RushHour_SaveData>(json);
                if(loadedData != null)
                {
                    saveData            = loadedData;
                }
            }
            catch(System.ArgumentException)
            {
            }
        }
    }
}
