/*
 * Singleton that resolves localization keys in two assets, the primary localizationData first and
 * commonLocalizationData as a fallback. Each lookup is a linear scan that returns the first entry
 * whose key matches exactly. So with duplicate keys the earliest wins, and a key found in the
 * primary asset hides the same key in the common one. The Localize components call it from their
 * Start to style Text, Button and Image components.
 */
using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
    public LocalizationData localizationData;
    public CommonLocalizationData commonLocalizationData;

    /// <summary>
    /// This lookup also works with no primary asset set; a key found in neither asset logs an error
    /// and returns null.
    /// </summary>
    public LocalizationTextData GetTextData(string key)
    {
        LocalizationTextData textData = null;
        if (localizationData != null)
        {
            textData = GetTextDataFromDataObject(key, localizationData.textData);
        }

        if (textData == null && commonLocalizationData != null)
        {
            textData = GetTextDataFromDataObject(key, commonLocalizationData.textData);
        }

        if (textData == null)
        {
            Debug.LogErrorFormat("LocalizationManager LocalizationTextData key {0} not found", new object[] { key });
        }
        return textData;
    }

    /// <summary>
    /// Returns null when no key matches; keys compare with case-sensitive string equality.
    /// </summary>
    public LocalizationTextData GetTextDataFromDataObject(string key, LocalizationTextData[] textData)
    {
        for (int index = 0; index < textData.Length; ++index)
        {
            if (textData[index].key == key)
            {
                return textData[index];
            }
        }
        return null;
    }

    /// <summary>
    /// The font comes from the same asset that held the entry: FontNormal selects that asset's
    /// commonFont, and any other type selects its fontAwesome.
    /// </summary>
    public Font GetFontForTextDataKey(string key)
    {
        LocalizationTextData textData = null;
        textData = GetTextDataFromDataObject(key, localizationData.textData);
        if (textData == null && commonLocalizationData != null)
        {
            textData = GetTextDataFromDataObject(key, commonLocalizationData.textData);
            if (textData.fontType == LocalizationTextData.FontType.FontNormal)
            {
                return commonLocalizationData.commonFont;
            }
            return commonLocalizationData.fontAwesome;
        }
        else
        {
            if (textData.fontType == LocalizationTextData.FontType.FontNormal)
            {
                return localizationData.commonFont;
            }
            return localizationData.fontAwesome; 
        }
    }

    /// <summary>
    /// Searches the primary asset, then the common one when it is set; a key found in neither logs
    /// an error and returns null.
    /// </summary>
    public LocalizationButtonData GetButtonData(string key)
    {
        LocalizationButtonData buttonData = null;
        buttonData = GetButtonDataFromDataObject(key, localizationData.buttonData);
        if (buttonData == null && commonLocalizationData != null)
        {
            buttonData = GetButtonDataFromDataObject(key, commonLocalizationData.buttonData);
        }

        if (buttonData == null)
        {
            Debug.LogErrorFormat("LocalizationManager LocalizationButtonData key {0} not found", new object[] { key });
        }
        return buttonData;
    }

    public LocalizationButtonData GetButtonDataFromDataObject(string key, LocalizationButtonData[] buttonData)
    {
        for (int index = 0; index < buttonData.Length; ++index)
        {
            if (buttonData[index].key == key)
            {
                return buttonData[index];
            }
        }
        return null;
    }

    /// <summary>
    /// which selects a slot in the sprite array for the entry's button type, and LocalizeButton
    /// uses 0 for the button image and 1 for its overlay. The primary asset is used unless it lacks
    /// the key and a common asset exists.
    /// </summary>
    public Sprite GetButtonSprite(string key, int which)
    {
        if (GetButtonDataFromDataObject(key, localizationData.buttonData) == null && commonLocalizationData != null)
        {
            return GetButtonSpriteFromDataObject(key, commonLocalizationData, which);
        }
        return GetButtonSpriteFromDataObject(key, localizationData, which);
    }

    public Sprite GetButtonSpriteFromDataObject(string key, LocalizationData dataObject, int which)
    {
        Sprite sprite = null;

        // The first matching entry decides the sprite array, and which must be a valid index in
        // it; e.g. a Round entry with which 1 returns roundButton[1]. A key missing from the asset
        // gives null.
        for (int index = 0; index < dataObject.buttonData.Length; index++)
        {
            if (dataObject.buttonData[index].key == key)
            {
                switch (dataObject.buttonData[index].buttonType)
                {
                    case LocalizationButtonData.ButtonType.Special:
                        sprite = dataObject.specialButton[which];
                        break;
                    case LocalizationButtonData.ButtonType.Square:
                        sprite = dataObject.squareButton[which];
                        break;
                    case LocalizationButtonData.ButtonType.Round:
                        sprite = dataObject.roundButton[which];
                        break;
                    case LocalizationButtonData.ButtonType.Empty:
                        sprite = dataObject.emptyButton[which];
                        break;
                    default:
                        break;
                }
                return sprite;
            }
        }
        return sprite;
    }

    /// <summary>
    /// Same search order and failure handling as GetButtonData.
    /// </summary>
    public LocalizationImageData GetImageData(string key)
    {
        LocalizationImageData imageData = null;
        imageData = GetImageDataFromDataObject(key, localizationData.imageData);
        if (imageData == null && commonLocalizationData != null)
        {
            imageData = GetImageDataFromDataObject(key, commonLocalizationData.imageData);
        }

        if (imageData == null)
        {
            Debug.LogErrorFormat("LocalizationManager LocalizationImageData key {0} not found", new object[] { key });
        }
        return imageData;
    }

    public LocalizationImageData GetImageDataFromDataObject(string key, LocalizationImageData[] imageData)
    {
        for (int index = 0; index < imageData.Length; ++index)
        {
            if (imageData[index].key == key)
            {
                return imageData[index];
            }
        }
        return null;
    }
}
