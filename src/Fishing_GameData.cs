/*
 * ScriptableObject asset, created from the Fishing menu, that collects a fishing game's tunable
 * settings in one place: background, hook and boat placement, art sets, fish generation, shop
 * costs, fishing speeds, fish sizes and values, gallery, sound, contact info and icons. Only
 * default values are set here; every field can be overridden per asset in the inspector.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Fishing/FishingGameData", order = 1)]
public class Fishing_GameData : ScriptableObject 
{
    public Vector3 backgroundScale = new Vector3(40, 40, 1);
    public Vector3 rockColorScale = Vector3.one;
    public bool hideAtStart = true;

    public int backgroundStartDepth = 5;
    /// <summary>
    /// Each channel is 8/255, about 0.031.
    /// </summary>
    public Vector3 backgroundColorScale = new Vector3(8f / 255f, 8f / 255f, 8f / 255f);
    public Fishing_HookPrefab hookPrefab;
    public Vector3 hookPosition;
    public Vector3 hookInGamePosition;
    public Color fishingLineColor;
    public Fishing_BoatPrefab boatPrefab;
    public Vector3 boatPosition;

    //Backgrounds
    public GameObject topBarBackgroundPrefab;
    public Vector3 topBarBackgroundPosition;
    public GameObject bottomBarBackgroundPrefab;
    public Vector3 bottomBarBackgroundPosition;


    [Header("Game data")]
    public LocalizationData localizationData;

    [Header("Background data")]
    public Sprite[] backgroundTextures;
    public Sprite[] rocks;
    public Sprite[] waves;
    public Color[] waterColors;

    [Header("Fish generation")]
    public Fishing_ObjectGeneration objectGeneration;
    public float minFishDepth;
    public bool randomizeEveryFish;

    /// <summary>
    /// One entry per generation group, using the FishGenerationValues layout.
    /// </summary>
    public FishGenerationValues[] fishGenerationValues;

    public Fishing_FishStrings fishStrings;

    //Shop
    [Header("Button costs")]
    public float startingCost = 100;
    public float costIncreasePerLevel = 1.25f;

    public int startingFishAmount = 3;

    public int startingDepth = 30;

    public int depthPerLevel = 10;

    public int startingOffline = 1;
    public float offlineEarningsIncreasePerLevel = 1.2f;
    /// <summary>
    /// 120 minutes is two hours.
    /// </summary>
    public int maxOfflineMinutes = 120;
    public int maxOfflineLevel = 50;

    public float startingPlayerMoney = 80;

    [Header("Fishing speed")]
    public float goingDownSpeed = 2f;
    public float collectingSpeed = 1f;
    public float goingUpSpeed = 2f;
    public float acceleration = 0.1f;
    public float accelerationMinChange = 0.1f;
    public float accelerationMaxChange = 0.1f;
    public float translateMultiplier = 100f;

    public float depthStartPerFishSection = 10;
    public float depthRangePerFishSection = 15;

    //Fish generation 
    public int totalFishSections = 2;
    public bool randomColors = true;


    [Header("Fish size")]
    public int changeSizeStartingFishType = 10;
    public float defaultSize = 0.5f;
    /// <summary>
    /// 0.125 is a quarter of the default size of 0.5, so four steps would double it.
    /// </summary>
    public float sizeStep = 0.125f;

    public int gameMaxFish = 50;
    /// <summary>
    /// Three entries, each 50 by default.
    /// </summary>
    public int[] maxLevel = new int[] { 50, 50, 50 };

    [Header("Fish values")]
    public int fishValueStart = 10;
    public float fishValueIncrment = 1.25f;

    /// <summary>
    /// Seven thresholds in ascending order by default, from 10 up to 999.
    /// </summary>
    public int[] fishCaughtBonus = new int[] { 10, 25, 50, 100, 250, 500, 999 };
    public float fishBonusIncrement = 0.25f;

    [Header("Fish movement speed")]
    public float maxSpeed = 1;
    public float minSpeed = 0.1f;

    /// <summary>
    /// Defaults to a newline, placing each bonus entry on its own line.
    /// </summary>
    public string fishGalleryNextBonusSeparator = "\n";

    [Header("Fishing fish")]
    public Fishing_Fish fishPrefab;
    public Fishing_Fish fishSpecialPrefab;


    [Header("Fishing Gallery")]
    public Fishing_FishGalleryIcon fishGalleryIconPrefab;
    public Color activeDarkTextColor;
    public Color activeLightTextColor;
    public Color inactiveTextColor;

    [Header("SFX")]
    public CommonSoundData soundData;


    [Header("Shared UI")]
    public string dollarSymbol = "$";
    [Header("Contact Us")]
    public string contactUsEmail;
    public string privacyPolicyURL;

    [Header("Misc")]
    public CommonVersionData versionData;
    public Sprite gameIcon;
    public Sprite androidIcon;
}
