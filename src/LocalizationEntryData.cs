/*
 * Serializable entries that LocalizationManager finds by key. Text entries carry the string,
 * color, font choice, size and position offset for a Text; button entries pick a sprite set and a
 * ColorBlock; image entries carry a sprite, color and offset.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LocalizationTextData
{
    public enum FontType
    {
        FontNormal,
        FontAwesome
    }

    public string key;
    public string value;
    /// <summary>
    /// Text color defaults to magenta, and the constructor leaves it and the other fields at their
    /// defaults.
    /// </summary>
    public Color color = new Color(1f, 0f, 1f, 1f);
    public FontType fontType;
    public int fontSize;
    public Vector3 offset;

    public LocalizationTextData(string newKey, string newValue)
    {
        key = newKey;
        value = newValue;
    }
}

[System.Serializable]
public class LocalizationButtonData
{
    public enum ButtonType
    {
        Special,
        Square,
        Round,
        Empty
    }

    public string key;
    public ButtonType buttonType;
    public ColorBlock colorBlock;

    public LocalizationButtonData(string newKey)
    {
        key = newKey;
    }
}

[System.Serializable]
public class LocalizationImageData
{
    public string key;
    public Sprite image;
    public Color color = new Color(1f, 1f, 1f, 1f);
    public Vector3 offset;

    public LocalizationImageData(string newKey)
    {
        key = newKey;
    }
}
