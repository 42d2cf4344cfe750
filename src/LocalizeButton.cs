/*
 * On Start, styles this Button from its localization key: the button's own Image gets sprite slot
 * 0, child Images tagged Overlay get slot 1, and the button takes the entry's ColorBlock. An empty
 * key leaves the button as authored.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeButton : MonoBehaviour
{
    public string key = "";

    void Start()
    {
        if (key.Length > 0)
        {
            LocalizationButtonData buttonData = Singleton<LocalizationManager>.Instance.GetButtonData(key);
            Button buttonComponent = GetComponent<Button>();
            buttonComponent.GetComponent<Image>().sprite = Singleton<LocalizationManager>.Instance.GetButtonSprite(key, 0);
            // GetComponentsInChildren includes this object's own Image, so a root image tagged
            // Overlay also gets slot 1.
            Image[] images = GetComponentsInChildren<Image>();
            foreach (Image image in images)
            {
                if (image.tag == "Overlay")
                {
                    image.sprite = Singleton<LocalizationManager>.Instance.GetButtonSprite(key, 1);
                }
            }
            buttonComponent.colors = buttonData.colorBlock;
        }
    }
}
