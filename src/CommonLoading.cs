/*
 * Fades a loading overlay out once StartFadeOut is called, lowering the image's alpha by elapsed
 * time each frame and deactivating the object when alpha reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonLoading : MonoBehaviour
{
    public float fadeTime = 1f;
    private float currentFadeTime;
    private bool startFadeOut;

    public Image loadingImage;

    void Awake()
    {

    }

    void Start()
    {
        currentFadeTime = 0f;
    }

    public void StartFadeOut()
    {
        startFadeOut = true;
    }

    private void Update()
    {
        if (startFadeOut)
        {
            currentFadeTime += Time.deltaTime;

            Color color = loadingImage.color;
            // Alpha is the time left, e.g. fadeTime 1 after 0.25 s gives 0.75.
            color.a = fadeTime - currentFadeTime;
            loadingImage.color = color;

            if (color.a <= 0f)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
