/*
 * Shows an animated booster icon whose frames are this booster's powerup sprites from the game
 * data. The frame animation advances only while animate is true. The icon's material is copied in
 * Awake and tinted once in Start, using colour index 6 when the element colour has a -2 component
 * and 0 otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_InGame_BottomPanelBooster : BlockGame_FrameAnimation {

  public bool animate = true;
  public int boosterIndex = 0;
  protected int blockColorIndex = 0;

  public override void Awake() {
    base.Awake();
    // Each icon gets its own material copy, so tint values set later change this Image alone and
    // not others that share the original material.
    Material material = new Material(GetComponent<Image>().material);
    GetComponent<Image>().material = material;
  }

  public override void Start() {
    base.Start();
    BlockGame_GameData gd = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
    // A -2 in any of x, y or z for this booster's element colour selects block colour index 6;
    // otherwise index 0 is kept.
    if ((int)gd.gameElements.elementColors[boosterIndex].x == -2 || (int)gd.gameElements.elementColors[boosterIndex].y == -2 || (int)gd.gameElements.elementColors[boosterIndex].z == -2) {
      blockColorIndex = 6;
    }
    TintSprite();
  }

  // Update is called once per frame
  public override void Update() {
    if (animate) {
      base.Update();
    }
  }

  public override void UpdateSprite() {
    Sprite newSprite = GetSprite(spriteIndex);
    GetComponent<Image>().sprite = newSprite;
  }

  public void SetBoosterIndex(int newBoosterIndex) {
    // Only stores the index. A caller such as SelectBooster must then call UpdateSprite to show
    // the new frames.
    boosterIndex = newBoosterIndex;
  }

  /// <summary>
  /// The frame count is the number of sprites of this booster's powerup.
  /// </summary>
  public override int GetNumSprites() {
    return MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData.powerupData[boosterIndex].spriteIndices.Length;
  }
  public override Sprite GetSprite(int spriteIndex) {
    BlockGame_GameData gd = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
    // The frame number is mapped through spriteIndices into the shared sprite list, e.g.
    // spriteIndices {4, 5} and frame 1 give sprites[5].
    int whichSprite = gd.powerupData[boosterIndex].spriteIndices[spriteIndex];
    return gd.gameElements.sprites[whichSprite];
  }

  public void TintSprite() {
    // The element sprite number is the booster index offset by the board's element start, e.g.
    // start 10 and booster 2 give 12.
    int whichSprite = boosterIndex + MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.GetElementStartIndex();
    Material material = GetComponent<Image>().material;
    Singleton<BlockGame_BlockFunctions>.Instance.TintBlockOrElementMaterial(material, whichSprite, blockColorIndex);
  }
}
