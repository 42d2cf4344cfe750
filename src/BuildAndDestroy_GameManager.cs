using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using System.IO;
using UnityEngine.UI;

/// <summary>
/// Scene controller: builds the cube grid once in Awake, then switches between loading, options,
/// build and play states.
/// </summary>
public class BuildAndDestroy_GameManager : Common_GameManager<BuildAndDestroy_GameManager>
{
    public enum GameState
    {
        Loading,
        Options,
        Build,
        Play
    }
    public GameState gameState = GameState.Build;

    //Filled via references in inspector
    public BuildAndDestroy_BoardManager boardManager;    //UI for in game
    public BuildAndDestroy_BuildManager buildManager;
    public BuildAndDestroy_GameData gameData;            //Contains data points used through the game to program, use this for data points that are unique to game type
    private Vector3 floorCorner;
    public GameObject terrain;

    [HideInInspector]
    public Rigidbody cubePrefabRB;   //prefab for cube instantiations

    //Filled with gameData
    [Header("Filled via gameData")]
    public int gridWidth = 8;
    public int gridDepth = 8;
    public int gridHeight = 16;
    public float cubeDropLimit = -1;
    public int showRateUsAtLevelNumber = 3;

    //Calculated by GameManager
    [Header("Calculated by GameManager")]
    public float floorScale;
    
    //Filled via controller
    [Header("Filled via controller")]
    public BuildAndDestroy_CubeMap cubeMap;         //data structure holding grid of cubes, seperate from CubeManager for decoupling
    public GameObject cubesContainer;               //just for organization
    public GameObject moveFloorContainer;           //Parent of the rotating floor animation. Where you adjust the rotating floor
    [HideInInspector]
    public GameObject rotatingFloorContainer;       //instantiated animated floor, put required animation objects underneath this container
    
    //Other
    [Header("Other")]
    public Camera mainCamera;                       //put a camera that records the main scene
    public Vector3 mainCameraDefaultPosition;       //placement of the camera prior in the main scene
    public GameObject inGameObjectsContainer;       //Container for things like a bucket that you want enabled during Play
    
    //UI Build & RateUs
    [Header("UI - Build")]
    public Button buildButton;          //Button to go to build scene
    
    //UI RV Stuff
    [Header("UI - RateUS")]
    public Common_RateUs rateUsUI;

    //Options UI
    [Header("UI - Options")]
    public Common_OptionsMenu optionsUI;

    //Other UI
    [Header("UI - In Game Stuff")]
    public GameObject frontWall; //the wall between the player and the canon, indicates that you can't shoot through that wall

    //Interstitial Vars
    [Header("Interstitials")]
    public float interstitialDelayTime = 1f;
    public bool interstitialCalled = false;
    public float interstitialCalledTime = 0f;
    
    //Save Data
    [Header("Save Data")]
    private string saveGameFile = "/BuildAndDestroy1.dat";              //Got to have a name for all the data
    public BuildAndDestroy_SaveData saveData;                           //We save this data
    public int currentCustomLevelIndex = -1;
    public int numCustomLevels = 60;                                    //Number of unique custom builds

    protected override void Awake() {
        base.Awake();
        
        //Get all the data we need from genericDataStructure
        Physics.gravity = gameData.gravity;
        Debug.LogFormat("Gravity {0}", Physics.gravity);
        gridWidth = gameData.gridWidth;
        gridDepth = gameData.gridDepth;
        gridHeight = gameData.gridHeight;
        SetCameraToDefaultPosition();

        //Find furthest point in -x -z -y
        floorCorner = gameData.floor.GetComponent<MeshRenderer>().bounds.min;
        floorCorner += gameData.cubePrefab.GetComponent<MeshRenderer>().bounds.extents;
        floorCorner.y = gameData.floorPosition.y + gameData.floor.GetComponent<MeshRenderer>().bounds.extents.y + gameData.cubePrefab.GetComponent<MeshRenderer>().bounds.extents.y;

        //cube respawn container
        cubeDropLimit = gameData.floorPosition.y;
        
        //Initializes the animation
        rotatingFloorContainer = Instantiate(gameData.floorAnimation);
        rotatingFloorContainer.transform.parent = moveFloorContainer.transform;
        rotatingFloorContainer.transform.localPosition = Vector3.zero;
        rotatingFloorContainer.transform.localScale = Vector3.one;
        rotatingFloorContainer.transform.localRotation = Quaternion.identity;
        
        //cube prefab physics, sometimes cached is useful
        cubePrefabRB = gameData.cubePrefab.GetComponent<Rigidbody>();


        //Cube container
        cubesContainer = new GameObject();
        cubesContainer.name = "Cube container";
        cubesContainer.transform.parent = rotatingFloorContainer.transform;
        cubesContainer.transform.localPosition = Vector3.zero;
        cubesContainer.transform.localScale = Vector3.one;
        cubesContainer.transform.localRotation = Quaternion.identity;
        
        //We allow for outside customization of cube scale, calculate it here
        floorScale = gameData.floor.transform.localScale.x / gridWidth;

        //Build all the cubes, might be easier to have something outside create buildAndDestroy_Cubes and the gameManager Init them on the gridMap
        cubeMap = new BuildAndDestroy_CubeMap(gridWidth, gridHeight, gridDepth);
        for (int i = 0; i < gridWidth; i++)
        {
            for (int j = 0; j < gridHeight; j++)
            {
                for (int k = 0; k < gridDepth; k++)
                {
                    Vector3 position = new Vector3(i, j, k);
                    int colorIndex = -1;    //Init to empty
                    AddCube(position, colorIndex);  //Pass it a colorIndex so it is inited blank
                }
            }
        }
        
        if (gameData.terrainPrefab != null)
        {
            //Instantiate terrain
            terrain = Instantiate(gameData.terrainPrefab);
            terrain.SetActive(true);
            terrain.transform.SetParent(inGameObjectsContainer.transform);
            terrain.transform.localPosition = gameData.terrainPosition;
            terrain.transform.localRotation = Quaternion.Euler(gameData.terrainRotation);
            terrain.transform.localScale = gameData.terrainScale;
        }

        MonoBehaviourSingleton<CommonCapsule>.Instance.RegisterRewardedAvailableVideoDelegate(OnRVAvailabilityChanged);
        MonoBehaviourSingleton<CommonCapsule>.Instance.RegisterRVRewardReceivedDelegate(OnRVRewardReceived);

        //Get access to the localized strings
        LocalizationManager.Instance.commonLocalizationData = gameData.commonLocalizationData;
        LocalizationManager.Instance.localizationData = gameData.localizationData;

        //Init Calls
        buildManager.gameObject.SetActive(false);
        boardManager.gameObject.SetActive(true);
        // A default is created before Load so InitCustomLevels and the UI have data when no save
        // file exists.
        saveData = new BuildAndDestroy_SaveData();  //needs to be default on first load
        InitCustomLevels(0);
        rateUsUI.CloseRateUs();
        frontWall.SetActive(gameData.inputType == BuildAndDestroy_GameData.InputType.GyroToAim || gameData.inputType == BuildAndDestroy_GameData.InputType.DoubleTapToAim);

        if (buildButton) {
            buildButton.gameObject.SetActive(gameData.canBuild);
        }
    }

    /// <summary>
    /// Sets the main camera position, rotation and audiolistener position to initial position
    /// </summary>
    public void SetCameraToDefaultPosition() {
        mainCamera.transform.localPosition = gameData.cameraPosition;
        mainCamera.transform.localEulerAngles = gameData.cameraRotation;
        mainCameraDefaultPosition = mainCamera.transform.position;
    }

    void OnRVAvailabilityChanged(bool isReady)
    {
        boardManager.RewardedVideosAvailable(isReady);
    }

    void OnRVRewardReceived(string rvName)
    {
        boardManager.RewardedVideoRewardRewardReceived(rvName);
    }

    protected override void Start()
    {
        base.Start();

        //Register options menu event delegates
        Common_OptionsMenu.backToMainMenuDelegate = GoToMainMenu;
        Common_OptionsMenu.toggleMuteDelegate = ToggleMute;
        Common_OptionsMenu.muteSFXDelegate = MuteSFX;
        Common_OptionsMenu.muteMusicDelegate = MuteMusic;
        
        SetGameState(GameState.Loading);
        
        MonoBehaviourSingleton<SoundManager>.Instance.SetSoundData(gameData.soundData);
    }

    public void HandleLevelCompletedActions()
    {
        int currentLevel = GetLevel();
        
        if (currentLevel >= showRateUsAtLevelNumber && !MonoBehaviourSingleton<CommonCapsule>.Instance.RateUsAlreadyShown())
        {
            rateUsUI.ShowRateUs();
        }
        else
        {
            ShowInterstitial();
        }
    }

    public void GoToMainMenu()
    {
        if (gameState == GameState.Options) {
            Save();
        }
        SetGameState(GameState.Play);
        boardManager.GoToMainMenu();
    }

    public void GoToOptionsMenu()
    {
        SetGameState(GameState.Options);
    }

    public void ShowInterstitial()
    {
        interstitialCalledTime = Time.realtimeSinceStartup;
        interstitialCalled = MonoBehaviourSingleton<CommonCapsule>.Instance.ShowInterstitial();
    }

    //returns true if we are waiting for an interstitial
    public bool WaitForInterstitial()
    {
        if (interstitialCalled) {
            bool timerFinished = Time.realtimeSinceStartup - interstitialCalledTime > interstitialDelayTime;
            interstitialCalled = !timerFinished;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Sets the cubes to the position and color detailed in the level data string at index.
    /// </summary>
    /// <param name="index">Index of the level data to use</param>
    public void LoadLevel(int index)
    {
        // A negative index falls back to level 0; an index past the end of the list is not
        // checked.
        if(index < 0) {
            Debug.LogFormat("Invalid index in LoadLevel({0})", index);
            index = 0;
        }
        Debug.LogFormat("LoadLevel({0} string {1}", index, gameData.levelData.levelStringsData[index].levelString);
        
        ClearCubeMap();
        LoadLevelFromString(gameData.levelData.levelStringsData[index].levelString);
    }

    /// <summary>
    /// Sets the cubes to the position and color detailed in the level data string.
    /// </summary>
    /// <param name="levelData">Encoded level data to use</param>
    public void LoadLevelFromString(string levelData)
    {
        cubeMap.DecodeCubeMap(levelData);
    }

    /// <summary>
    /// Clears an instance of cube map, takes a customLevel index
    /// </summary>
    public bool TryToLoadCustomLevel(int customLevelIndex) {
        int numCustomLevelsLoaded = 0;
        for(int i = 0; i < saveData.customLevels.Count; i++) {
            // "AXTS" is treated as an empty build, so such slots are skipped.
            if(saveData.customLevels[i].levelString.Length > 0 && !saveData.customLevels[i].levelString.Equals("AXTS")) {
                if (numCustomLevelsLoaded == customLevelIndex) {
                    ClearCubeMap();
                    LoadLevelFromString(saveData.customLevels[i].levelString);
                    return true;
                }
                else {
                    //A valid custom level that is in the save data
                    numCustomLevelsLoaded++;
                    continue;
                }

            }//No else, move through the list, we don't want this index to increment if we find a non blank level in my saveData 
        }

        return false;
    }

    public int GetNumCustomLevelsAvailable() {
        int numCustomLevelsLoaded = 0;
        for (int i = 0; i < saveData.customLevels.Count; i++) {
            if (saveData.customLevels[i].levelString.Length > 0 && !saveData.customLevels[i].levelString.Equals("AXTS")) {
                numCustomLevelsLoaded++;
            }
        }

        return numCustomLevelsLoaded;
    }

    public void LoadLevelFromServerSuccess(bool success) {
        if (success) {
            //if it succeeds display a success panel
            buildManager.shareCodePopup.ClosePopup();
        }
        else {
            //Else show error & offer to try again
            buildManager.shareCodePopup.ShowError();
        }
    }

    /// <summary>
    /// Not the same as blocks currently in play, just the max that could be in play
    /// </summary>
    /// <returns></returns>
    public int TotalBlocks()
    {
        return gridWidth * gridHeight * gridDepth;
    }
    
    public void ClearCubeMap()
    {
        cubeMap.ClearCubeMap();
    }
    
    /// <summary>
    /// The options panel is hidden on every change and shown again only in the Options state.
    /// </summary>
    public void SetGameState(GameState newGameState)
    {
        gameState = newGameState;

        optionsUI.gameObject.SetActive(false);
        switch (gameState) {
            case GameState.Loading:
                {
                    loadingTimer = 0f;
                    commonLoadingUI.StartFadeOut();
                    break;
                }
            case GameState.Options: {
                    optionsUI.gameObject.SetActive(true);
                    break;
                }
            case GameState.Build: {
                    boardManager.ResetAnimations(); //Reset floor animation if it was playing when we hit playButton
                    buildManager.gameObject.SetActive(true);
                    boardManager.gameObject.SetActive(false);
                    boardManager.cannon.gameObject.SetActive(false);
                    if(boardManager.obstacles != null) {
                        boardManager.obstacles.SetActive(false);
                    }
                    // In build mode cubes are frozen; hanging cubes stay kinematic in every mode.
                    SetKinematics(true);
                    break;
                }
            case GameState.Play: {
                    buildManager.gameObject.SetActive(false);
                    boardManager.gameObject.SetActive(true);
                    boardManager.cannon.gameObject.SetActive(true);
                    if(boardManager.obstacles != null) {
                        boardManager.obstacles.SetActive(true);
                    }
                    boardManager.CheckBlocksGrounded(true);
                    break;
                }
        }
    }
    
    private void AddCube(Vector3 position, int colorIndex)
    {
        BuildAndDestroy_Cube newCube = Instantiate(gameData.cubePrefab);
        cubeMap.AddCube(position, newCube);
        //Setting parent scales object to 1, so we set the child scale back to the cube default
        newCube.transform.SetParent(cubesContainer.transform);
        newCube.transform.localPosition = floorCorner + position * floorScale;
        newCube.transform.localRotation = Quaternion.identity;
        newCube.transform.localScale = Vector3.one * floorScale;
        newCube.SetDefaultPosition(position);   //tells the cube what index it is on the grid so it can reset itself in future
        newCube.SetColorIndex(colorIndex);
    }

    public void ScaleAndPositionCubesOnFloor(GameObject floor)
    {
        for (int i = 0; i < gridWidth; i++)
        {
            for (int j = 0; j < gridHeight; j++)
            {
                for(int k = 0; k < gridDepth; k++)
                {
                }
            }
        }
    }

    /// <summary>
    /// Loading waits out loadingTime before loading the save, then enters Play and starts the
    /// music.
    /// </summary>
    protected override void Update() {
        base.Update();

        switch (gameState) {
            case GameState.Loading: {
                    loadingTimer += Time.deltaTime;
                    if (loadingTimer >= loadingTime) {
                        Load();
                        SetGameState(GameState.Play);
                        boardManager.LoadLevel(BuildAndDestroy_BoardManager.BoardState.MainMenu, true);
                        MonoBehaviourSingleton<MusicManager>.Instance.audioClips = BuildAndDestroy_GameManager.Instance.gameData.soundData.music;
                        MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(0, 0);
                    }
                    break;
                }
        }
    }

    public void SetKinematics(bool kinematic)
    {
        for (int i = 0; i < gridWidth; i++)
        {
            for (int j = 0; j < gridDepth; j++)
            {
                for (int k = 0; k < gridHeight; k++)
                {
                    //If you are kinemetaic & hanging, this forces off positional constraints so that you are frozen in the air like a balloon
                    BuildAndDestroy_Cube cube = cubeMap.pppCubesArray[i, k, j];
                    if (cube.hanging) {
                        cube.SetKinematic(true);
                    }
                    else {
                        cube.SetKinematic(kinematic);
                    }
                }
            }
        }
    }

    public void ExplosionHappened(int x, int y, int z, Vector3 explosionPosition, bool megaBall)
    {
        float explosionRadiusTemp = megaBall ? gameData.megaBallExplosionRadius : gameData.explosionRadius;
        float explosionForceTemp = megaBall ? gameData.megaBallExplosionForce : gameData.explosionForce;
        cubeMap.Explosion(x, y, z, explosionPosition, explosionRadiusTemp, explosionForceTemp);
    }
    
    public void StartLevelLoadingAnimation() {
        //Loading animation
        for (int i = 0; i < gridWidth; i++) {
            for (int j = 0; j < gridDepth; j++) {
                for (int k = 0; k < gridHeight; k++) {
                    BuildAndDestroy_Cube cube = cubeMap.pppCubesArray[i, k, j];
                    if (cube.gameObject.activeSelf) {
                        cube.StartLevelLoadingAnimation();
                    }
                }
            }
        }
    }

    public bool InLevelLoadingAnimation()
    {
        for (int i = 0; i < gridWidth; i++)
        {
            for (int j = 0; j < gridDepth; j++)
            {
                for (int k = 0; k < gridHeight; k++)
                {
                    BuildAndDestroy_Cube cube = cubeMap.pppCubesArray[i, k, j];
                    if (cube.gameObject.activeSelf && cube.loadingAnimation)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The save slot's share code is reset because the build has changed and must be shared again.
    /// </summary>
    public void GoToPlay() {
        //Enable the floor during play
        boardManager.floor.SetActive(true);
        // currentCustomLevelIndex is used here before the range check further down, so it must
        // already be a valid slot.
        saveData.customLevels[currentCustomLevelIndex].shareCode = -1;
        boardManager.buildGallery.buildGalleryIcons[currentCustomLevelIndex].UpdateLock(currentCustomLevelIndex);

        string encodedString = cubeMap.EncodeCubeMap();

        Singleton<BuildAndDestroy_StoreLevelData>.Instance.SendLevelData(encodedString, currentCustomLevelIndex);

        Debug.LogFormat("encoded string {0}", encodedString);

        //Update that level with its previewBytes and levelString
        Texture2D previewTexture = buildManager.RenderToTexture();
        if (currentCustomLevelIndex > -1 && currentCustomLevelIndex < saveData.customLevels.Count) {
            saveData.customLevels[currentCustomLevelIndex].previewBytes = previewTexture.EncodeToPNG();
            saveData.customLevels[currentCustomLevelIndex].levelString = encodedString;
        }
        // Saving happens before the grid is reloaded, so the stored string matches what was built.
        Save();
        boardManager.buildGallery.buildGalleryIcons[currentCustomLevelIndex].UpdateTextureData(currentCustomLevelIndex);

        SetGameState(GameState.Play);

        // An empty build goes back to the gallery instead of starting a level.
        if (encodedString.Length == 0 || encodedString.Equals("AXTS")) {
            boardManager.SetBoardState(BuildAndDestroy_BoardManager.BoardState.BuildGallery);
        }
        else {
            LoadLevelFromString(encodedString);
            boardManager.SetBoardState(BuildAndDestroy_BoardManager.BoardState.InGame);
            boardManager.CalculateTotalLevelCubes();
        }
    }

    /// <summary>
    /// The cubes are cleared and returned to their home positions so that building starts from a
    /// blank grid.
    /// </summary>
    public void GoToBuild(int levelIndex) {
        //Reset floor rotation so people can see what they are painting
        boardManager.SetFloorRotationToZero();

        //When we go to build disable the floor for less clutter
        boardManager.floor.SetActive(false);

        ClearCubeMap();
        currentCustomLevelIndex = levelIndex;
        SetGameState(GameState.Build);
        cubeMap.ResetAllCubePositions();
    }

    public void SaveShareCode(int shareCode, int levelIndex) {
        saveData.customLevels[levelIndex].shareCode = shareCode;
        boardManager.buildGallery.buildGalleryIcons[levelIndex].UpdateShareCode(levelIndex);
        Save();
    }

    public bool ActiveBlocksInPlay() {
        return cubeMap.ActiveBlocksInPlay();
    }

    public BuildAndDestroy_SaveData GetSaveData()
    {
        return saveData;
    }

    public int GetLevel()
    {
        return saveData.currentLevel;
    }

    public void IncrementLevel()
    {
        saveData.currentLevel += 1;
        Save();
        boardManager.buildGallery.UpdateLockData();
    }

    /// <summary>
    /// Mute flags are copied from the audio managers so that the file reflects the current
    /// settings.
    /// </summary>
    public void Save()
    {
        saveData.muteSFX = MonoBehaviourSingleton<SoundManager>.Instance.audioSource.mute;
        saveData.muteMusic = MonoBehaviourSingleton<MusicManager>.Instance.muteMusic;
        string json = JsonUtility.ToJson(saveData);                                         //Encodes the save data as text
        // Writes the whole file every time, replacing the previous save.
        File.WriteAllText(Application.persistentDataPath + gameData.saveGameFile, json);    //There is no safety if a file already exists, it will overwrite
    }

    public void Load()
    {
        if (File.Exists(Application.persistentDataPath + gameData.saveGameFile)){ //Gotta make sure you have saved something first
            try {
                // An unreadable file or null data leaves the default save data in place.
                BuildAndDestroy_SaveData loadedData = JsonUtility.FromJson<BuildAndDestroy_SaveData>(File.ReadAllText(Application.persistentDataPath + gameData.saveGameFile));
                if (loadedData != null) {
                    saveData = loadedData;
                }
            }
            catch (ArgumentException) {
                //Unreadable save file, keep the default data
            }
        }

        // Older saves with fewer slots are topped up to numCustomLevels, and new slots are
        // appended after the existing ones.
        int startIndex = saveData.customLevels == null ? 0 : saveData.customLevels.Count;
        InitCustomLevels(startIndex);
        boardManager.buildGallery.InitIcons(saveData.customLevels);

        MuteSFX(saveData.muteSFX);
        MuteMusic(saveData.muteMusic);
    }

    /// <summary>
    /// Appends blank slots from startIndex up to numCustomLevels; if startIndex is already at or
    /// past the limit, nothing is added.
    /// </summary>
    public void InitCustomLevels(int startIndex) {
        if (saveData.customLevels == null) {
            saveData.customLevels = new List<BuildAndDestroy_SavedLevelData>(numCustomLevels);
        }
        for (int i = startIndex; i < numCustomLevels; i++) {
            BuildAndDestroy_SavedLevelData data = new BuildAndDestroy_SavedLevelData();

            saveData.customLevels.Add(data);
        }
    }
}

[Serializable]
public class BuildAndDestroy_SaveData
{ //Holds user preferences
    public bool mute;
    public bool muteSFX;
    public bool muteMusic;
    public int currentLevel = 1;
    /// <summary>
    /// JsonUtility does not serialise Queue, so this field is not stored in the save file.
    /// </summary>
    public Queue<int> prevLevelIndices = new Queue<int>(1024);
    public List<BuildAndDestroy_SavedLevelData> customLevels = new List<BuildAndDestroy_SavedLevelData>(60);
}

[Serializable]
public class BuildAndDestroy_SavedLevelData
{
    public byte[] previewBytes;
    public int shareCode = -1;
    public string levelString = "";
}
