/*
 * A single level-progress marker that compares the board manager's currentLevelProgress with its
 * own index and shows the matching images.
 */
using UnityEngine;

public class BuildAndDestroy_LevelProgress : MonoBehaviour
{
    public BuildAndDestroy_BoardManager boardManager;
    public int levelProgressIndex;
    public GameObject emptyImage;
    public GameObject currentImage;
    public GameObject finishedImage;

    // Use this for initialization
    void Start()
    {
        emptyImage.SetActive(true);
        currentImage.SetActive(false);
        finishedImage.SetActive(false);
    }

    public void UpdateUI()
    {
        // Example with index 2: progress 1 shows empty, progress 2 shows both empty and current,
        // and progress 3 shows finished.
        emptyImage.SetActive(boardManager.currentLevelProgress <= levelProgressIndex);
        currentImage.SetActive(boardManager.currentLevelProgress == levelProgressIndex);
        finishedImage.SetActive(boardManager.currentLevelProgress > levelProgressIndex);
    }
}
