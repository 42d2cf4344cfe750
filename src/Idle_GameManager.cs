/*
 * Runs the game as a singleton that holds the money and adds the summed zone earnings to it every
 * tickTime seconds. It also writes the open zone's progress to a JSON file every saveTime seconds.
 * Screens change through SetGameState, which toggles the canvases indexed by the state. Idle_Zone
 * reports its earnings through UpdateCurrentZoneEarnings into the selected zone's slot. Load fills
 * every slot at startup, and LoadZoneData later hands saved producer levels to the zone being
 * opened.
 */
using System;
using System.IO;
using UnityEngine;

public class Idle_GameManager : MonoBehaviourSingleton<Idle_GameManager>
{
    /// <summary>
    /// Serialized with JsonUtility, with six slots per array, one per zone index; the string slots
    /// stay null or empty for a zone until Save writes it, which LoadZoneData checks for.
    /// </summary>
    [Serializable]
    public class Idle_SaveData
    {
        public ExponentNumber[] zoneEarnings;
        public string[] producerLevels;
        public string[] fishValuesStrings;

        public Idle_SaveData()
        {
            zoneEarnings = new ExponentNumber[6];
            producerLevels = new string[6];
            fishValuesStrings = new string[6];
        }

        /// <summary>
        /// Gives every earnings slot a zero value so Save has an instance to Copy into; the string
        /// slots are left as they are.
        /// </summary>
        public void Clear()
        {
            for (int i = 0; i < zoneEarnings.Length; i++)
            {
                zoneEarnings[i] = new ExponentNumber();
                zoneEarnings[i].SetNumber(0.0f);
            }
        }
    }

    // State
    public enum GameState
    {
        /// <summary>
        /// Each value is also the index of its canvas in gameCanvases and of its flag in isPopup.
        /// </summary>
        ObjectMaker = 0,
        ZoneSelection = 1,
        InZone = 2,
        ProducerOptions = 3,
        None = 4
    }

    public GameObject[] gameCanvases;
    public bool[] isPopup;

    public GameObject producerContainer;

    public Idle_Producer producerPrefab;

    public Idle_GameData gameData;

    public Idle_Zone idleZone;
    ExponentNumber[] zoneEarnings;

    private GameState gameState = GameState.None;

    ExponentNumber totalEarnings = new ExponentNumber();

    ExponentNumber money = new ExponentNumber();

    public float tickTime = 1.0f;
    private float tickTimeElapsed = 0.0f;

    public float saveTime = 10.0f;
    public float saveTimeElapsed = 0.0f;

    public ObjectMaker objectMaker;

    public Idle_GameStrings gameStrings;

    string saveFileName = "/Aquarium.dat";

    Idle_SaveData saveData;

    int selectedZoneIndex;

    ExponentNumber testExponentNumber = new ExponentNumber();

    [HideInInspector]
    public RandomManager randomManager = new RandomManager();

    // Use this for initialization
    protected override void Awake()
    {
        base.Awake();

        randomManager.Init(41);

        // Sized from the zone data, while the save data is fixed at six, so Load reads only the
        // slots that both have.
        zoneEarnings = new ExponentNumber[gameData.zoneData.Length];
        for (int i = 0; i < gameData.zoneData.Length; ++i)
            zoneEarnings[i] = new ExponentNumber();

        saveData = new Idle_SaveData();
        saveData.Clear();
        // Load runs after Clear, so a missing or unreadable file leaves zero earnings in every
        // save slot.
        Load();

        // Start
        money.SetNumber(1000.0f);
        // Money is not in the save data, so each start begins with 1000 on the zone selection
        // screen.
        SetGameState(GameState.ZoneSelection);
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        tickTimeElapsed += Time.deltaTime;
        // Subtracting instead of zeroing carries the remainder: with tickTime 1 and 1.3 s elapsed,
        // one tick pays and 0.3 is kept. A frame longer than two ticks still pays only one tick,
        // and the rest follow in later frames.
        if (tickTimeElapsed > tickTime)
        {
            money.AddWithExponent(totalEarnings.GetNumber(), totalEarnings.GetExponent());
            tickTimeElapsed -= tickTime;
        }

        saveTimeElapsed += Time.deltaTime;
        // Save returns early on the zone selection screen, but the timer is still reset.
        if (saveTimeElapsed > saveTime)
        {
            Save();
            saveTimeElapsed -= saveTime;
        }
    }

    public void SetGameState(GameState newGameState)
    {
        if (newGameState != gameState)
        {
            gameState = newGameState;

            // A full-screen state hides every canvas first; a popup leaves the ones under it
            // showing.
            if (!isPopup[(int)newGameState])
                for (int i = 0; i < gameCanvases.Length; i++)
                    gameCanvases[i].SetActive(false);

            // A state past the end of gameCanvases, such as None when there are four canvases,
            // shows no canvas.
            if ((int)gameState < gameCanvases.Length)
                gameCanvases[(int)gameState].SetActive(true);
        }
    }

    public void SetSelectedZoneIndex(int zoneIndex)
    {
        selectedZoneIndex = zoneIndex;
    }

    public int GetSelectedZoneIndex()
    {
        return selectedZoneIndex;
    }

    public void UpdateCurrentZoneEarnings()
    {
        // Copies the values into the selected zone's slot rather than keeping the zone's own
        // instance.
        ExponentNumber zoneEarningsRef = idleZone.GetZoneEarnings();
        zoneEarnings[selectedZoneIndex].SetNumberWithExponent(zoneEarningsRef.GetNumber(), zoneEarningsRef.GetExponent());
        CalculateTotalEarnings();
    }

    public void CalculateTotalEarnings()
    {
        // Rebuilt from zero over every slot; zones not open keep what Load or an earlier visit
        // stored.
        totalEarnings.SetNumber(0.0f);
        for (int i = 0; i < gameData.zoneData.Length; i++)
        {
            totalEarnings.AddWithExponent(zoneEarnings[i].GetNumber(), zoneEarnings[i].GetExponent());
        }

        Debug.LogFormat("CalculateTotalEarnings() totalEarnings {0}", totalEarnings.GetString(Idle_GameManager.Instance.gameStrings.moneySign));
    }

    /// <summary>
    /// Returns the live instance, and Idle_Zone subtracts upgrade costs from it directly.
    /// </summary>
    public ExponentNumber GetMoney()
    {
        return money;
    }

    public void Save()
    {
        // No zone is open on the zone selection screen; saving it there would wipe what Load read.
        if (gameState == GameState.ZoneSelection)
            return;

        // Save current zone
        zoneEarnings[selectedZoneIndex].Copy(idleZone.GetZoneEarnings());

        // Save data
        saveData.zoneEarnings[selectedZoneIndex].Copy(idleZone.GetZoneEarnings());
        // Only the open zone's slot is rewritten; the other slots keep what was loaded and go back
        // into the file unchanged.
        saveData.producerLevels[selectedZoneIndex] = idleZone.GetSerializedProducerLevelsString();
        saveData.fishValuesStrings[selectedZoneIndex] = idleZone.GetGameSpecificSerlializedData();

        // Serialize file
        File.WriteAllText(Application.persistentDataPath + saveFileName, JsonUtility.ToJson(saveData));
    }

    public void Load()
    {
        Debug.LogFormat("Load()");

        if (File.Exists(Application.persistentDataPath + saveFileName))
        {
            try
            {
                saveData = JsonUtility.FromJson<Idle_SaveData>(File.ReadAllText(Application.persistentDataPath + saveFileName));
            }
            catch (ArgumentException)
            {
                // An unreadable save file leaves the current state untouched, as no save file does.
                return;
            }

            for (int i = 0; i < saveData.zoneEarnings.Length && i < zoneEarnings.Length; ++i)
            {
                zoneEarnings[i].SetNumberWithExponent(saveData.zoneEarnings[i].GetNumber(), saveData.zoneEarnings[i].GetExponent());

                Debug.LogFormat("Load() zoneEarnings[{0}] {1}", i, zoneEarnings[i].GetString(Idle_GameManager.Instance.gameStrings.moneySign));
            }

            // Rebuilding the total here lets the first ticks pay out saved earnings before any
            // zone is opened.
            CalculateTotalEarnings();
        }
    }

    /// <summary>
    /// Gives the zone being opened the producer levels and game data saved for it; a zone never
    /// saved keeps its producers at level 0.
    /// </summary>
    public void LoadZoneData(int zoneIndex)
    {
        if (string.IsNullOrEmpty(saveData.producerLevels[zoneIndex]))
            return;

        idleZone.LoadSerializedProducerLevelsString(saveData.producerLevels[zoneIndex]);
        idleZone.LoadGameSpecificSerlializedData(saveData.fishValuesStrings[zoneIndex]);
    }

    /// <summary>
    /// Checks that ExponentNumber keeps a mantissa and a power of ten: 100 is 1.0 with exponent 2,
    /// 110 plus 10000 is 1.011 with exponent 4, and subtracting 1000 gives 9.11 with exponent 3. A
    /// mismatch logs an error.
    /// </summary>
    void TestExponentNumber()
    {
        testExponentNumber.SetNumber(100.0f);
        if (!Mathf.Approximately(testExponentNumber.GetNumber(), 1.0f) || testExponentNumber.GetExponent() != 2)
            Debug.LogError("Testing exponent number failed!");

        testExponentNumber.Add(20.0f);
        if (!Mathf.Approximately(testExponentNumber.GetNumber(), 1.2f) || testExponentNumber.GetExponent() != 2)
            Debug.LogError("Testing exponent number failed!");

        testExponentNumber.Subtract(10.0f);
        if (!Mathf.Approximately(testExponentNumber.GetNumber(), 1.1f) || testExponentNumber.GetExponent() != 2)
            Debug.LogError("Testing exponent number failed!");

        testExponentNumber.Add(10000.0f);
        if (!Mathf.Approximately(testExponentNumber.GetNumber(), 1.011f) || testExponentNumber.GetExponent() != 4)
            Debug.LogError("Testing exponent number failed!");

        testExponentNumber.Subtract(1000.0f);
        if (!Mathf.Approximately(testExponentNumber.GetNumber(), 9.11f) || testExponentNumber.GetExponent() != 3)
            Debug.LogError("Testing exponent number failed!");

        testExponentNumber.SetNumber(10000000000.0f);
        testExponentNumber.Add(8000000000.0f);

        testExponentNumber.AddWithExponent(1.0f, 23);
        testExponentNumber.AddWithExponent(1.0f, 24);
        testExponentNumber.SubtractWithExponent(1.0f, 30);

        testExponentNumber.AddWithExponent(1.0f, 30);
    }
}
