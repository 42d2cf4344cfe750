/*
 * Builds a grid of colour buttons, paletteWidth by paletteHeight, in Start. Button k, counted row
 * by row, takes the game data's colors[k]. Clicking a button passes its index to the build manager
 * and switches to the Draw state. The last colour in the list is mapped to index -1 and its child
 * text is shown.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BuildAndDestroy_PalettePopup : MonoBehaviour
{
    public Button paletteButtonPrefab;
    public GameObject paletteButtonContainer;
    /// <summary>
    /// x and y hold the first button's local position; z and w hold the column and row spacing.
    /// </summary>
    public Vector4 topLeftButtonPosition;
    public int paletteWidth;
    public int paletteHeight;

    public BuildAndDestroy_BuildManager buildManager;


    // Use this for initialization
    void Start()
    {
        int colorIndex = 0;
        for (int row = 0; row < paletteHeight; row++)
        {
            for (int col = 0; col < paletteWidth; col++)
            {
                Button button = Instantiate(paletteButtonPrefab);
                button.transform.SetParent(paletteButtonContainer.transform);
                Vector3 position = button.transform.localPosition;
                // With (10, -20, 50, 40), column 2 and row 1 give x = 110 and y = -60; rows go
                // downward.
                position.x = topLeftButtonPosition.x + topLeftButtonPosition.z * col;
                position.y = topLeftButtonPosition.y - topLeftButtonPosition.w * row;
                button.transform.localPosition = position;
                button.transform.localScale = Vector3.one;
                // A per-iteration copy, so each listener captures its own index and not the shared
                // counter.
                int localColorIndex = colorIndex;
                // Needs at least paletteWidth*paletteHeight colours; a larger grid indexes past
                // the array.
                button.GetComponent<Image>().color = (BuildAndDestroy_GameManager.Instance.gameData.colors[localColorIndex]);
                // The tint was already set above, so only the index changes: with 8 colours, index
                // 7 becomes -1.
                localColorIndex = (localColorIndex == BuildAndDestroy_GameManager.Instance.gameData.colors.Length - 1) ? -1 : localColorIndex;
                button.onClick.RemoveAllListeners();
                button.onClick.AddListener(() => { SelectColor(localColorIndex); });
                Text text = button.GetComponentInChildren<Text>();
                if (text != null)
                {
                    // Only the button mapped to -1 shows its label.
                    text.gameObject.SetActive(localColorIndex == -1);
                }
                colorIndex++;
            }
        }
    }

    void Update()
    {
    }

    void SelectColor(int newColorIndex)
    {
        Debug.LogFormat("SelectColor({0}", newColorIndex);
        buildManager.SetColorIndex(newColorIndex);
        buildManager.SetBuildState(BuildAndDestroy_BuildManager.BuildState.Draw);
    }
}
