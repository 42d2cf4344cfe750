/*
 * One gallery entry. SetFishIconData stores its fish type and rarity and gives the image or sprite
 * its own material copy with the fish texture; UpdateText fills the labels from the board
 * manager's caught data, the rarity's special text and localized "bonus" style. Update hides the
 * fish picture when none of the icon's corners lies inside a rectangle twice the screen size.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fishing_FishGalleryIcon : MonoBehaviour {
  public Text numCaughtText;
  public Text bonusText;
  public Text numLeftForNextBonusText;
  public Text fishValueText;
  public GameObject fishSprite;
  public RawImage fishImage;
  public GameObject overlay;
  public int numCaught;
  public int bonus = 1;
  public int numLeftForNextBonus;
  public int fishType;
  public int fishRare;
  
  public Fishing_BoardManager boardManager;
  private Vector3[] objectCorners = new Vector3[4];
  private Rect screenRect;

  // Use this for initialization
  void Start() {
    // Spans -Screen.width..Screen.width and -Screen.height..Screen.height, so world corners up to
    // a full screen off in any direction still count as inside.
    screenRect = new Rect(-Screen.width, -Screen.height, Screen.width * 2, Screen.height * 2);
  }

  public void SetBoardManager(Fishing_BoardManager boardManagerRef) {
    boardManager = boardManagerRef;
  }

  /// <summary>
  /// UpdateText shows the board manager's counts, not these two fields.
  /// </summary>
  public void AddCaught() {
    ++numCaught;
    --numLeftForNextBonus;
    UpdateText();
  }

  public void UpdateText() {
    // data.w is the current bonus multiplier, data.x > 0 enables the next-bonus line and the alpha
    // of 1, and data.y and data.z show as "y/z".
    Vector4 data = boardManager.GetNumCaughtData(fishType);
    string specialValue = boardManager.gameData.fishGenerationValues[fishRare].specialFishText;
    numCaughtText.text = specialValue;
    bonusText.text = string.Format("{0}x", data.w);

    
    LocalizationTextData textData = Singleton<LocalizationManager>.Instance.GetTextData("bonus");
    // For example, with w 2, fishBonusIncrement 1, y 3 and z 5 the text is "3x", the localized
    // word, the separator, then "3/5".
    numLeftForNextBonusText.text = data.x > 0 ? string.Format("{0}x {1}{4}{2}/{3}", data.w + boardManager.gameData.fishBonusIncrement, textData.value, data.y, data.z, boardManager.gameData.fishGalleryNextBonusSeparator) : "";
    numLeftForNextBonusText.color = textData.color;

    numLeftForNextBonusText.font = Singleton<LocalizationManager>.Instance.GetFontForTextDataKey("bonus");
    numLeftForNextBonusText.fontSize = textData.fontSize;

    float alpha = data.x > 0 ? 1.0f : -1.0f;
    if (fishImage != null) {
      fishImage.material.SetFloat("_Alpha", alpha);
    }
    else if (fishSprite != null) {
      fishSprite.GetComponent<SpriteRenderer>().material.SetFloat("_Alpha", alpha);
    }

    // The overlay shows only for rarities whose special text is non-empty, the same text written
    // to numCaughtText above.
    overlay.SetActive(boardManager.gameData.fishGenerationValues[fishRare].specialFishText.Length > 0);
  }

  public void SetFishValueString(string fishValueString) {
    fishValueText.text = fishValueString;
  }

  public void SetFishIconData(int whichFish, int rareValue, Texture2D fishTexture) {
    fishType = whichFish;
    fishRare = rareValue;

    if(fishImage != null) {
      // Copying the material keeps each icon's _SecondaryTexture from changing every other icon
      // that uses the same material.
      fishImage.material = new Material(fishImage.material);
      fishImage.texture = fishTexture;
      fishImage.material.SetTexture("_SecondaryTexture", fishTexture);
    }
    else if (fishSprite != null) {
      SpriteRenderer fishSpriteRenderer = fishSprite.GetComponent<SpriteRenderer>();

      Material fishLocalMaterial = new Material(fishSpriteRenderer.material);
      fishSpriteRenderer.material = fishLocalMaterial;

      fishSpriteRenderer.material.SetTexture("_SecondaryTexture", fishTexture);
      fishSpriteRenderer.material.SetTexture("_MainTex", fishTexture);
    }
  }

  // Update is called once per frame
  void Update() {
    GetComponent<RectTransform>().GetWorldCorners(objectCorners);
    // result stays true only when no corner lies in screenRect, which hides the picture.
    bool result = true;

    foreach (Vector3 corner in objectCorners) {
      if (screenRect.Contains(corner)) {
        result = false;
        break;
      }
    }
    if (fishImage != null) fishImage.gameObject.SetActive(!result);
    else if (fishSprite != null) fishSprite.SetActive(!result);
  }
}
