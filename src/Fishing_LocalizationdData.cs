/*
 * Asset grouping localization entries for text, buttons and images; the text list starts empty,
 * not null.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Fishing/Localization Data", order = 1)]
public class Fishing_LocalizationdData : ScriptableObject 
{
    public List<LocalizationTextData> textDataList = new List<LocalizationTextData>();
    public LocalizationButtonData[] buttonData;
    public LocalizationImageData[] imageData;
}
