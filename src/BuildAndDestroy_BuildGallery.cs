/*
 * Lays out one gallery icon per saved custom level in a two-column grid inside a scroll view, then
 * has each icon fill itself from the game manager's save data by its list position. InitIcons
 * sizes the content rect, creates the icons, and calls UpdateData. UpdateLockData refreshes only
 * the lock overlays. Pressing Escape returns to the main menu through the board manager. Each
 * enable scrolls to the top and restarts a short timer, so Update scrolls to the top once more
 * about 0.1 s later.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildAndDestroy_BuildGallery : MonoBehaviour
{
    public BuildAndDestroy_BuildGalleryIcon buildGalleryIconPrefab;
    public List<BuildAndDestroy_BuildGalleryIcon> buildGalleryIcons = new List<BuildAndDestroy_BuildGalleryIcon>();
    public GameObject iconsParent;
    public Vector3 fishIconStart;
    public Camera mainCamera;
    public float minIconStartY;
    public float maxRatio = 0.75f;
    public float minRatio = 0.45f;
    public float maxIconStartY = -500;
    public float iconSize;
    public ScrollRect scrollRect;
    public BuildAndDestroy_BoardManager boardManager;

    /// <summary>
    /// In ScrollRect normalized space, (0, 1) is the left edge and the top.
    /// </summary>
    private Vector2 scrollTop = new Vector2(0, 1);

    void Start()
    {
        scrollRect.normalizedPosition = scrollTop;
        scrollRect.verticalNormalizedPosition = 1;
        float value = ((float)Screen.width / (float)Screen.height) - minRatio;
        float maxValue = maxRatio - minRatio;
        float result = value / maxValue; 
    }
    
    public void InitIcons(List<BuildAndDestroy_SavedLevelData> customLevels)
    {
        Vector3 position = fishIconStart; 
        Vector2 bottomOffset = Vector2.zero;
        RectTransform rectTransform = iconsParent.GetComponent<RectTransform>();
        bottomOffset.x = rectTransform.offsetMin.x;
        bottomOffset.y = 0;
        // Zeroing offsetMin.y pins the content's bottom edge to its anchor, so only the top edge
        // below moves. rect.height is read after this change.
        rectTransform.offsetMin = bottomOffset;
        bottomOffset.x = rectTransform.offsetMax.x;
        // Two icons share a row, so the content grows by half the level count times iconSize.
        // Example: 10 levels, iconSize 200, height 800 and start y -100 give 1000 - 800 + 100 =
        // 300.
        bottomOffset.y = (customLevels.Count * iconSize) / 2 - rectTransform.rect.height - fishIconStart.y;
        rectTransform.offsetMax = bottomOffset;
        for (int i = 0; i < customLevels.Count; i++)
        {
            BuildAndDestroy_BuildGalleryIcon buildGalleryIcon = Instantiate<BuildAndDestroy_BuildGalleryIcon>(buildGalleryIconPrefab);    
            buildGalleryIcon.transform.SetParent(iconsParent.transform);
            buildGalleryIcon.transform.localPosition = position;
            buildGalleryIcon.transform.localScale = Vector3.one;
            buildGalleryIcons.Add(buildGalleryIcon);
            // x is mirrored after every icon, and y drops only after odd indices. Icons 0 and 1
            // share the first row, and icons 2 and 3 share the next.
            position.x = -position.x;
            if (i % 2 == 1)
            {
                position.y -= iconSize;
            }
        }
        // The content rect was just resized, so the view is reset to the top before the icons are
        // filled.
        ScrollToTop();
        UpdateData();
    }

    [ContextMenu("ScrollToTop")]
    public void ScrollToTop()
    {
        scrollRect.normalizedPosition = scrollTop; 
        scrollRect.verticalNormalizedPosition = 1;
    }

    public void UpdateData()
    {
        for(int i = 0; i < buildGalleryIcons.Count; i++)
        {
            BuildAndDestroy_BuildGalleryIcon buildGalleryIcon = buildGalleryIcons[i];
            // The icon reads saveData.customLevels[i] itself, so every index here must be valid in
            // that list as well as in the one passed to InitIcons.
            buildGalleryIcon.UpdateData(i);
        }
    }

    public void UpdateLockData()
    {
        for(int i = 0; i < buildGalleryIcons.Count; i++)
        {
            BuildAndDestroy_BuildGalleryIcon buildGalleryIcon = buildGalleryIcons[i];
            buildGalleryIcon.UpdateLock(i);
        }
    }

    /// <summary>
    /// The timer starts at 0, so the delayed scroll also runs once after the first enable.
    /// </summary>
    float onEnableTimer = 0;
    float onEnableTimerMax = 0.1f;
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            boardManager.GoToMainMenu();
        }

        if(onEnableTimer < onEnableTimerMax)
        {
            onEnableTimer += Time.deltaTime;
            // Only the frame in which the timer crosses the limit scrolls. After that, the outer
            // check stays false until OnEnable resets the timer.
            if(onEnableTimer > onEnableTimerMax)
            {
                ScrollToTop();
            }
        }
    }

    void OnEnable()
    {
        ScrollToTop();
        onEnableTimer = 0;
    }
}
