/*
 * Editor asset for one localization set: fonts, keyed text, button and image entries, and four
 * sprite arrays that LocalizationManager indexes by a button entry's type and a sprite slot.
 */
using UnityEngine;

/// <summary>
/// Localization data.
/// </summary>
[CreateAssetMenu(fileName = "Data", menuName = "Common/Localization Data", order = 1)]
public class LocalizationData : ScriptableObject
{
    public Font commonFont;
    public Font fontAwesome;
    public LocalizationTextData[] textData;
    public Sprite[] specialButton;
    public Sprite[] squareButton;
    public Sprite[] roundButton;
    public Sprite[] emptyButton;
    public LocalizationButtonData[] buttonData;
    public LocalizationImageData[] imageData;
}
