/*
 * Serializable inspector settings for generating one group of fish: how many types, color choices,
 * special-fish labeling, value multiplier and size range.
 */
using UnityEngine;

[System.Serializable]
public class FishGenerationValues
{
    public int totalFishTypesPerSection;
    public bool changeColorOnly;
    public Color[] specialColorGroup;

    public bool specialFish;
    public string specialFishText;
    public float fishValueMultiplier;

    public float minSize;
    public float maxSize;
    public bool sameSizeAsPreviousFish;
}
