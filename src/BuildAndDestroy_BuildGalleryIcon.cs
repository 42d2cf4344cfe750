/*
 * One gallery tile bound to a custom level by its index. Every refresh looks the level up again in
 * the game manager's save data. UpdateData stores the index and then runs UpdateShareCode, which
 * also runs UpdateLock, followed by UpdateTextureData. Together these set the share code text, the
 * lock and empty-level overlays, the level label and the preview image. LoadLevel uses the stored
 * index to open that level for building.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildAndDestroy_BuildGalleryIcon : MonoBehaviour
{
    public int levelIndex = 0;
    public int shareCode = 0;
    public RawImage previewImage;
    public Text shareCodeText;
    public GameObject sharing;
    public Text unlockLevelText;
    public GameObject locked;
    public GameObject emptyLevel;
    Texture2D previewTexture;

    void Start()
    {
        // Copying the material gives each tile its own instance, so material changes on one
        // preview do not reach the others.
        Material newMat = new Material(previewImage.material);
        previewImage.material = newMat;
    }

    void Update()
    {
        
    }

    public void Init(int shareCodeRef)
    {
        shareCode = shareCodeRef;
    }

    public void UpdateData(int index)
    {
        // This stored index is the one LoadLevel later opens.
        levelIndex = index;
        BuildAndDestroy_SavedLevelData savedLevelData = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.saveData.customLevels[index];
        UpdateShareCode(index);
        UpdateTextureData(index);
    }

    public void UpdateTextureData(int index)
    {
        BuildAndDestroy_SavedLevelData savedLevelData = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.saveData.customLevels[index];
        // When a level has no preview bytes, the texture already shown stays in place.
        if(savedLevelData.previewBytes != null && savedLevelData.previewBytes.Length > 0)
        {
            // LoadImage resizes the texture to the stored image, so 256x256 is only the starting
            // size; each refresh loads into the one texture this icon made.
            if (previewTexture == null)
            {
                previewTexture = new Texture2D(256, 256);
            }
            Texture2D tex = previewTexture;
            tex.LoadImage(savedLevelData.previewBytes);
            previewImage.texture = tex;
        }
    }

    public void UpdateShareCode(int index)
    {
        BuildAndDestroy_SavedLevelData savedLevelData = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.saveData.customLevels[index];
        shareCode = savedLevelData.shareCode;
        // The share code label is optional; the lock objects below are not null-checked.
        if(shareCodeText != null)
        {
            shareCodeText.text = shareCode.ToString();
        }
        UpdateLock(index);
    }

    public void UpdateLock(int index)
    {
        BuildAndDestroy_SavedLevelData savedLevelData = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.saveData.customLevels[index];
        // A level is locked when its 1-based number exceeds GetLevel. Example: GetLevel 3 unlocks
        // indices 0 to 2 and locks index 3.
        bool isLocked = (index + 1 > MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.GetLevel());
        
        if(sharing != null)
        {
            // A share code of -1 marks an empty slot. Unlocked slots show either the sharing badge
            // or the empty marker, never both.
            sharing.SetActive(!isLocked && savedLevelData.shareCode > -1);
        }
        locked.SetActive(isLocked);
        emptyLevel.SetActive(!isLocked && savedLevelData.shareCode == -1);
        unlockLevelText.text = "Level " + (index + 1);
    }
    
    public void LoadLevel()
    {
        BuildAndDestroy_SavedLevelData savedLevelData = MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.saveData.customLevels[levelIndex];
        // The game manager switches to building with this index first, and the stored level string
        // is applied after that.
        MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.GoToBuild(levelIndex);
        MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.LoadLevelFromString(savedLevelData.levelString);
    }
}
