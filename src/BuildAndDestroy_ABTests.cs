/*
 * Stores a difficulty choice in its own JSON file and applies it again at launch. RunABTest must
 * run first: it creates default save data and calls Load, which uses the file's contents when they
 * parse and passes any non-empty difficulty to HandleSetDifficulty. That method maps the string to
 * an index, logs it and saves, so each applied value is written back to the file.
 */
using UnityEngine;
using System.Threading.Tasks;

public class BuildAndDestroy_ABTests : Singleton<BuildAndDestroy_ABTests>
{
    /// <summary>
    /// Starts with a slash so that adding it to persistentDataPath gives a file path in that
    /// folder.
    /// </summary>
    string saveGameFile = "/BuildAndDestroyABTest.dat";
    BuildAndDestroy_ABTestsSaveData saveData;

    public delegate void SetDifficulty(string value);
    public static event SetDifficulty ABTestSetDelegate;

    public void RunABTest()
    {
        // setup data storage for A/B test
        saveData = new BuildAndDestroy_ABTestsSaveData();
        Load();
    }
    public void FetchData(string key)
    {
    }
    void FetchComplete(System.Threading.Tasks.Task fetchTask, string key, SetDifficulty delgateFunction)
    {
    }
    public void HandleSetDifficulty(string value)
    {
        BuildAndDestroy_GameData gameData = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData;
        
        int index = 0; // will become default
        // Maps easy, medium and hard to 0, 1 and 2; any other string gives 0, but the raw string
        // is still saved.
        switch (value)
        {
            case "easy":
                index = 0;
                break;
            case "medium":
                index = 1;
                break;
            case "hard":
                index = 2;
                break;
        }

        // save setting
        this.saveData.difficulty = value;
        Save();

        Debug.LogFormat("BuildAndDestroy_ABTests set difficulty {0} to index {1} numEntries {2}", value, index, gameData.levelDifficulty.Length);
    }

    public void Save()
    {
        System.IO.File.WriteAllText(Application.persistentDataPath + saveGameFile, JsonUtility.ToJson(saveData));
    }
    public void Load()
    {
        if (System.IO.File.Exists(Application.persistentDataPath + saveGameFile))
        {
            string json = System.IO.File.ReadAllText(Application.persistentDataPath + saveGameFile);
            BuildAndDestroy_ABTestsSaveData loaded = null;
            try
            {
                loaded = JsonUtility.FromJson<BuildAndDestroy_ABTestsSaveData>(json);
            }
            catch (System.ArgumentException)
            {
            }
            // If the file doesn't parse, the default from RunABTest stays, and its empty
            // difficulty is skipped below.
            if (loaded != null)
                saveData = loaded;

            // use data
            if (saveData != null && saveData.difficulty != null && saveData.difficulty.Length>0)
            {
                HandleSetDifficulty(saveData.difficulty);
            }
        }
    }
}


[System.Serializable]
public class BuildAndDestroy_ABTestsSaveData
{
    public string difficulty = "";
}
