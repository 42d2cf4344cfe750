/*
 * Styles this Text from its localization key on Start and reapplies only the color each time the
 * object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour
{
    private bool applied;

    public string key = "";

    Text myText;
    int test;

    private void Awake()
    {
        myText = GetComponent<Text>();
    }

    void Start()
    {
        SetData();
    }

    void SetData()
    {
        if (key.Length > 0)
        {
            LocalizationTextData textData = Singleton<LocalizationManager>.Instance.GetTextData(key);
            // An empty value keeps the authored text, and a font size of 0 or less keeps the
            // authored size; color and font are always replaced.
            myText.text = textData.value.Length > 0 ? textData.value : myText.text;
            myText.color = textData.color;
            myText.font = Singleton<LocalizationManager>.Instance.GetFontForTextDataKey(key);
            myText.fontSize = textData.fontSize > 0 ? textData.fontSize : myText.fontSize;
            Vector3 position = myText.transform.localPosition;
            // The offset is added rather than assigned, so each call shifts the text again.
            position += textData.offset;
            myText.transform.localPosition = position;
        }
    }

    void SetColor()
    {
        LocalizationTextData textData = Singleton<LocalizationManager>.Instance.GetTextData(key);
        if (textData != null && myText.color != textData.color)
        {
            myText.color = textData.color;
        }
    }

    private void OnEnable()
    {
        SetColor();
    }

    void Update()
    {
        
    }
}
