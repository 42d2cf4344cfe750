/*
 * Drives the game's startup and owns the shared fish textures. Start builds the fish maker from
 * the board's game data and enters Loading. Update then moves from Loading to GenerateTextures
 * once minLoadingTime has passed, to GenerateFish once every texture exists, and to InGame after
 * the board's fish are generated. At that point the logo fades, and its animation callback reaches
 * LoadingDone, which hides the loading UI. SetGameState does each state's entry work once, because
 * it ignores a request for the state already set. Texture generation either reads cached PNGs from
 * persistentDataPath or renders new ones through the fish maker.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class Fishing_GameManager : Common_GameManager<Fishing_GameManager>
{
    public GameState gameState;
    public Fishing_FishMaker fishMaker;
    public float minLoadingTime = 1f;
    public float textureGenerationTime = 0.25f;
    public float currentTime;
    public GameObject loadingUI;
    public Text loadingText;
    public Text loadingTextShadow;
    public Text versionText;
    public Fishing_BoardManager boardManager;
    public enum GameState
    {
        None,
        Loading,
        GenerateTextures,
        GenerateFish,
        Test,
        InGame,
        FishMaker,
    }
    /// <summary>
    /// Seeded with a fixed value in Awake. It is drawn from only when gameData.randomColors is set,
    /// once for each texture that is rendered rather than loaded from disk.
    /// </summary>
    private RandomManager fishRandom = new RandomManager();
    [Header("Fish texture generation")]
    public Texture2D[] fishTextures;
    public int currentTexture;
    public bool saveFishesLocally = true;
    public bool loadFishesLocally = false;
    public bool showLoadingScreen = true;
    public bool showLoadingText = true;
    public Fishing_Logo telteTiaLogo;

    protected override void Awake()
    {
        base.Awake();

        // A cached first texture means fish were rendered on an earlier run, so the percentage
        // text is hidden. The loading screen itself still follows showLoadingScreen.
        if (File.Exists(Application.persistentDataPath + "/fish0.png"))
        {
            showLoadingText = false;
        }

        loadingUI.SetActive(showLoadingScreen);
        loadingTextShadow.gameObject.SetActive(showLoadingText);
        loadingText.gameObject.SetActive(showLoadingText);
        loadingTextShadow.text = loadingText.text = "Loading\n0%";

        // Copied in Awake, before any Start runs, so text lookups made during Start already see
        // the game's localization data.
        Singleton<LocalizationManager>.Instance.localizationData = boardManager.gameData.localizationData;
        fishRandom.Init(41);
        boardManager.gameObject.SetActive(true);
    }

    protected override void Start()
    {
        base.Start();

        // The fish maker has to be set up before Loading begins, because the texture step that
        // follows renders through it.
        InitFishMakerFromGameData();

        SetGameState(GameState.Loading);
        // The "n2" format keeps two decimals, so a version of 1.5 shows as v1.50, with separators
        // that follow the current culture.
        versionText.text = string.Format("v{0}", boardManager.gameData.versionData.version.ToString("n2"));
    }

    /// <summary>
    /// Copies the part and color definitions into the fish maker, then instantiates the object
    /// prefab under its container at unit scale and zero offset. Each child array is built in two
    /// passes, one to size it and one to fill it. Only direct children are visited, in sibling
    /// order, and a child with both a SpriteRenderer and a Camera goes into both arrays.
    /// fishMaker.Init runs only after the sprites and cameras are assigned.
    /// </summary>
    public void InitFishMakerFromGameData()
    {
        fishMaker.objectPart = boardManager.gameData.objectGeneration.objectPart;
        fishMaker.colorGroups = boardManager.gameData.objectGeneration.colorGroups;
        var instantiatedSeaObject = Instantiate(boardManager.gameData.objectGeneration.objectPrefab);
        instantiatedSeaObject.transform.SetParent(fishMaker.objectContainer.transform);
        instantiatedSeaObject.transform.localScale = Vector3.one;
        instantiatedSeaObject.transform.localPosition = Vector3.zero;

        var totalSprites = 0;
        foreach (Transform child in instantiatedSeaObject.transform)
        {
            if (child.GetComponent<SpriteRenderer>() != null)
            {
                totalSprites++;
            }
        }

        fishMaker.objectSprites = new GameObject[totalSprites];

        totalSprites = 0;
        foreach (Transform child in instantiatedSeaObject.transform)
        {
            if (child.GetComponent<SpriteRenderer>() != null)
            {
                fishMaker.objectSprites[totalSprites] = child.gameObject;
                totalSprites++;
            }
        }

        var totalCameras = 0;
        foreach (Transform child in instantiatedSeaObject.transform)
        {
            if (child.GetComponent<Camera>() != null)
            {
                totalCameras++;
            }
        }

        fishMaker.renderCameras = new Camera[totalCameras];

        totalCameras = 0;
        foreach (Transform child in instantiatedSeaObject.transform)
        {
            if (child.GetComponent<Camera>() != null)
            {
                fishMaker.renderCameras[totalCameras] = child.gameObject.GetComponent<Camera>();
                totalCameras++;
            }
        }

        fishMaker.Init();

        CommonCapsule.Instance.RegisterOnPurchaseFinishedDelegate(OnPurchaseFinish);
        CommonCapsule.Instance.ShowBanner();
    }

    public void Init()
    {

    }

    /// <summary>
    /// Randomizes the fish maker, then colors every part. If the rarity has special colors, they
    /// replace the random palette, and the three colors cycle through the list by index modulo its
    /// length. A single color is therefore used three times, and two colors give first, second,
    /// first. Otherwise colorValue picks the colors from the maker's color groups.
    /// </summary>
    public void RandomizeFishMaker(int fishRare, float colorValue)
    {
        fishMaker.Randomize();

        if (boardManager.gameData.fishGenerationValues[fishRare].specialColorGroup.Length > 0)
        {
            var specialColors = boardManager.gameData.fishGenerationValues[fishRare].specialColorGroup;
            var color1 = specialColors[0 % specialColors.Length];
            var color2 = specialColors[1 % specialColors.Length];
            var color3 = specialColors[2 % specialColors.Length];
            fishMaker.SetColorToAllParts(color1, color2, color3);
        }
        else
        {
            fishMaker.SetRandomColorsFromColorGroupToAllParts(colorValue);
        }
    }

    public void SetGameState(GameState newGameState)
    {
        if (gameState != newGameState)
        {
            gameState = newGameState;

            // Sizes the texture array to the board's fish type count and restarts the counter.
            // StartCoroutine runs the body up to its first yield at once, and the loop there has
            // no yield, so every texture is filled before this call returns.
            if (gameState == GameState.GenerateTextures)
            {
                //generate textures
                var totalTextures = boardManager.GetTotalFishTypes();

                fishTextures = new Texture2D[totalTextures];

                currentTexture = 0;

                StartCoroutine(GenerateFishTexture(totalTextures));
            }

            if (gameState == GameState.InGame)
            {
                boardManager.SetBoardState(Fishing_BoardManager.BoardState.ReadyToPlay);

                MonoBehaviourSingleton<MusicManager>.Instance.audioClips = boardManager.gameData.soundData.music;
                MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(0);
            }

            if (gameState == GameState.GenerateFish)
            {
                boardManager.InitGenerateFish();
            }

            if (gameState == GameState.FishMaker)
            {
                boardManager.SetBoardState(Fishing_BoardManager.BoardState.None);
            }
        }
    }

    public void RequestNotificationAccess()
    {

    }

    /// <summary>
    /// Valid only after GenerateTextures has allocated and filled the array. The index runs from
    /// zero to the fish type count minus one.
    /// </summary>
    public Texture2D GetFishTexture(int textureIndex)
    {
        return fishTextures[textureIndex];
    }

    private void Update()
    {
        if (gameState == GameState.Loading)
        {
            currentTime += Time.deltaTime;

            if (currentTime > minLoadingTime)
            {
                currentTime = 0;

                SetGameState(GameState.GenerateTextures);
            }
        }
        else if (gameState == GameState.GenerateTextures)
        {
            // Progress is the floored share of finished textures; for example, 3 of 12 gives 25%.
            int percent = (int)Mathf.Floor((float)currentTexture / (float)boardManager.GetTotalFishTypes() * 100);
            loadingTextShadow.text = loadingText.text = string.Format("Loading\n{0}%", percent);

            if (currentTexture >= boardManager.GetTotalFishTypes())
            {
                SetGameState(GameState.GenerateFish);
            }
        }
        else if (gameState == GameState.GenerateFish)
        {
            // Each gallery icon gets its texture and a rarity equal to its index modulo the rarity
            // count, so with 3 rarities fish 7 is rarity 1.
            for (var i = 0; i < boardManager.GetTotalFishTypes(); i++)
            {
                var totalRares = boardManager.gameData.fishGenerationValues.Length;
                var gen = i % totalRares;

                boardManager.fishGalleryUI.SetFishIconData(i, gen, fishTextures[i]);
            }

            // Fish are generated until currentFishType divided by the rarity count, using integer
            // division, reaches totalFishSections. With 3 rarities and 2 sections, the loop ends
            // once currentFishType reaches 6, and all of it happens within this single frame.
            var fishSectionsGenerated = 0;
            do
            {
                boardManager.GenerateFishes();

                fishSectionsGenerated = (int)Mathf.Floor((float)(boardManager.currentFishType / boardManager.gameData.fishGenerationValues.Length));
            } while (fishSectionsGenerated < boardManager.gameData.totalFishSections);

            // Leaving GenerateFish here stops this block from running again on the next frame. The
            // logo fade later leads to LoadingDone.
            SetGameState(GameState.InGame);

            telteTiaLogo.FadeLogo();
        }
    }

    /// <summary>
    /// Fills fishTextures one entry per iteration, starting at currentTexture. i and currentTexture
    /// advance together, and i only feeds the color value and the fish string index.
    /// </summary>
    public IEnumerator GenerateFishTexture(int totalTextures)
    {
        for (int i = 0; i < totalTextures; i++)
        {
            var path = Application.persistentDataPath + "/fish" + currentTexture + ".png";

            // A cached PNG is used only when loadFishesLocally is on. LoadImage replaces the
            // 256×256 placeholder size with the image's own size.
            if (File.Exists(path) && loadFishesLocally)
            {
                Debug.LogFormat("Loaded texture {0} from disk. Path {1}", currentTexture, path);
                var fileContent = File.ReadAllBytes(path);
                fishTextures[currentTexture] = new Texture2D(256, 256);
                fishTextures[currentTexture].LoadImage(fileContent);
            }
            else
            {
                // Rarity cycles with the index; for example, with 4 rarities texture 9 is rarity
                // 1.
                var rarity = currentTexture % boardManager.gameData.fishGenerationValues.Length;

                var colorValue = 0.0f;
                if (boardManager.gameData.randomColors)
                {
                    colorValue = fishRandom.Random();
                }
                else
                {
                    // Without random colors, the value spreads evenly over the run, so texture 5
                    // of 20 gets 0.25.
                    colorValue = (float)i / (float)totalTextures;
                }

                // A special color group takes priority over the preset fish strings, and the fish
                // strings take priority over a plain randomize.
                if (boardManager.gameData.fishGenerationValues[rarity].specialColorGroup.Length > 0)
                {
                    RandomizeFishMaker(rarity, colorValue);
                }
                else if (boardManager.gameData.fishStrings != null && boardManager.gameData.fishStrings.fishStrings.Length > 0)
                {
                    fishMaker.SetSliderValuesFromString(boardManager.gameData.fishStrings.fishStrings[i]);
                }
                else
                {
                    RandomizeFishMaker(rarity, colorValue);
                }

                // Exit returns the rendered textures, and only the first one is kept for this
                // fish.
                fishTextures[currentTexture] = MonoBehaviourSingleton<Fishing_GameManager>.Instance.fishMaker.Exit()[0];

                // Saving needs both the flag and a fishes directory relative to the working
                // directory. The file itself is written under persistentDataPath, the same place
                // that Awake and the loader check.
                if (saveFishesLocally && Directory.Exists("fishes"))
                {
                    var newPath = Application.persistentDataPath + "/fish" + currentTexture + ".png";

                    var bytes = fishTextures[currentTexture].EncodeToPNG();
                    File.Create(newPath).Close();
                    File.WriteAllBytes(newPath, bytes);
                }

            }

            currentTexture++;
        }

        // The only yield comes after all textures are made, so the coroutine ends at the end of
        // this frame.
        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Called from the logo's fade callback. It hides the loading screen and tells the board that
    /// loading is over.
    /// </summary>
    public void LoadingDone()
    {
        loadingUI.SetActive(false);
        boardManager.LoadingDone();
    }
    
    public void GoToNoAds()
    {
        CommonCapsule.Instance.PurchaseNoAds();
    }
    
    private bool OnPurchaseFinish(string productId)
    {
        return false;
    }
    
    public void GoToContactUs()
    {
        var emailAddress = boardManager.gameData.contactUsEmail;
        var subject = Application.productName + " Feedback";
        // The body puts device model, OS, app identifier and version below a marked line, so each
        // message arrives with those device details.
        var body = "Please Enter your message here\n\n\n\n________\n\nPlease Do Not Modify This\n\nModel: " + SystemInfo.deviceModel
                    + "\n\nOS: " + SystemInfo.operatingSystem
                    + "\n\nApp: " + Application.identifier
                    + "\n\nVersion: " + Application.version
                    + "\n\n________";

        MonoBehaviourSingleton<CommonContactUs>.Instance.EmailUs(emailAddress, subject, body);
    }

    public void GoToPrivacyPolicy()
    {
        Application.OpenURL(MonoBehaviourSingleton<Common_AppManager>.Instance.commonAppData.privacyPolicyURL);
    }

    public override void ToggleMute()
    {
        base.ToggleMute();

        // Refreshes the options menu's on and off buttons so they match the mute state that
        // base.ToggleMute has just set.
        boardManager.optionsMenuUI.UpdateSoundButtons();
    }
}
