/*
 * Runs the level editor. A tap on a cube or the floor paints or clears one cell of the game
 * manager's cube map. A drag orbits the build camera around the floor, and a palette bar picks the
 * color. All input is ignored while a popup is open, and a press that starts on the palette bar is
 * skipped. Color index -1 means erase, which matches a cube's hidden state. The used-blocks
 * counter is refreshed after each edit. Other members open popups, clear the board and render the
 * build through a second camera.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BuildAndDestroy_BuildManager : MonoBehaviour
{
    public enum BuildState
    {
        Draw,
        Erase,
        PickColor
    }
    /// <summary>
    /// Update draws or erases only in Draw and Erase. In PickColor, taps and drags do nothing until
    /// GoToDraw or GoToErase is called again.
    /// </summary>
    public BuildState buildState;
    public Camera buildCamera;
    public Camera renderToTextureCamera;
    public GameObject floor;
    /// <summary>
    /// Selected at Start through palette position defaultColorIndex + 1.
    /// </summary>
    public int defaultColorIndex = 2;
    /// <summary>
    /// Color shown on the color button while erasing, when there is no real color to show.
    /// </summary>
    public int whiteColorIndex = 3;
    private int prevColorIndex;
    public int currentColorIndex;
    /// <summary>
    /// Set in Start to the last entry of the game data colors.
    /// </summary>
    public int eraseColorIndex = 0;
    /// <summary>
    /// Last pointer position, used for the per-frame drag delta that rotates the camera.
    /// </summary>
    public Vector3 prevMousePosition = Vector3.zero;
    public Vector3 mouseDownPosition = Vector3.zero;
    /// <summary>
    /// Holds realtimeSinceStartup at the press, not an elapsed time.
    /// </summary>
    public float mouseDownTimer;
    public float rotationSpeed = 0.1f;
    public float minOffsetDistance = 10;
    /// <summary>
    /// Together with minOffsetDistance, in pixels, this decides whether a release counts as a tap.
    /// </summary>
    public float mouseDownTimerMax = 0.1f;
    public Text eraseText;
    public Button colorButton;
    public GameObject palettePopup;
    public BuildAndDestroy_PaletteScrollBar paletteScrollBar;
    private bool insideScrollbar = false;
    public BuildAndDestroy_ShareCodePopup shareCodePopup;
    public Common_ConfirmationPopup confirmationPopup;
    public Text usedBlocksText;

    void Awake()
    {
        // Popups start hidden, so the PopupEnabled check in Update does not block input from the
        // start.
        palettePopup.SetActive(false);
        shareCodePopup.gameObject.SetActive(false);
        confirmationPopup.gameObject.SetActive(false);
    }

    void Start()
    {
        BuildAndDestroy_GameData gameData = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData;
        paletteScrollBar.gameObject.SetActive(true);
        // The palette's count includes an eraser icon ahead of the colors, so palette positions
        // are shifted by one against color indices.
        paletteScrollBar.AddIcons(gameData.colors.Length + 1, gameData.palleteiconPrefab, gameData.colors, gameData.sprites);
        // Example: with defaultColorIndex 2, palette position 3 is selected.
        paletteScrollBar.IconSelected(defaultColorIndex + 1);
        eraseColorIndex = gameData.colors.Length - 1;
        UpdateUsedBlocksUI();
        // The floor is placed from game data before any taps, and GetCubePosition measures from
        // this floor.
        floor.transform.localPosition = gameData.floorPosition;
    }

    /// <summary>
    /// Fills every grid cell with the current color. With -1, every cube is hidden.
    /// </summary>
    public void SetTestBox()
    {
        BuildAndDestroy_GameManager gameManager = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance;
        for(int x = 0; x < gameManager.gridWidth; x++)
        {
            for(int z = 0; z < gameManager.gridDepth; z++)
            {
                for(int y = 0; y < gameManager.gridHeight; y++)
                {
                    gameManager.cubeMap.GetCube(x, y, z).SetColorIndex(currentColorIndex);
                }
            }
        }
    }
    /// <summary>
    /// Any value above -1 must index gameData.colors. Choosing a color also closes the palette
    /// popup.
    /// </summary>
    public void SetColorIndex(int newColorIndex)
    {
        currentColorIndex = newColorIndex;
        if(currentColorIndex > -1)
        {
            colorButton.GetComponent<Image>().color = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData.colors[currentColorIndex];
        }
        else
        {
            colorButton.GetComponent<Image>().color = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData.colors[whiteColorIndex];
        }
        // The erase label is shown only in the -1 erase mode.
        eraseText.gameObject.SetActive(newColorIndex == -1);
        
        Debug.LogFormat("SetColorIndex({0})", newColorIndex);
        
        palettePopup.SetActive(false);
    }

    public void SetBuildState(BuildState newBuildState)
    {
        buildState = newBuildState;
    }

    public void GoToDraw()
    {
        SetBuildState(BuildState.Draw);
    }
    public void GoToErase()
    {
        SetBuildState(BuildState.Erase);
    }
    public void GoToPickColor()
    {
        SetBuildState(BuildState.PickColor);
        palettePopup.SetActive(true);
    }
    public void ShowShareCodePopup()
    {
        shareCodePopup.gameObject.SetActive(true);
    }
    public void ShowConfirmationPopup()
    {
        confirmationPopup.gameObject.SetActive(true);
    }

    void Update()
    {
        BuildAndDestroy_GameManager gameManager = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance;
        // While a popup is open, insideScrollbar is not cleared either, since the release check
        // below is inside this block.
        if(!MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.PopupEnabled())
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A press that starts on the palette bar is ignored for drawing and rotation up to
                // and including its release.
                insideScrollbar = RectTransformUtility.RectangleContainsScreenPoint(paletteScrollBar.GetComponent<RectTransform>(), Input.mousePosition);
            }
            
            if(!insideScrollbar)
            {
                if(buildState == BuildState.Draw || buildState == BuildState.Erase)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        mouseDownPosition = Input.mousePosition;
                        prevMousePosition = mouseDownPosition;
                        mouseDownTimer = Time.realtimeSinceStartup;
                    }

                    if (Input.GetMouseButtonUp(0))
                    {
                        // A release counts as a tap if it is either quick or short. Example: a 0.5
                        // s hold that moved 4 px is a tap, and so is a 30 px flick under 0.1 s. A
                        // tap still rotates the camera by its small drag delta below.
                        if(Time.realtimeSinceStartup - mouseDownTimer < mouseDownTimerMax || Vector3.Distance(mouseDownPosition, Input.mousePosition) < minOffsetDistance)
                        {
                            Ray ray = buildCamera.ScreenPointToRay(Input.mousePosition);
                            RaycastHit hit;
                            // Only colliders within 100 units of the camera can be edited.
                            if (Physics.Raycast(ray, out hit, 100.0f))
                            {
                                // For a cube hit, this gives the hit cube's own cell origin in
                                // floor-corner coordinates.
                                Vector3 oldCubePosition = GetCubePosition(hit.transform.position);
                                Vector3 hitNormal = hit.normal;
                                // The surface normal scaled by floorScale is a step of exactly one
                                // cell toward the face that was tapped.
                                Vector3 hitFlatNormal = hitNormal * MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.floorScale;
                                if(currentColorIndex > -1 && buildState == BuildState.Draw)
                                {
                                    // Add the cube
                                    Vector3 newCubePosition = oldCubePosition + hitFlatNormal;
                                    // On the floor, the cell is taken from the hit point itself
                                    // and placed on the bottom layer.
                                    if(hit.collider.gameObject.tag == "Floor")
                                    {
                                        newCubePosition = GetCubePosition(hit.point); 
                                        newCubePosition.y = 0;
                                    }
                                    // Dividing by floorScale and flooring gives the cell index.
                                    // Example: floorScale 2 and x 5.3 give cell 2.
                                    int x = (int)Mathf.Floor(newCubePosition.x / MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.floorScale);
                                    int y = (int)Mathf.Floor(newCubePosition.y / MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.floorScale);
                                    int z = (int)Mathf.Floor(newCubePosition.z / MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.floorScale);
                                    Debug.LogFormat("hit.point {0} hit.transform.position {1} oldCubePosition {2} newCubePosition {3} xyz ({4},{5},{6})", hit.point, hit.transform.position, oldCubePosition.ToString("F3"), newCubePosition.ToString("F3"), x, y, z);
                                    // Cells outside the grid are ignored, so taps past the edges
                                    // or on the top face of the highest layer add nothing.
                                    if(x >= 0 && x < gameManager.gridWidth && z >= 0 && z < gameManager.gridDepth && y >= 0 && y < gameManager.gridHeight)
                                    {
                                        BuildAndDestroy_Cube cube = gameManager.cubeMap.GetCube(x, y, z);
                                        cube.SetColorIndex(currentColorIndex);
                                        cube.GetComponent<Rigidbody>().isKinematic = true;
                                        UpdateUsedBlocksUI();
                                    }
                                }
                                else
                                {
                                    // Erasing always clears the tapped cube's own cell, not its
                                    // neighbour.
                                    int x = (int)Mathf.Floor(oldCubePosition.x / MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.floorScale);
                                    int y = (int)Mathf.Floor(oldCubePosition.y / MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.floorScale);
                                    int z = (int)Mathf.Floor(oldCubePosition.z / MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.floorScale);
                                    if(x >= 0 && x < gameManager.gridWidth && z >= 0 && z < gameManager.gridDepth && y >= 0 && y < gameManager.gridHeight)
                                    {
                                        BuildAndDestroy_Cube cube = gameManager.cubeMap.GetCube(x, y, z);
                                        cube.SetColorIndex(-1);
                                        UpdateUsedBlocksUI();
                                    }
                                }
                            }
                        }
                    }

                    // Only horizontal movement turns the camera, about world up through the floor.
                    // Example: a 50 px drag at speed 0.1 turns 5 degrees.
                    if (Input.GetMouseButton(0))
                    {
                        Vector3 delta =  Input.mousePosition - prevMousePosition;
                        buildCamera.transform.RotateAround(floor.transform.position, Vector3.up, delta.x * rotationSpeed);
                        prevMousePosition = Input.mousePosition;
                    }
                }
            }

            // This reset runs in every build state, so a palette-bar press never carries over into
            // the next press.
            if(Input.GetMouseButtonUp(0))
            {
                insideScrollbar = false;
            }
        }
    }
    /// <summary>
    /// Converts a world point into coordinates measured from the floor's minimum corner. The
    /// floor's centre is subtracted and its extents added, then y is lowered by 1 plus half a cell.
    /// Example: floor at the origin with extents (10, 1, 10), floorScale 2 and point (3, 3, -4)
    /// give (13, 2, 6), which is cell (6, 1, 3).
    /// </summary>
    private Vector3 GetCubePosition(Vector3 hitPosition)
    {
        Vector3 newCubePosition = hitPosition;
        newCubePosition -= floor.transform.position;
        Vector3 floorExtents = floor.GetComponent<Renderer>().bounds.extents;
        newCubePosition += floorExtents;
        newCubePosition.y -= 1 + 0.5f * MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.floorScale;

        return newCubePosition;
    }
    
    public Texture2D RenderToTexture()
    {
        // Uses the separate renderToTextureCamera, so the image does not depend on how the build
        // camera was orbited.
        return Singleton<CommonFunctions>.Instance.RenderToTexture(renderToTextureCamera);
    }

    public void ClearBoard()
    {
        // The confirmation popup is closed before the cube map is cleared.
        confirmationPopup.ClosePopup();
        MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.ClearCubeMap();		
    }

    public void UpdateUsedBlocksUI()
    {
        BuildAndDestroy_GameManager gameManager = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance;
        // The counter label is optional; without it, the active count is not even queried.
        if(usedBlocksText != null)
        {
            int numActive = gameManager.cubeMap.GetNumActive();
            usedBlocksText.text = string.Format("USED BLOCKS\n{0}", numActive);
        }
    }
}
