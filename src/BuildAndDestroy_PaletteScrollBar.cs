/*
 * A horizontal palette inside a ScrollRect. AddIcons resizes the content rect and places icons in
 * a row, iconSize apart from iconStart. Icon 0 is white with no sprite, and icon i takes
 * colors[i-1] and sprites[i-1]. Each icon reports clicks to IconSelected, which marks only that
 * icon as selected and passes index-1 to the build manager, so icon 0 maps to -1. It then switches
 * the build state to Draw. ScrollToStart restores the starting scroll position.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BuildAndDestroy_PaletteScrollBar : MonoBehaviour
{
    public ScrollRect scrollRect;
    public GameObject iconsParent;
    public Vector3 iconStart;
    public float iconSize;

    /// <summary>
    /// Filled by AddIcons in index order, so position i holds icon i; IconSelected depends on this.
    /// </summary>
    public List<BuildAndDestroy_PaletteScrollBarIcon> scrollIcons = new List<BuildAndDestroy_PaletteScrollBarIcon>();

    public int selectedIconIndex;
    public Vector2 scrollStart = new Vector2(1, 0);

    // Use this for initialization
    void Start()
    {
    }

    public void AddIcons(int numIcons, BuildAndDestroy_PaletteScrollBarIcon iconPrefab, Color[] colors, Sprite[] sprites)
    {
        Vector3 iconPosition = iconStart;
        Vector2 offset = Vector2.zero;
        RectTransform rect = iconsParent.GetComponent<RectTransform>();

        // Keeps the left offset's x and zeroes its y.
        offset.x = rect.offsetMin.x;
        offset.y = 0;
        rect.offsetMin = offset;

        // Widens the content to the numIcons-1 icons made below; for example numIcons 10 at 80
        // gives 720 less the existing right offset.
        offset.x = (numIcons - 1) * iconSize - rect.offsetMax.x;
        offset.y = 0;
        rect.offsetMax = offset;

        // Creates numIcons-1 icons: the last colour is the empty one, which the eraser icon stands
        // for.
        for (int i = 0; i < numIcons - 1; i++)
        {
            BuildAndDestroy_PaletteScrollBarIcon iconChild = Instantiate(iconPrefab);
            // Icon 3 shows colors[2]. An empty array makes every icon white; a non-empty one needs
            // at least numIcons-2 entries.
            Color color = (i == 0 || colors.Length == 0) ? Color.white : colors[i - 1];
            // An empty sprite array gives null, and Init then keeps the prefab's sprite.
            Sprite sprite = (i == 0 || sprites.Length == 0) ? null : sprites[i - 1];
            iconChild.Init(i, this, color, sprite);
            iconChild.transform.SetParent(iconsParent.transform);
            iconChild.transform.localPosition = iconPosition;
            iconChild.transform.localScale = Vector3.one;
            this.scrollIcons.Add(iconChild);
            iconPosition.x += iconSize;
        }
    }

    public void ScrollToStart()
    {
        // The vertical position is overwritten right after, so only scrollStart.x takes effect.
        scrollRect.normalizedPosition = scrollStart;
        scrollRect.verticalNormalizedPosition = 1f;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void IconSelected(int iconIndex)
    {
        BuildAndDestroy_BuildManager buildManager = BuildAndDestroy_GameManager.Instance.buildManager;
        selectedIconIndex = iconIndex;

        for (int i = 0; i < this.scrollIcons.Count; i++)
        {
            this.scrollIcons[i].SelectIcon(i == iconIndex);
        }

        Debug.LogFormat("SelectColor({0}", selectedIconIndex);
        // Icon 0 gives -1, and icon 3 gives colour index 2, matching colors[i-1] in AddIcons.
        buildManager.SetColorIndex(selectedIconIndex - 1);
        buildManager.SetBuildState(BuildAndDestroy_BuildManager.BuildState.Draw);
    }
}
