/*
 * On Start, applies the keyed image entry to this Image: sprite and color are replaced, and the
 * offset is added to the placed local position. An empty key leaves the Image unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeImage : MonoBehaviour
{
    public string key = "";

    void Start()
    {
        if (key.Length > 0)
        {
            LocalizationImageData imageData = Singleton<LocalizationManager>.Instance.GetImageData(key);
            Image imageComponent = GetComponent<Image>();
            imageComponent.sprite = imageData.image;
            imageComponent.color = imageData.color;
            Vector3 position = imageComponent.transform.localPosition;
            position += imageData.offset;
            imageComponent.transform.localPosition = position;
        }
    }
}
