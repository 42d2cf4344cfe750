/*
 * Persistent helper singleton for UI and screen work: it tints image materials through three
 * shader color properties, swaps sprites, classifies the screen by its width-to-height ratio,
 * signs the angle between vectors and copies a camera's render target into a Texture2D.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonFunctions : Singleton<CommonFunctions>
{
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Needs at least three colors; entries 0, 1 and 2 become the red, green and blue tints.
    /// </summary>
    public void TintMaterial(Material material, Color[] colors)
    {
        TintSprite(material, colors[0], colors[1], colors[2]);
    }

    public void TintSprite(Material material, Color redTint, Color greenTint, Color blueTint)
    {
        material.SetColor("_ColorRedTint", redTint);
        material.SetColor("_ColorGreenTint", greenTint);
        material.SetColor("_ColorBlueTint", blueTint);
    }

    public void TintPanel(GameObject panelObject, Color[] colors)
    {
        TintImage(panelObject.GetComponent<Image>(), colors);
    }

    public void TintButton(Button buttonObject, Color[] colors)
    {
        TintImage(buttonObject.GetComponent<Image>(), colors);
    }

    public void TintImage(Image image, Color[] colors)
    {
        // Copies the material so only this image changes and not others that share the original;
        // each call makes a new Material.
        Material material = new Material(image.material);
        Singleton<CommonFunctions>.Instance.TintMaterial(material, colors);
        image.material = material;
    }

    public void ReplaceImageSprite(Image image, Sprite sprite)
    {
        image.sprite = sprite;
    }

    public void ReplacePanelSprite(GameObject panelObject, Sprite sprite)
    {
        ReplaceImageSprite(panelObject.GetComponent<Image>(), sprite);
    }

    public void ReplaceButtonSprite(Button buttonObject, Sprite sprite)
    {
        ReplaceImageSprite(buttonObject.GetComponent<Image>(), sprite);
    }

    public bool IsIPhoneX()
    {
        return false;
    }

    public bool IsTallDevice()
    {
        Debug.LogFormat("Screen width {0} x Screen height {1}", new object[] { Screen.width, Screen.height });
        float ar = (float)Screen.width / (float)Screen.height;
        Debug.LogFormat("IsTallDevice() {0}/{1} = {2}", new object[] { (float)Screen.width, (float)Screen.height, (float)Screen.width / (float)Screen.height });
        // A ratio below 0.56 counts as tall: 1080x2340 gives 0.46 (tall), while 1080x1920 gives
        // 0.5625 (not tall).
        return ar < 0.56f;
    }

    public bool IsWideDevice()
    {
        float ar = (float)Screen.width / (float)Screen.height;
        // && binds before ||, so wide means a ratio of 0.74 or more, or 0.66 or more on screens at
        // least 1024 pixels across; 720x1080 is not wide, 1536x2048 is.
        return ar >= 0.66f && Screen.width >= 1024 || ar >= 0.74f;
    }

    public float CalculateVectorAngle(Vector3 direction, Vector3 forward)
    {
        // Acos of the dot product gives 0 to 180 degrees for unit vectors; direction.x sets the
        // sign, e.g. (-1,0,0) against (0,0,1) gives -90.
        float angle = Mathf.Acos(Vector3.Dot(direction, forward)) * Mathf.Rad2Deg;
        if (direction.x < 0f)
        {
            angle = -angle;
        }
        return angle;
    }

    public Texture2D RenderToTexture(Camera renderCamera)
    {
        int width = renderCamera.targetTexture.width;
        int height = renderCamera.targetTexture.height;
        Texture2D renderTexture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        renderCamera.Render();
        // ReadPixels reads from the active RenderTexture, so the camera's target is made active
        // for the read and reset afterwards; the camera must have a target texture.
        RenderTexture.active = renderCamera.targetTexture;
        renderTexture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        renderTexture.Apply();
        RenderTexture.active = null;
        return renderTexture;
    }
}
