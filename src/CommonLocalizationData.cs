/*
 * Localization asset for the shared options and rate-us screens: whenever the asset is enabled, it
 * makes sure the text, button and image arrays are long enough and stamps fixed keys onto their
 * first entries. LocalizationManager falls back to these keys when the primary asset lacks them.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Common/Common Localization Data", order = 1)]
public class CommonLocalizationData : LocalizationData
{
    public void GetLocalizedText(string key)
    {
        
    }

    private void OnEnable()
    {
        // An array shorter than needed is replaced with fresh entries and loses its old contents;
        // a longer array keeps its entries past the fixed ones.
        if (textData.Length < 10)
        {
            textData = new LocalizationTextData[10];
            for (int i = 0; i < textData.Length; i++)
            {
                textData[i] = new LocalizationTextData("", "");
            }
        }

        // Keys are rewritten on every enable, so edits to these first keys don't last, while the
        // entries' other fields are kept.
        textData[0].key = "options cancel icon";
        textData[1].key = "options volume on icon";
        textData[2].key = "options volume off icon";
        textData[3].key = "options contact us icon";
        textData[4].key = "options info icon";
        textData[5].key = "options rate us icon";
        textData[6].key = "rateus cancel icon";
        textData[7].key = "rateus having fun";
        textData[8].key = "rateus please write review";
        textData[9].key = "rateus rate button text";

        if (buttonData.Length < 4)
        {
            buttonData = new LocalizationButtonData[4];
            for (int i = 0; i < buttonData.Length; i++)
            {
                buttonData[i] = new LocalizationButtonData("");
            }
        }

        buttonData[0].key = "options common button";
        buttonData[1].key = "options cancel button";
        buttonData[2].key = "rateus rate button";
        buttonData[3].key = "rateus cancel button";

        if (imageData == null || imageData.Length < 2)
        {
            imageData = new LocalizationImageData[2];
            for (int i = 0; i < imageData.Length; i++)
            {
                imageData[i] = new LocalizationImageData("");
            }
        }

        imageData[0].key = "options panel";
        imageData[1].key = "rateus panel";
    }
}
