/*
 * Runs a fishing idle game as a state machine over BoardState: a tap sends the hook down to the
 * upgraded depth, it climbs back while fish are caught, the catch is counted fish by fish into a
 * claim total, and claiming adds that total to the saved balance. LateUpdate moves depth and speed
 * for the current state, and SetBoardState switches panels and resets motion on entry. Start's
 * order matters: save defaults, Load, per-type bonuses, then fish values that use those bonuses.
 * Progress lives in one binary file written on claims, upgrades and pause, and read at start and
 * resume. Rewarded-video results return through OnRVRewardReceived, which credits money or grants
 * a free upgrade by matching the reward name.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;

public class Fishing_BoardManager : MonoBehaviour
{
    #region Public Variables
    /// <summary>
    /// Within this class only SetBoardState assigns boardState; each value it can hold shows or
    /// hides its own panels there and may reset speed, depth or the frame rate.
    /// </summary>
    public enum BoardState { None, ReadyToPlay, GoingDown, Collecting, GoingUp, Counting, Claim, Gallery, Offline, Options, RateUs};
    public BoardState boardState;

    public Camera MainCamera;

    [Header("Game Data")]
    public Fishing_GameData gameData;

    /// <summary>
    /// These values index saveData.gameLevel, gameData.maxLevel, nextLevelCost and
    /// mainMenuUI.gameplayButtons together, so all of those arrays must keep this order.
    /// </summary>
    public enum GameplayButton { FISH = 0, DEPTH = 1, OFFLINE = 2 };

    /*
     * Fishing variables
     */
    [Header("Fishing speed")]
    public float currentSpeed;
    public float acceleration;
    public float accelerationChange;
    /// <summary>
    /// Start replaces this default with gameData.collectingSpeed scaled by screen aspect;
    /// LateUpdate uses it, negated, as the target speed while Collecting.
    /// </summary>
    public float thisDevicesCollectingSpeed = 1f;

    /*
     * Fishing depths. This is set in Start()
     */
    [Header("Fishing depths")]
	public float gameMaxDepth = 100f; // THIS IS CALCULATED IN AS gameData.depthStartPerFishSection * gameData.totalFishSections in Start(). THIS IS THE LIMIT FOR THE USER TO GO UP IN DEPTH
    public float userMaxDepth = 20f; // THIS IS THE RESULT OF THIS FUNCTION: gameData.startingDepth + saveData.gameLevel[DEPTH] * gameData.depthPerLevel

    /* 
     * Fishing fish
     */
    public float currentDepth;
    public int currentFish;
    [Header("Fishing fish")]
    public int userMaxFish = 10; // THIS IS THE RESULT OF THIS FUNCTION: gameData.startingFishAmount + saveData.gameLevel[FISH]
    
    // Fish generation
    [Header("Fish generation")]
    public int fishTotal;
    public int currentFishTotal;
    public int currentFishType;
    private int currentFishCounter;
    public ExponentNumber[] fishValues;
    /// <summary>
    /// currentFishValue is the running base value stepped through by CalculateFishValues;
    /// tempFishValue is scratch space it reuses for each type.
    /// </summary>
    ExponentNumber currentFishValue = new ExponentNumber();
    ExponentNumber tempFishValue = new ExponentNumber();
    /// <summary>
    /// Applied to every fish GenerateFishes creates; Start resets it to gameData.defaultSize and
    /// GenerateFishes replaces it once types reach changeSizeStartingFishType.
    /// </summary>
    Vector3 currentFishScale = new Vector3(.5f, .5f, 1f);
    private int currentFishRare;
    private Material currentFishMaterial;
    private Texture2D currentFishTexture;
    // This is a temporary fish to get all variables for the foor loop
    public Fishing_Fish tempFish;
    public GameObject fishesContainer;
    public Fishing_Fish fishPrefab;
    public Fishing_Fish fishSpecialPrefab;
    public int fishingCounter;
    public List<Fishing_Fish> fishes = new List<Fishing_Fish>();

    /*
     * Money
     */
    [Header("Money")]
    public ExponentNumber claimMoney = new ExponentNumber();
    public ExponentNumber offlineEarnings = new ExponentNumber();
    public ExponentNumber[] nextLevelCost = new ExponentNumber[3];

    /* 
     * Fish counting
     */
    [Header("Fish counting")]
    public float fishCountingTime = 1f;
    public float fishCountingTimer;
    public float fishCountingTimeTemp;
    public float rewardPercentage = .2f;
    public int mainMenuMoneyExponentNumberPrintLimit = 8;

    /* 
     * Main Menu UI
     */
    [Header("Main Menu UI")]
    public Fishing_MainMenu mainMenuUI;
    public Text mainMenuMoney;
    public GameObject tapToFish;

    /* 
     * In Game UI
     */
    [Header("In Game UI")]
    public GameObject inGameUI;
    public Text inGameFishCount;

    /* 
     * Counting UI
     */
    [Header("Counting UI")]
    public GameObject countingUI;
    public Text countingMoneyTotalText;
    public Text countingMoneyPerfishText;
    public GameObject countingFishSpritePostion;
    public GameObject countedFishParent;
    public Fishing_ClaimMoneyManager claimPopup;
    public Fishing_CountedFish countedFishPrefab;
    public List<Fishing_CountedFish> countedFishes = new List<Fishing_CountedFish>();
    public int numUpgradesBeforeCallingRateUs = 5;

    /* 
     * Fish Gallery UI
     */
    [Header("Fish Gallery UI")]
    public Fishing_FishGallery fishGalleryUI;
    public GameObject[] notificationSymbol;

    /*
     * Main Menu Bar Containers
     */
    [Header("Main Menu Bar Containers")]
    public GameObject topUIContainer;
    public GameObject bottomUIContainer;

    /* 
     * Offline UI
     */
    [Header("Offline UI")]
    public Fishing_ClaimMoneyManager offlineUI;

    /* 
     * Options Menu UI
     */
    [Header("Options Menu UI")]
    public Fishing_OptionsMenu optionsMenuUI;

    /* 
     * Rate Us UI
     */
    [Header("Rate Us UI")]
    public GameObject rateUsUI;
    public float rateUsLastVersionCalled;
    public int numUpgradesPerformed;

    /* 
     * Fishing Sessions Interstitials
     */
    [Header("Fishing Sessions Interstitials")]
    public float interstitialDelayTime = 1f;
    public bool interstitialCalled;
    public float interstitialCalledTime;
    private int showAdEveryXSessions = 3;
    private int fishingSessions;

    /*
     * Other
     */
    public GameObject gameObjects;
    public GameObject gamePanels;
    public Fishing_Hook hook;
    [Header("Other")]
    public bool cullOffscreenFish = true;
    public Vector3 hookDefaultPosition;
    /// <summary>
    /// Fish caught during the current dive, in catch order; DropFish empties it into
    /// collectedFishType, whose Vector2 holds fish type in x and rare index in y for the Counting
    /// state to consume.
    /// </summary>
    public Queue<Fishing_Fish> collectedFish;
    public Queue<Vector2> collectedFishType;
    /// <summary>
    /// Per fish type, fishBonus counts the catch thresholds passed and fishBonusMultiplier is 1
    /// plus that count times gameData.fishBonusIncrement; both are filled by
    /// CalculateFishBonusForFishType.
    /// </summary>
    public int[] fishBonus;
    public float[] fishBonusMultiplier;
    public float[] fishSizes;
    public float offlineMinutes;
    public float minOfflineMinutes = 2f;
    public GameObject[] prefabs;
    public GameObject[] rockPrefabs;
    public float rockPositionX = 330;
    public float[] rockHeightRange = new float[] { 200,600};
    public List<GameObject> rocks = new List<GameObject>();
    public Fishing_BackgroundManager backgroundManager;
    BinaryFormatter binaryFormatter = new BinaryFormatter();
    private Fishing_SaveData saveData;
    public int maxTextParticles = 100;
    public Fishing_BoatPrefab boatPrefab;
    public GameObject topBarBackgroundPrefab;
    public GameObject bottomBarBackgroundPrefab;
    /// <summary>
    /// Appended directly to Application.persistentDataPath by Save and Load, which is why it begins
    /// with a slash.
    /// </summary>
    private string saveGameFile = "/FishingGameSave2.dat";
    private RectTransform rt;
    private float halfScreenHeight;
    private float cameraHeight;
    /// <summary>
    /// Reused scratch value that GetFishValue fills for the Counting state and CollectedFish.
    /// </summary>
    private ExponentNumber tempExponentNumber = new ExponentNumber();
    public int saveVersion = 1;
    public int fishingCounterRateUs = 5;
    public RandomManager randomGenerator = new RandomManager();
    private bool rewardedVideoAvailableFlag = true;
    #endregion

    /// <summary>
    /// Listeners receive the state after every SetBoardState call, including calls that leave the
    /// state unchanged.
    /// </summary>
    public delegate void BoardStateChange(BoardState boardState);

    public static event BoardStateChange OnBoardStateChange;

    #region . Unity Messages .

    // At the start of the game
    void Awake()
    {
        Debug.LogFormat("Fishing_BoardManager Awake()");
        // Deactivates every template object in prefabs so none of them shows in the scene by
        // itself.
        for (int i = 0; i < prefabs.Length; i++)
        {
            prefabs[i].SetActive(false);
        }
    }

    void Start()
    {
        Debug.LogFormat("Fishing_BoardManager Start()");

        // Init exponent numbers in array from script
        for (int i = 0; i < 3; i++)
        {
            // nextLevelCost must hold live objects before CalculateButtonCostForLevel writes into
            // them through UpdateButtonUI.
            nextLevelCost[i] = new ExponentNumber();
        }
        // Seeds randomGenerator before GenerateFishes, UpdateButtonUI or SetBoardState draw values
        // from it.
        randomGenerator.Init(41);
        /*
         * Create queues and save data
         */
        collectedFish = new Queue<Fishing_Fish>(gameData.gameMaxFish);
        collectedFishType = new Queue<Vector2>(gameData.gameMaxFish);
        // Runs before SetBoardState(None), which hides mainMenuUI, so its textures are set while
        // the menu object is still configured.
        SetTexturesFromGameData();
        SetBoardState(BoardState.None);
        /*
         * Calculate game variables
         */
        gameMaxDepth = gameData.depthStartPerFishSection * gameData.totalFishSections; // MODIFY THIS FORMULA IF USER CAN MODULATE DEPTH
        gameData.depthStartPerFishSection = gameMaxDepth / gameData.totalFishSections;
        // Number of depth upgrades needed to reach the game limit, rounded up and never negative;
        // for example gameMaxDepth 100, startingDepth 20 and depthPerLevel 15 give ceil(80 / 15) =
        // 6 levels.
        gameData.maxLevel[(int)GameplayButton.DEPTH] = Mathf.Max(0, Mathf.CeilToInt((gameMaxDepth - gameData.startingDepth) / gameData.depthPerLevel));
        /*
         * Disable some game objects
         */
        hook.gameObject.SetActive(true);
        mainMenuUI.gameObject.SetActive(false);
        inGameUI.SetActive(false);
        countingUI.SetActive(false);
        claimPopup.gameObject.SetActive(false);
		fishGalleryUI.gameObject.SetActive (false);
        offlineUI.gameObject.SetActive(false);
        optionsMenuUI.gameObject.SetActive(false);
        rateUsUI.SetActive(false);
        /*
         * Save and load saved data and setup
         */
        saveData = new Fishing_SaveData();
        // The three per-type arrays take their length from collectedFishCount as built by the
        // Fishing_SaveData constructor, so they match the save's per-type counts.
        fishBonus = new int[saveData.collectedFishCount.Length];
        fishBonusMultiplier = new float[saveData.collectedFishCount.Length];
        fishSizes = new float[saveData.collectedFishCount.Length];
        // Defaults are written before Load, so a first open with no save file keeps them, while an
        // existing file replaces saveData wholesale.
        InitializeSaveDataToDefaultValues();
        for (int i = 0; i < saveData.collectedFishCount.Length; i++) {
            fishBonus[i] = 0;
            fishBonusMultiplier[i] = 1;
            fishSizes[i] = 1;
        }
        Load(); // This will calculate offlineMinutes, if any
        // Used for stats
        if (saveData.firstLogin == System.DateTime.MinValue)
        {
            // lastLogin has just been set by Load, so a save that never recorded a first login
            // takes the current session's login time.
            saveData.firstLogin = saveData.lastLogin;
        }
        MonoBehaviourSingleton<SoundManager>.Instance.SetSoundData(gameData.soundData);
        /* 
         * Create fish gallery icons
         */
        int totalFishTypes = GetTotalFishTypes();
        // fishValues must be allocated before CalculateFishValues fills it, and the gallery icons
        // must exist before CalculateFishValues writes their value text.
        fishValues = new ExponentNumber[totalFishTypes];
        Debug.LogFormat("Fishing_BoardManager calling fishGalleryUI.InitIcons({0})", totalFishTypes);
        fishGalleryUI.InitIcons(totalFishTypes);
        /* 
         * Init fish starting values
         */
        currentFishScale = new Vector3(gameData.defaultSize, gameData.defaultSize, 1);
        // Bonuses come first because CalculateFishValues applies fishBonusMultiplier when it
        // writes the gallery text.
        CalculateFishBonus();
        CalculateFishValues();
        currentFishRare = 0;
        currentFishType = 0;
		currentFishValue.SetNumber(gameData.fishValueStart);
        CreateCountedFishList();
        /* 
         * See if there's a notification
         */
        ShowNotificationSymbol();
        /*
         * How many times has the fish been caught?
         */
        fishingCounter = 0;
        /* 
         * You can register more than one delegate, with no difference in functinoality
         */
        MonoBehaviourSingleton<CommonCapsule>.Instance.RegisterRewardedAvailableVideoDelegate(OnRVAvailabilityChanged);
        MonoBehaviourSingleton<CommonCapsule>.Instance.RegisterRVRewardReceivedDelegate(OnRVRewardReceived);

        // Calculate device collecting speed
        float currentTargetAspect = .5625f; // 9:16 for iphone 5
        float currentAspect = (float)Screen.width / Screen.height;
        // Scales the collecting speed by target aspect over real aspect; a 1080 by 2160 screen has
        // aspect 0.5, so speed becomes gameData.collectingSpeed times 1.125.
        thisDevicesCollectingSpeed = gameData.collectingSpeed * (currentTargetAspect / currentAspect);
    }

    void OnRVAvailabilityChanged(bool isReady)
    {
        // Forwards the ad service's availability flag into the shared handler below.
        RewardedVideoAvailable(isReady);
    }

    void RewardedVideoAvailable(bool isEnabled)
    {
        // The flag is kept so UpdateButtonUI offers a random reward icon only while a rewarded
        // video can play; turning it off also strips the icons already shown.
        rewardedVideoAvailableFlag = isEnabled;
        offlineUI.RewardedVideoAvailable(isEnabled);
        claimPopup.RewardedVideoAvailable(isEnabled);
        if (!isEnabled)
        {
            ClearMainMenuRewardedButtons();
        }
    }
    /// <summary>
    /// Matches the finished video's name against three lists: offline and session-end claims credit
    /// money with the matching RVMultiplier entry, and a gameplay reward name grants a free upgrade
    /// to the button at the same index.
    /// </summary>
    void OnRVRewardReceived(string rvName) {
        // Check offline
        for (int i = 0; i < FishingEventConstants.OfflineClaimed.Length; i++) {
            if (rvName.Equals(FishingEventConstants.OfflineClaimed[i])) {
                ClaimMoney(FishingEventConstants.RVMultiplier[i]);
            }
        }
        // Check session
        for (int i = 0; i < FishingEventConstants.SessionEndsClaimed.Length; i++) {
            if (rvName.Equals(FishingEventConstants.SessionEndsClaimed[i])) {
                ClaimMoney(FishingEventConstants.RVMultiplier[i]);
            }
        }
        for (int i = 0; i < FishingEventConstants.GamePlayReward.Length; i++) {
            if (rvName.Equals(FishingEventConstants.GamePlayReward[i])) {
                mainMenuUI.gameplayButtons[i].ShowReward(true);
                MonoBehaviourSingleton<CommonCapsule>.Instance.SendEvent(FishingEventConstants.EventRVFreeUpgradeGameplay[i]);
                DoUpgrade(i);
            }
        }
    }

    /// <summary>
    /// Resets every saved field to a fresh-game state; Start and TesResetProgress both call it, and
    /// the money value is re-initialised with the print limit after being set.
    /// </summary>
    public void InitializeSaveDataToDefaultValues() {
        saveData.rateUsVersion = "";
        saveData.userMoney.SetNumber(gameData.startingPlayerMoney); ;
        saveData.gameLevel[(int)GameplayButton.DEPTH] = 0;
        saveData.gameLevel[(int)GameplayButton.FISH] = 0;
        saveData.gameLevel[(int)GameplayButton.OFFLINE] = 0;
        for (int i = 0; i < saveData.collectedFishCount.Length; i++)
        {
            saveData.collectedFishCount[i] = 0;
        }
        for (int i = 0; i < saveData.collectedFishTypeEventSent.Length; i++) {
            saveData.collectedFishTypeEventSent[i] = false;
        }
        for (int i = 0; i < saveData.bonusReachedEventSent.Length; i++) {
            saveData.bonusReachedEventSent[i] = false;
        }
        saveData.totalCollectedFish = 0;
        saveData.firstLogin = System.DateTime.MinValue;
        saveData.lastLogin = System.DateTime.MinValue;
        saveData.lastLoginEventSent = System.DateTime.MinValue;
		saveData.userMoney.Init(mainMenuMoneyExponentNumberPrintLimit); //People with 1e10 dollars is a little weird
    }

    #region OnApplicationPause
    /* 
     * IMPORTANT DETAIL: In mobile, when the game resumes from being paused, first OnApplicationFocus(TRUE)
     * is called and then OnApplicationPause (FALSE). This means that if we display ads when the game is paused,
     * they will appear first and then the game will lock the player until they view the ads!
     * 
     * For this, best practice is to show ads only when the game is un-paused!
     */
    public void OnApplicationPause(bool pause)
    {
        // In the None state setup has not reached the menu yet, so pausing writes nothing and
        // resuming reads nothing; resuming only reloads, and the offline claim itself is raised by
        // LoadingDone.
        if (boardState != BoardState.None)
        {
            if (pause)
            { //Paused
                Save();
            }
            else
            {//Resumed
                Load();
            }
        }
    }
    #endregion

    public int GetTotalFishTypes() {
        // One type per rarity entry per section; for example 3 entries in fishGenerationValues and
        // 4 sections give 12 types.
        return gameData.fishGenerationValues.Length * gameData.totalFishSections;
    }

    public void SetTexturesFromGameData()
    {
        // The hook prefab and both bar backgrounds are optional in game data, but a boat is always
        // instantiated and placed under gameObjects.
        if (gameData.hookPrefab != null)
        {
            hook.ChangePrefab(gameData.hookPrefab);
        }
        boatPrefab = Instantiate<Fishing_BoatPrefab>(gameData.boatPrefab);
        boatPrefab.transform.SetParent(gameObjects.transform);
        boatPrefab.transform.localScale = Vector3.one;
        boatPrefab.transform.localPosition = gameData.boatPosition;
        if (gameData.topBarBackgroundPrefab != null)
        {
            topBarBackgroundPrefab = Instantiate<GameObject>(gameData.topBarBackgroundPrefab);
            topBarBackgroundPrefab.transform.parent = topUIContainer.transform;
            topBarBackgroundPrefab.transform.localScale = Vector3.one;
            topBarBackgroundPrefab.transform.localPosition = gameData.topBarBackgroundPosition;
        }
        if (gameData.bottomBarBackgroundPrefab != null) {
            bottomBarBackgroundPrefab = Instantiate<GameObject>(gameData.bottomBarBackgroundPrefab);
            bottomBarBackgroundPrefab.transform.parent = bottomUIContainer.transform;
            bottomBarBackgroundPrefab.transform.localScale = Vector3.one;
            bottomBarBackgroundPrefab.transform.localPosition = gameData.bottomBarBackgroundPosition;
        }
        mainMenuUI.SetTexturesFromGameData();
    }

    // Called only at the beginning of the game
    public void CreateCountedFishList() {
        // Builds a pool of gameMaxFish inactive counted-fish objects up front; ShowFishCounting
        // later activates the first idle one for each fish counted.
        for (int i = 0; i < gameData.gameMaxFish; i++) {
            Fishing_CountedFish countedFishObject = Instantiate<Fishing_CountedFish>(countedFishPrefab);
            countedFishObject.gameObject.SetActive(false);
            countedFishObject.transform.SetParent(countedFishParent.transform);
            countedFishObject.transform.localScale = Vector3.one;
            countedFishObject.transform.localPosition = Vector3.zero;
            countedFishObject.countedText.color = gameData.activeDarkTextColor;
            countedFishes.Add(countedFishObject);
        }
    }

    // Call only once, at the beggining of the game
	public void CalculateFishValues()
	{
        // Walks every type in order, cycling the rarity index and multiplying the base value by
        // fishValueIncrment each time the rarity wraps to 0. With start 10, increment 2 and rare
        // multipliers 1, 2, 5, types 0 to 5 are worth 10, 20, 50, 20, 40, 100.
        int totalFishTypes = gameData.fishGenerationValues.Length * gameData.totalFishSections;
        currentFishRare = 0;
        currentFishValue.SetNumber(gameData.fishValueStart);
		for (int i = 0; i < totalFishTypes; i++) {
            // fishValues keeps the value before bonus; the gallery text gets the value after
            // fishBonusMultiplier, matching what GetFishValue pays out.
            tempFishValue.SetWithExponentNumber(currentFishValue);;
			tempFishValue.Multiply(GetRareMultiplier(currentFishRare));
            // Save fish value without bonus
            fishValues[i] = new ExponentNumber();
            fishValues[i].SetWithExponentNumber(tempFishValue);
            // Apply fish bonus...
            tempFishValue.Multiply(fishBonusMultiplier[i]);
            // value text;
            fishGalleryUI.SetFishValues(i, tempFishValue.GetString(gameData.dollarSymbol));
            // New value
            currentFishRare = (currentFishRare + 1) % gameData.fishGenerationValues.Length;
            // Just multiplies on index 0, meaning the first of each fish section
            float increment =  (currentFishRare == 0) ? gameData.fishValueIncrment : 1;
            currentFishValue.Multiply(increment);
		}
	}

	// Note that the gallery can switch in between fish valuesType. 
	// Having a 0 means it's the first of the three in a section
    public void CalculateFishBonus() {
        int totalFishTypes = gameData.fishGenerationValues.Length * gameData.totalFishSections;
        for (int i = 0; i < totalFishTypes; i++) {
            CalculateFishBonusForFishType(i);
        }
    }

    public void CalculateFishBonusForFishType(int fishType) {
        // Thresholds consume the catch count cumulatively. With fishCaughtBonus 10 and 20 and 35
        // catches: 35 minus 10 leaves 25 (bonus 1), 25 minus 20 leaves 5 (bonus 2), and the loop
        // ends with multiplier 1 plus twice fishBonusIncrement.
        int temp = saveData.collectedFishCount[fishType];
        int i = 0;
        float totalMultiplier = 1;
        while (i < gameData.fishCaughtBonus.Length && temp >= gameData.fishCaughtBonus[i]) {
            temp -= gameData.fishCaughtBonus[i];
            i++;
            totalMultiplier += gameData.fishBonusIncrement;
        }
        fishBonus[fishType] = i;
        fishBonusMultiplier[fishType] = totalMultiplier;
    }

    public void UpdateMainMenuUI() {
        mainMenuMoney.text = saveData.userMoney.GetString(gameData.dollarSymbol);
        UpdateButtonUI();
    }

    public void UpdateButtonUI() {

        // Costs are recalculated first because UpdateGameplayButtonUI compares the balance against
        // nextLevelCost.
        CalculateButtonCostForLevel((int)GameplayButton.FISH);
        CalculateButtonCostForLevel((int)GameplayButton.DEPTH);
        CalculateButtonCostForLevel((int)GameplayButton.OFFLINE);

        // Fish capacity grows by one per level; depth grows by depthPerLevel per level and is
        // clamped to gameMaxDepth.
        userMaxFish = gameData.startingFishAmount + saveData.gameLevel[(int)GameplayButton.FISH];
        userMaxDepth = gameData.startingDepth + saveData.gameLevel[(int)GameplayButton.DEPTH] * gameData.depthPerLevel;
        // Clamp user depth
        userMaxDepth = Mathf.Min(gameMaxDepth, userMaxDepth);
        // Calculate user offline earnings
        offlineEarnings.SetNumber(CalculateOfflineEarningsForLevel(saveData.gameLevel[(int)GameplayButton.OFFLINE]));

        // Now, update the UI of the buttons
        ClearMainMenuRewardedButtons();
        string fish = Singleton<LocalizationManager>.Instance.GetTextData("fish").value;
        UpdateGameplayButtonUI((int)GameplayButton.FISH, string.Format("{0} {1}", userMaxFish.ToString(), fish));
        UpdateGameplayButtonUI((int)GameplayButton.DEPTH, string.Format("{0}m", userMaxDepth.ToString()));
        UpdateGameplayButtonUI((int)GameplayButton.OFFLINE, string.Format("{0}/min", offlineEarnings.GetString(gameData.dollarSymbol)));

        // Extra - Check if need to display a rewarded ad icon
        if (rewardedVideoAvailableFlag && randomGenerator.Random() < rewardPercentage) {
            int randomButtonValue = (int)Mathf.Floor(randomGenerator.Random() * mainMenuUI.gameplayButtons.Length);
            if (mainMenuUI.gameplayButtons[randomButtonValue].GetComponent<Button>().interactable) {
                mainMenuUI.gameplayButtons[randomButtonValue].ShowReward(true);
            }
        }
    }

    // Internal calls to update each gameplay button
    public void UpdateGameplayButtonUI(int gameplayButtonIndex, string textString) {
        
        // isMax is true while the level is still below its cap; at the cap the cost text reads
        // MAX.
        bool isMax = saveData.gameLevel[gameplayButtonIndex] < gameData.maxLevel[gameplayButtonIndex];
        mainMenuUI.gameplayButtons[gameplayButtonIndex].cost.text = (isMax) ? nextLevelCost[gameplayButtonIndex].GetString(gameData.dollarSymbol) : "MAX";
        mainMenuUI.gameplayButtons[gameplayButtonIndex].value.text = textString;
        // A button is pressable only when the balance covers the next cost and the level is below
        // its cap; both operands are evaluated because of the single ampersand.
        mainMenuUI.gameplayButtons[gameplayButtonIndex].SetInteractable(saveData.userMoney.GreaterOrEqualThan(nextLevelCost[gameplayButtonIndex]) & isMax, gameData.inactiveTextColor);
    }

    public void ClearMainMenuRewardedButtons() {
        for (int i = 0; i < mainMenuUI.gameplayButtons.Length; i++)
        {
            mainMenuUI.gameplayButtons[i].ShowReward(false);
        }
    }

    public void CalculateButtonCostForLevel(int gameplayButtonIndex)
    {
		ExponentNumber exponentNumber = nextLevelCost [gameplayButtonIndex];
        int currentLevel = saveData.gameLevel[gameplayButtonIndex];
        // Cost is startingCost times costIncreasePerLevel once per level reached; starting cost 10
        // with increase 1.5 at level 3 gives 10 × 1.5 × 1.5 × 1.5 = 33.75.
        exponentNumber.SetNumber(gameData.startingCost);
        for (int i = 1; i <= currentLevel; i++)
        {
            exponentNumber.Multiply(gameData.costIncreasePerLevel);
        }
    }

    public int CalculateOfflineEarningsForLevel(int level)
    {
        // Each level multiplies the per-minute earnings and rounds up; start 5 with increase 1.5
        // gives 8 at level 1 and 12 at level 2, and the result is truncated to an int.
        float amount = gameData.startingOffline;
        for (int i = 1; i <= level; i++)
        {
            amount = Mathf.Ceil(amount * gameData.offlineEarningsIncreasePerLevel);
        }
        return (int)amount;
    }

    public void SetBoardState(BoardState newBoardState)
    {
        // Gallery
        if (newBoardState != boardState) {
            if (boardState == BoardState.Gallery) {
                MonoBehaviourSingleton<CommonCapsule>.Instance.ShowBanner();
            }
            boardState = newBoardState;
        }
        if (boardState == BoardState.ReadyToPlay)
        {
            tapToFish.SetActive(true);
        }
        else
        {
            tapToFish.SetActive(false);
        }
        if (boardState == BoardState.None)
        {
            mainMenuUI.gameObject.SetActive(false);
        }
        if (boardState == BoardState.ReadyToPlay)
        {
            // Returning to the menu refreshes money and buttons, stops all motion, puts the depth
            // and both containers back at the surface and hides every overlay panel.
            UpdateMainMenuUI();
            MonoBehaviourSingleton<CommonCapsule>.Instance.CheckInternetConnection();
            currentSpeed = 0f;
            acceleration = 0f;
            currentDepth = 0;
            backgroundManager.SetWaterToDefaultColor();
            gameObjects.transform.localPosition = Vector3.zero;
            gamePanels.transform.localPosition = Vector3.zero;
            mainMenuUI.gameObject.SetActive(true);
            inGameUI.SetActive(false);
            optionsMenuUI.gameObject.SetActive(false);
            fishGalleryUI.gameObject.SetActive(false);
            rateUsUI.SetActive(false);
        }
        if (boardState == BoardState.Counting)
        {
            inGameUI.SetActive(false);
            countingUI.SetActive(true);
            countingMoneyTotalText.text = "";
            countingMoneyPerfishText.text = "";

            // The hook is reset when counting begins, after DropFish has released the caught fish.
            hook.Reset();
        }
        if (boardState == BoardState.Claim)
        {
            MonoBehaviourSingleton<CommonCapsule>.Instance.CheckInternetConnection();
            countingUI.SetActive(false);
            claimPopup.gameObject.SetActive(true);
            // Roughly one claim in four offers the rewarded-video option on the popup; the same
            // roll is used for the offline popup.
            bool showReward = randomGenerator.Random() < 0.25f;
            claimPopup.ShowClaimMoneyManager(claimMoney.GetString(gameData.dollarSymbol), showReward);
            // Fish are repositioned while the claim popup is up, so the next dive starts with a
            // fresh layout.
            ResetAllFishPositions();
        }
        if ((boardState == BoardState.GoingDown) || (boardState == BoardState.Collecting) || (boardState == BoardState.GoingUp))
        {
            currentSpeed = 0;
            acceleration = gameData.acceleration;
            // accelerationChange grows linearly with how much of the game depth is unlocked; min 1
            // and max 5 with userMaxDepth 50 of gameMaxDepth 100 gives (5 − 1) × 0.5 + 1 = 3.
            accelerationChange = ((gameData.accelerationMaxChange - gameData.accelerationMinChange) * (userMaxDepth / gameMaxDepth)) + gameData.accelerationMinChange;
        }
        if (boardState == BoardState.Gallery) {
            MonoBehaviourSingleton<CommonCapsule>.Instance.HideBanner();
            mainMenuUI.gameObject.SetActive(false);
            fishGalleryUI.gameObject.SetActive(true);
            fishGalleryUI.UpdateText();
        }
        if (boardState == BoardState.Offline) {
            offlineUI.gameObject.SetActive(true);
            bool showReward = randomGenerator.Random() < 0.25f;
            offlineUI.ShowClaimMoneyManager(claimMoney.GetString(gameData.dollarSymbol), showReward);
        }
        if (boardState == BoardState.Options) {
            optionsMenuUI.gameObject.SetActive(true);
        }
        if (boardState == BoardState.GoingUp) {
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("Reel");
        }
        if (boardState == BoardState.RateUs) {
            rateUsUI.SetActive(true);
        }
        // Set frame rate to 60 until reaches the top
        if (boardState == BoardState.Collecting) {
            // Frame rate is held at 60 only while Collecting; -1 hands control back to the
            // platform default in every other state.
            Application.targetFrameRate = 60;
        }
        else {
            Application.targetFrameRate = -1;
        }
        // Send event
        if (OnBoardStateChange != null) {
            OnBoardStateChange(boardState);
        }
    }

    void Update()
	{
        // After an interstitial, the tap prompt stays hidden until interstitialDelayTime of real
        // time has passed, and the flag clears once it has.
        if (interstitialCalled) {
            float currentTime = Time.realtimeSinceStartup;
            bool canCall = (currentTime - interstitialCalledTime) > interstitialDelayTime;
            tapToFish.SetActive(canCall);
            interstitialCalled = !canCall;

        }
	}

	void LateUpdate()
	{
        // These bounds are refreshed every frame because IsFishViewable reads them to cull fish.
        halfScreenHeight = Screen.height / 2f;
        rt = GetComponent<RectTransform>();
        cameraHeight = rt.rect.height + halfScreenHeight;
        if (boardState == BoardState.GoingDown)
        {
            // Accelerates toward goingDownSpeed, and the step is cut so the dive stops exactly at
            // userMaxDepth; with depth 48, max 50 and a step of 3, only 2 is applied.
            float diffY = ChangeSpeed(gameData.goingDownSpeed);
            diffY = Mathf.Min(diffY, userMaxDepth - currentDepth);
            TranslateAboveWaterObjects(diffY);
            //Keep the game running until we are at the end of the level
            if (currentDepth >= userMaxDepth)
            {
                currentDepth = userMaxDepth;
                SetBoardState(BoardState.Collecting);
            }

        }
        else if (boardState == BoardState.Collecting)
        {
            // A negative target speed moves the hook back up; the step is limited to -currentDepth
            // so depth cannot pass the surface.
            float diffY = ChangeSpeed(-thisDevicesCollectingSpeed);
            diffY = Mathf.Max(diffY, -currentDepth);
            TranslateAboveWaterObjects(diffY);

            if (currentDepth <= 0)
            {
                // The counting time is split across the caught fish, so 1 second with 4 fish
                // spaces them 0.25 seconds apart; at least 1 is used to keep an empty catch from
                // dividing by zero.
                fishCountingTimeTemp = fishCountingTime / Mathf.Max(1, collectedFish.Count);
                SetBoardState(BoardState.Counting);
                DropFish();
            }

            // Notice that if the user collects all fish, not frame is lost!!
            if (currentFish >= userMaxFish)
            {
                //Go back up
                SetBoardState(BoardState.GoingUp);
            }
        }
        else if (boardState == BoardState.GoingUp)
        {
            // Reeling up after a full catch uses goingUpSpeed instead of the collecting speed,
            // with the same surface clamp.
            float diffY = ChangeSpeed(-gameData.goingUpSpeed);
            diffY = Mathf.Max(diffY, -currentDepth);
            TranslateAboveWaterObjects(diffY);

            if (currentDepth <= 0)
            {
                fishCountingTimeTemp = fishCountingTime / collectedFish.Count;
                SetBoardState(BoardState.Counting);
                DropFish();
            }
        }
        else if (boardState == BoardState.Counting)
        {
            // Each time the per-fish interval elapses one fish is dequeued and its value added; an
            // empty queue sends the catch events and opens the claim popup.
            if (fishCountingTimer > fishCountingTimeTemp)
            {
                if (collectedFishType.Count == 0)
                {
                    SendFishCollectedEvents();
                    SetBoardState(BoardState.Claim);
                }
                else
                {
                    Vector2 fishtype = collectedFishType.Dequeue();
                    // Reads the value with the current bonus, so it must stay before the count
                    // increment below.
                    GetFishValue((int)fishtype.x, tempExponentNumber);
                    claimMoney.AddWithExponent(tempExponentNumber.GetNumber(), tempExponentNumber.GetExponent());
                    countingMoneyTotalText.text = "+" + claimMoney.GetString(gameData.dollarSymbol);
                    string valueString = tempExponentNumber.GetString(gameData.dollarSymbol);
                    string countedValue = valueString + " " + GetSpecialText((int)fishtype.y);
                    ShowFishCounting((int)fishtype.x, countedValue);
                    // Show notification symbol?
                    saveData.showNotification = (saveData.showNotification || saveData.collectedFishCount[(int)fishtype.x] == 0);
                    // The first catch of a type lights the gallery notification; the count rises
                    // afterwards and the bonus is recomputed, so later fish of the same type in
                    // this batch pay the new multiplier.
                    ShowNotificationSymbol();
                    saveData.collectedFishCount[(int)fishtype.x]++;
                    CalculateFishBonusForFishType((int)fishtype.x);
                    // Gallery values
                    fishGalleryUI.UpdateFishCaught((int)fishtype.x, valueString);
                    // Play sound
                    MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("Swish");
                    // Reset timer
                    fishCountingTimer = 0;
                }
            }
            else
            {
                fishCountingTimer += Time.deltaTime;
            }
        }
    }
    #endregion

    #region . Utils .
    public float ChangeSpeed(float targetSpeed)
    {
        // Speed moves toward the target by acceleration per second while acceleration itself keeps
        // growing by accelerationChange, so the motion speeds up over a dive; the return value is
        // this frame's displacement.
        currentSpeed = Mathf.MoveTowards(currentSpeed, targetSpeed, acceleration * Time.deltaTime);
        acceleration += accelerationChange * Time.deltaTime;
        return currentSpeed * Time.deltaTime;
    }

    public void DropFish()
    {
        // Moves every caught fish into collectedFishType as a type and rarity pair, then lets each
        // fish play its own drop.
        while (collectedFish.Count > 0)
        {
            Fishing_Fish fish = collectedFish.Dequeue();
            collectedFishType.Enqueue (new Vector2((float)fish.fishType, (float)fish.rareType));
            fish.DropFish();
        }
    }

    // Used when calculating fish when counted and so on. DO NOT CALL OFTEN!!
    public void GetFishValue(int fishType, ExponentNumber exponentNumber)
    {
        // Writes into the caller's object: the stored base value times the type's current bonus
        // multiplier.
        exponentNumber.SetWithExponentNumber(fishValues[fishType]);
        exponentNumber.Multiply(fishBonusMultiplier[fishType]);
    }

    public void ShowFishCounting(int fishType, string countedValue)
    {
        // Uses the first inactive pooled object; when every pooled object is still animating, this
        // fish is counted without being shown.
        for (int i = 0; i < countedFishes.Count; i++) {
            if (!countedFishes[i].isActiveAndEnabled) {
                countedFishes[i].AnimationStart(this);
                countedFishes[i].SetFishTexture(MonoBehaviourSingleton<Fishing_GameManager>.Instance.GetFishTexture(fishType));
                countedFishes[i].SetCountedValue(countedValue);
                break;
            }
        }
    }

    public void InitGenerateFish() {
        // Must run before a batch of GenerateFishes calls so generation starts at type 0 with
        // rarity 0.
        currentFishCounter = 0;
        currentFishType = 0;
        currentFishRare = 0;
    }

	public void GenerateFishes()
	{
        Fishing_Fish fish;
        // Each call creates one fish of the current type; special rarities use the special prefab.
        if (gameData.fishGenerationValues[currentFishRare].specialFish) {
            fish = Instantiate(gameData.fishSpecialPrefab);
        }
        else {
            fish = Instantiate(gameData.fishPrefab);
        }

        // Link
        fish.SetHookConnector(hook.gameObject, this);
        SpriteRenderer fishSprite = fish.fishSprite.GetComponent<SpriteRenderer>();

        // Now, the material. This is always the same for the same type
        if (currentFishCounter == 0) {
            // A new material is made when a type's first fish is created, and later fish of that
            // type share it and its texture.
            currentFishMaterial = new Material(fishSprite.material);
            currentFishTexture = MonoBehaviourSingleton<Fishing_GameManager>.Instance.GetFishTexture(currentFishType);
        }

        // PERFORMANCE: This is the way to go, instead of using fishSprite.sprite which makes a copy of each gameobject!
        fishSprite.material = currentFishMaterial;
        fishSprite.material.SetTexture("_MainTex", currentFishTexture);
        fishSprite.material.SetTexture("_SecondaryTexture", currentFishTexture);
        fishSprite.material.SetFloat("_Alpha", 1);

        // Default stuff
        fish.transform.SetParent(fishesContainer.transform);
		fish.transform.localScale = currentFishScale;
		fish.Reset();
		// Integer division maps the type to its section; with 3 rarities, type 7 is in section 2.
		int fishSection = (int)Mathf.Floor(currentFishType / gameData.fishGenerationValues.Length);
		fish.SetFishType(fishSection, currentFishType, currentFishRare);
		fishes.Add(fish);
		// Increment counters
		currentFishCounter++;
		currentFishTotal++;
		// After totalFishTypesPerSection fish of a type the next type begins and the rarity
		// cycles; from changeSizeStartingFishType on, each new type either copies the previous
		// size or draws a new one.
		if (currentFishCounter >= gameData.fishGenerationValues[currentFishRare].totalFishTypesPerSection)
		{
			currentFishType++;
			currentFishRare = (currentFishRare + 1) % gameData.fishGenerationValues.Length;
			currentFishCounter = 0;
			if (currentFishType >= gameData.changeSizeStartingFishType) {
                if (gameData.fishGenerationValues[currentFishRare].sameSizeAsPreviousFish && currentFishType > 0) {
                    fishSizes[currentFishType] = fishSizes[currentFishType - 1];
                }
                else {
                    fishSizes[currentFishType] = GetRandomFishSize();
                }
                currentFishScale = new Vector3(fishSizes[currentFishType], fishSizes[currentFishType], 1);
			}
		}
    }

    public float GetRandomFishSize() {
        float min = gameData.fishGenerationValues[currentFishRare].minSize;
        float max = gameData.fishGenerationValues[currentFishRare].maxSize;
        float step = gameData.sizeStep;
        // Sizes fall on whole steps above min; min 1, max 2 and step 0.25 give total 4, so
        // Floor(random × 4) steps of 0.25 are added to 1.
        float total = Mathf.Floor((max - min) / step);
        return Mathf.Floor(randomGenerator.Random() * total) * step + min;
    }

    public float GetRareMultiplier(int rareType)
	{
		return gameData.fishGenerationValues[rareType].fishValueMultiplier;
	}

    public ExponentNumber GetFishValue(int fishType)
    {
        return fishValues[fishType];
    }
    #endregion

    #region . Game Play .

    public void TranslateAboveWaterObjects(float diffY)
    {
        // Depth is clamped to the game limit, and both containers move together so the world and
        // panels scroll as one.
        currentDepth += diffY;
        currentDepth = Mathf.Clamp(currentDepth, 0f, gameMaxDepth);
        Vector3 position = gameObjects.transform.localPosition;
        position.y = currentDepth * gameData.translateMultiplier;
        gameObjects.transform.localPosition = position;
        gamePanels.transform.localPosition = position;
		backgroundManager.TranslateBackgroundTiles(currentDepth, diffY * gameData.translateMultiplier);
    }

    public void ResetAllFishPositions()
    {
        // Gives every generated fish a new position through its own SetNewFishPosition.
        for (int i = 0; i < fishes.Count; i++)
        {
            fishes[i].SetNewFishPosition();
        }
    }

    [ContextMenu("StartFishing")]
    public void StartFishing()
    {
        // Starts only from the menu and, after an interstitial, only once the same delay Update
        // waits for has passed.
        if (boardState == BoardState.ReadyToPlay) {
            if (!interstitialCalled || (interstitialCalled && (Time.realtimeSinceStartup - interstitialCalledTime) > interstitialDelayTime))
            {
                currentDepth = 0;
                SetBoardState(BoardState.GoingDown);
                currentFish = 0;
                mainMenuUI.gameObject.SetActive(false);
                inGameUI.SetActive(true);
                claimMoney.SetNumber(0);
                inGameFishCount.text = string.Format("{0}/{1}", currentFish, userMaxFish);
                MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("Splash");
                // Send event
                MonoBehaviourSingleton<CommonCapsule>.Instance.SendEvent("Fishing_Session");
            }
        }
    }

    public void CollectedFish(Fishing_Fish fish)
    {
        // Counts the catch in the lifetime total and this dive's total, and shows the fish's
        // current value on the hook.
        saveData.totalCollectedFish++;
        currentFish++;
        inGameFishCount.text = string.Format("{0}/{1}", currentFish, userMaxFish);
        collectedFish.Enqueue(fish);
        GetFishValue(fish.fishType, tempExponentNumber);
        string special = string.Format("{0} {1}", tempExponentNumber.GetString(gameData.dollarSymbol), GetSpecialText(fish.rareType));
        hook.ShowSpecialText(special);
        // Rarity 0 plays the common sound; any other rarity plays the rare sound.
        if (fish.rareType == 0)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("Bubbles");
        }
        else
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("Rare");
        }
        // Reaching capacity switches to the faster reel-up immediately.
        if (currentFish >= userMaxFish)
        {
            SetBoardState(BoardState.GoingUp);
        }
    }

    // Called once, when ready to count the fish - first time we switch to the state BoardState.Counting!
    public void SendFishCollectedEvents() {
        // Sends each "same type" milestone once: a best count of 25 exceeds 0, 10 and 20, so
        // milestones 0, 10 and 20 are sent and marked.
        int fishSameTypeEventMultiple = 10;
        // Calculate maximum amount of fish of the same type caught
        int maxAmountOfSameFish = 0;
        for (int i = 0; i < saveData.collectedFishCount.Length; i++) {
            if (maxAmountOfSameFish < saveData.collectedFishCount[i]) {
                maxAmountOfSameFish = saveData.collectedFishCount[i];
            }
        }
        // Down check it's been sent and create event
        for (int i = 0; i < saveData.collectedFishTypeEventSent.Length; i++) {
            if (( maxAmountOfSameFish > (i * fishSameTypeEventMultiple) ) && (!saveData.collectedFishTypeEventSent[i])) {
                saveData.collectedFishTypeEventSent[i] = true;
                string eventString = "Caught_Fish_Same_Type_" + Mathf.Floor(i * fishSameTypeEventMultiple).ToString();
                MonoBehaviourSingleton<CommonCapsule>.Instance.SendEvent(eventString);
            }
        }
        // Maximum bonus reached?
        int maxBonus = 0;
        for (int i = 0; i < fishBonus.Length; i++) {
            if (fishBonus[i] > maxBonus) {
                maxBonus = fishBonus[i];
            }
        }
        // Send those events missing that have not been sent
        int eventBonusSentTotalElements = Mathf.Min(gameData.fishCaughtBonus.Length, saveData.bonusReachedEventSent.Length);
        for (int i = 0; i < eventBonusSentTotalElements; i++) {
            if (maxBonus > i) {
                if (!saveData.bonusReachedEventSent[i]) {
                    saveData.bonusReachedEventSent[i] = true;
                    string eventString = "Fish_Bonus_Reached_" + gameData.fishCaughtBonus[i];
                    MonoBehaviourSingleton<CommonCapsule>.Instance.SendEvent(eventString);
                }
            }
        }
    }

    public string GetSpecialText(int fishRare)
    {
		return gameData.fishGenerationValues [fishRare].specialFishText;
    }

    // OFFLINE - How much did the user want to claim?
    public void ClaimOfflineMoney(int multiplier) {
        // Multiplier 1 pays straight away; any other value plays the rewarded video for that
        // multiplier, and payment arrives through OnRVRewardReceived.
        if (multiplier == 1) {
            ClaimMoney(multiplier);
        }
        else {
            ShowSessionEndAds(multiplier == 1, FishingEventConstants.OfflineClaimed[multiplier-1]);
        }
        MonoBehaviourSingleton<CommonCapsule>.Instance.SendEvent(FishingEventConstants.EventClaimOffline[multiplier-1]);

    }

    // USER IN SESSION - How much did the user want to claim?
    public void ClaimSessionMoney(int multiplier)
    {
        if (multiplier == 1)
        {
            ClaimMoney(multiplier);
        }
        // An interstitial is due after fishingCounterRateUs claims on every session count
        // divisible by showAdEveryXSessions, that is, every third session by default.
        bool showInterstitialAd = (fishingCounter >= fishingCounterRateUs) && ((fishingSessions % showAdEveryXSessions) == 0);
        if ((multiplier > 1) || showInterstitialAd)
        {
            // With multiplier 1 this shows an interstitial after the money is already paid; above
            // 1 it plays the rewarded video that pays later.
            ShowSessionEndAds(multiplier == 1, FishingEventConstants.SessionEndsClaimed[multiplier - 1]);
        }
        MonoBehaviourSingleton<CommonCapsule>.Instance.SendEvent(FishingEventConstants.EventClaimSessionEnd[multiplier - 1]);
        fishingSessions++;
    }

    public void ShowSessionEndAds(bool interstitial, string addID) {
        // interstitialCalled is true only when the interstitial actually showed, which is what
        // makes Update and StartFishing enforce the delay.
        interstitialCalled = false;
        if (interstitial)
        {
            interstitialCalledTime = Time.realtimeSinceStartup;
            interstitialCalled = MonoBehaviourSingleton<CommonCapsule>.Instance.ShowInterstitial();
        }
        else
        {
            MonoBehaviourSingleton<CommonCapsule>.Instance.ShowRV(addID);
        }
    }

    public void ClaimMoney(int multiplier)
    {
        // Scales this dive's or offline total by the multiplier, adds it to the balance, closes
        // both popups and returns to the menu.
        claimMoney.Multiply(multiplier);
        saveData.userMoney.AddWithExponent(claimMoney.GetNumber(), claimMoney.GetExponent());
        claimPopup.gameObject.SetActive(false);
        offlineUI.gameObject.SetActive(false);
        SetBoardState(BoardState.ReadyToPlay);
        // First time rate us
        fishingCounter++;
        // The rate prompt appears at most once per app version, after fishingCounterRateUs claims.
        if ((fishingCounter >= fishingCounterRateUs) && (Application.version != saveData.rateUsVersion)) {
            
            GoToRateUs();
            saveData.rateUsVersion = Application.version;
        }
        MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("Coins");
        // Saved after every claim so the new balance survives a quit.
        Save();
    }

    #region . Viewer .
    public bool IsFishViewable(Fishing_Fish fish)
    {
        if (!cullOffscreenFish)
        {
            return true;
        }
        // The fish's y plus the container offset gives its position relative to the view; it
        // counts as visible between minus half the screen height and the panel height plus half
        // the screen height.
        float fishy = fish.transform.localPosition.y;
        float cameray = gameObjects.transform.localPosition.y;
        float diff = fishy + cameray;
        if (diff > -halfScreenHeight && diff < cameraHeight)
        {
            return true;
        }
        return false;
    }
    #endregion
	#endregion
	#region . UI Calls .

    // Upgrades and updates the value, invokes the animation, and hits Analytics!
    public void DoUpgrade(int gameplayButtonIndex) {
        // Raises the level without checking cost or cap, so callers do those checks; the reward
        // path skips payment.
        saveData.gameLevel[gameplayButtonIndex]++;
        GameplayButtonUpgradeComplete();
        // Send event
        MonoBehaviourSingleton<CommonCapsule>.Instance.SendEvent(FishingEventConstants.EventGameplayLevel[gameplayButtonIndex], "Level", saveData.gameLevel[gameplayButtonIndex].ToString());
    }

    public void UpgradeLevel(int gameplayButtonIndex)
    {
        ExponentNumber exponentNumber = nextLevelCost[gameplayButtonIndex];
        if (saveData.gameLevel[gameplayButtonIndex] < gameData.maxLevel[gameplayButtonIndex]) {
            // With the reward icon showing, the press plays a rewarded video instead of spending
            // money, and the upgrade comes from OnRVRewardReceived.
            if (mainMenuUI.gameplayButtons[gameplayButtonIndex].rewardText.activeSelf)
            {
                MonoBehaviourSingleton<CommonCapsule>.Instance.ShowRV(FishingEventConstants.GamePlayReward[gameplayButtonIndex]);
                return;
            }
            if (saveData.userMoney.GreaterOrEqualThan(exponentNumber)) {
                // Make sure to update interface before collecting playerMoney!!
                if (!mainMenuUI.gameplayButtons[gameplayButtonIndex].rewardText.activeSelf) {
                    saveData.userMoney.SubtractWithExponent(exponentNumber.GetNumber(), exponentNumber.GetExponent());
                }
                // Send event
                MonoBehaviourSingleton<CommonCapsule>.Instance.SendEvent(FishingEventConstants.EventUpgradeGameplay[gameplayButtonIndex]);
                DoUpgrade(gameplayButtonIndex);
            }
        }
    }

    // FISH AMOUNT
    public void UpgradeFishAmount()
    {
        UpgradeLevel((int)GameplayButton.FISH);
    }
    // DEPTH
    public void UpgradeDepth()
    {
        UpgradeLevel((int)GameplayButton.DEPTH);
    }
    // OFFLINE
    public void UpgradeOffline()
    {
        UpgradeLevel((int)GameplayButton.OFFLINE);
    }

    public void GameplayButtonUpgradeComplete()
    {
        // Refreshes costs and labels, plays the sound, saves, then clears reward icons, including
        // any the refresh just rolled.
        UpdateMainMenuUI();
        MonoBehaviourSingleton<SoundManager>.Instance.PlaySFX("Coin drop");
        Save();
        ClearMainMenuRewardedButtons();
    }

    public void GoToGallery() {
        // Opening the gallery acknowledges new catches, so the notification symbol goes back to
        // its idle form.
        saveData.showNotification = false;
        ShowNotificationSymbol();
        SetBoardState(BoardState.Gallery);
        MonoBehaviourSingleton<CommonCapsule>.Instance.SendEvent("Gallery_Opened");
    }

    public void GoToMainMenu() {
        SetBoardState(BoardState.ReadyToPlay);
    }

    public void GoToOptionsMenu() {
        SetBoardState(BoardState.Options);
    }

    public void GoToGooglePlayStoreRateUs() {
        // Opens the store details page for this app's identifier, then returns to the menu.
        Application.OpenURL("market://details?id=" + Application.identifier);
        GoToMainMenu();
    }

    public void GoToRateUs() {
        // Passes through ReadyToPlay first so the menu is refreshed and motion reset before the
        // rate panel opens over it.
        SetBoardState(BoardState.ReadyToPlay);
        SetBoardState(BoardState.RateUs);
    }

	public Vector4 GetNumCaughtData(int fishType)
	{
		// Packs gallery data: x is the catch count, y the catches past the last threshold reached,
		// z the next threshold (or the last one once all are passed), w the multiplier. With
		// thresholds 10 and 20 and 35 catches this gives 35, 5, 20.
		Vector4 returnValue = Vector4.zero;
		returnValue.x = saveData.collectedFishCount[fishType];
		returnValue.w = fishBonusMultiplier[fishType];
		int temp = (int)returnValue.x;
		for (int i = 0; i < fishBonus[fishType]; i++)
		{
			temp -= gameData.fishCaughtBonus[i];
		}
		returnValue.y = temp;
		int currentBonus = fishBonus[fishType];
		returnValue.z = (currentBonus < gameData.fishCaughtBonus.Length) ? gameData.fishCaughtBonus[currentBonus] : gameData.fishCaughtBonus[gameData.fishCaughtBonus.Length - 1];
		return returnValue;
    }

    public void ShowNotificationSymbol() {
        // Exactly one of the two symbols is active: index 1 when a notification is pending, index
        // 0 otherwise.
        notificationSymbol[0].SetActive(!saveData.showNotification);
        notificationSymbol[1].SetActive(saveData.showNotification);
    }

    #endregion
    #region . Save & Load .
    public void Save()
    {
        // The timestamp written here is what Load subtracts from the current time to get offline
        // minutes; File.Create overwrites the previous save.
        saveData.dateTime = System.DateTime.Now;
        FileStream file = File.Create(Application.persistentDataPath + saveGameFile);
        binaryFormatter.Serialize(file, saveData);
        file.Close();
    }
    public void Load()
    {
        offlineMinutes = 0;
        // offlineMinutes stays 0 when no file exists or the file cannot be read.
        if (File.Exists(Application.persistentDataPath + saveGameFile))
        {
            FileStream file = File.Open(Application.persistentDataPath + saveGameFile, FileMode.Open);
            try
            {
                saveData = (Fishing_SaveData)binaryFormatter.Deserialize(file);
            }
            catch (System.Runtime.Serialization.SerializationException)
            {
                // A save that cannot be read keeps the data in hand; the next save replaces it
                return;
            }
            finally
            {
                file.Close();
            }
            // The print limit is applied again because the deserialized money object replaces the
            // one set up by the defaults.
            saveData.userMoney.Init(mainMenuMoneyExponentNumberPrintLimit);
            // No longer first time open since we have a save point
            saveData.firstLoad = false;
            // Update login & calculate time
            saveData.lastLogin = System.DateTime.Now;
            System.DateTime currentTime = System.DateTime.Now;
            // Offline time is capped at gameData.maxOfflineMinutes; a clock earlier than the save
            // time leaves it at 0.
            System.TimeSpan timeDifference = currentTime.Subtract(saveData.dateTime); // Do not use now because we save before
            if (timeDifference.TotalMinutes > 0)
            {
                offlineMinutes = Mathf.Min(gameData.maxOfflineMinutes, (float)timeDifference.TotalMinutes);
            }
        }
        else {
            // first open
            saveData.lastLogin = System.DateTime.Now;
            MonoBehaviourSingleton<CommonCapsule>.Instance.SendEvent("First_Open");
        }
    }

    public void LoadingDone()
	{
		// Offline earnings are per-minute earnings times minutes away; 12 per minute for 30
		// minutes claims 360, and only absences longer than minOfflineMinutes count.
		if (offlineMinutes > minOfflineMinutes && !saveData.firstLoad)
        {
            claimMoney.SetNumber(CalculateOfflineEarningsForLevel(saveData.gameLevel[(int)GameplayButton.OFFLINE]));
            claimMoney.Multiply(offlineMinutes);
            SetBoardState(BoardState.Offline);
        }
        // Never again...
        saveData.firstLoad = false;
    }


    #endregion
    #region Testing methods
    public void TestGiveMoney()
    {
        // Doubles the current balance and refreshes the menu.
        saveData.userMoney.Multiply(2);
        UpdateMainMenuUI();
    }
    public void TesResetProgress()
    {
        // Wipes progress in memory and recomputes bonuses and buttons; the file changes only on
        // the next Save.
        InitializeSaveDataToDefaultValues();
        CalculateFishBonus();
        UpdateMainMenuUI();
    }
    #endregion
}
