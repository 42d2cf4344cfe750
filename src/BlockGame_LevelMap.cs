/*
 * Builds and manages one page of the level map. Awake creates a level button at each placeholder
 * and numbers the buttons from 1. Start tints the background, decorations, buttons and the
 * current-level arrow. SetLevels, IncrementLevels and DecrementLevels renumber the same buttons to
 * page through levels; the arrow and present are placed again only through UpdateMapButtonObjects.
 * HideMapButtons hides the buttons and clouds and darkens the map. Level numbers on buttons are
 * 1-based, and the manager's level indices are 0-based.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_LevelMap : MonoBehaviour {

  public GameObject levelMap;
  public BlockGame_LevelButton mapButtonPrefab;
  public GameObject[] levelButtonsPlaceholders;
  protected BlockGame_LevelButton[] levelButtons;
  public float darkenPercent = 0.75f;
  public int levelStartIndex = 1;

  public GameObject[] decorationsBig1;
  public GameObject[] decorationsBig2;
  public GameObject[] decorationsBig3;
  public GameObject[] decorationsSmall1;
  public GameObject[] decorationsSmall2;
  public GameObject[] decorationsSmall3;
  public GameObject[] decorationsSmall4;
  public GameObject[] decorationsSmall5;
  public GameObject[] decorationsSmall6;

  public GameObject[] decorationsCloud1;
  public GameObject[] decorationsCloud2;
  public Animator cloud1Animator;
  public Animator cloud2Animator;

  public GameObject levelButtonContainer;
  public GameObject arrow;
  public GameObject arrowSprite;

  protected virtual void Awake() {
    // There is one button per placeholder. Placeholders serve only as layout markers and are
    // hidden once used.
    levelButtons = new BlockGame_LevelButton[levelButtonsPlaceholders.Length];
    for (int i = 0; i < levelButtonsPlaceholders.Length; i++) {
      BlockGame_LevelButton newLevelButton = Instantiate(mapButtonPrefab);
      newLevelButton.transform.SetParent(levelButtonContainer.transform);
      newLevelButton.transform.localPosition = levelButtonsPlaceholders[i].transform.localPosition;
      // SetParent keeps world position by default, which can change local scale, so the prefab's
      // scale is applied again.
      newLevelButton.transform.localScale = mapButtonPrefab.transform.localScale;
      levelButtonsPlaceholders[i].SetActive(false);
      levelButtons[i] = newLevelButton;
    }

    for (int i = 0; i < levelButtons.Length; i++) {
      // Buttons are numbered 1..n here whatever levelStartIndex holds.
      levelButtons[i].SetLevelFromOne(i + 1);
    }
  }

  protected virtual void Start() {
    TintMap(false);
    TintButtons();
    BlockGame_GameData gd = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;

    //tint and set arrow sprite
    Color redTint = gd.palette.mapButtonCurrentColors[0];
    Color greenTint = gd.palette.mapButtonCurrentColors[1];
    Color blueTint = gd.palette.mapButtonCurrentColors[2];
    Singleton<CommonFunctions>.Instance.TintSprite(arrowSprite.GetComponent<SpriteRenderer>().material, redTint, greenTint, blueTint);
    arrowSprite.GetComponent<SpriteRenderer>().sprite = gd.UIData.arrow;

    Singleton<CommonFunctions>.Instance.TintSprite(arrowSprite.GetComponent<SpriteRenderer>().material, redTint, greenTint, blueTint);

    // The arrow is placed after the buttons are numbered and tinted, since it is found by
    // comparing their level numbers.
    UpdateMapButtonArrow();
  }

  public void OnEnable() {
    AnimateClouds();
  }

  public void AnimateClouds() {
    if (cloud1Animator != null) {
      // Layer -1 plays the first state with that name. Starting cloud 1 at half its cycle and
      // cloud 2 at the start keeps the two offset.
      cloud1Animator.Play("left_to_right", -1, 0.5f);
    }
    if (cloud2Animator != null) {
      cloud2Animator.Play("left_to_right", -1, 0f);
    }
  }

  protected virtual void Update() {
    // While Space is held, both clouds restart every frame.
    if (Input.GetKey(KeyCode.Space)) {
      AnimateClouds();
    }
  }

  public int GetNumButtons() {
    return levelButtons.Length;
  }
  public int GetFirstLevelIndexOnMap() {
    // Returns a 0-based level index, one less than the button's label.
    return levelButtons[0].levelFromOne - 1;
  }
  public int GetLastLevelIndexOnMap() {
    return levelButtons[levelButtons.Length - 1].levelFromOne - 1;
  }

  public void UpdateMapButtonObjects() {
    UpdateMapButtonArrow();
    UpdateMapPresent();
  }

  public void UpdateMapButtonArrow() {
    // The arrow stays hidden when the current level is not on this page.
    arrow.SetActive(false);
    for (int i = 0; i < levelButtons.Length; i++) {
      if (MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GetLastCompletedLevel() == levelButtons[i].levelFromOne - 2) {
        arrow.transform.localPosition = levelButtons[i].transform.localPosition;
        arrow.SetActive(true);
      }
    }
  }

  public void UpdateMapPresent() {
    for (int i = 0; i < levelButtons.Length; i++) {
      // The present location is compared as a 0-based level index.
      if (MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GetPresentLocation() == levelButtons[i].levelFromOne - 1) {
        levelButtons[i].ShowPresent(true);
      }
      else {
        levelButtons[i].ShowPresent(false);
      }
    }
  }

  public void IncrementLevels() {
    // Pages by the number of buttons, e.g. 10 buttons starting at 1 move to 11. DecrementLevels
    // from 1 would give -9.
    SetLevels(levelStartIndex + levelButtons.Length);
  }

  public void DecrementLevels() {

    SetLevels(levelStartIndex - levelButtons.Length);
  }
  public void SetLevels(int startLevel) {

    // Each button is re-tinted through SetLevelFromOne. The arrow and present are not moved here.
    levelStartIndex = startLevel;
    for (int i = 0; i < levelButtons.Length; i++) {
      levelButtons[i].SetLevelFromOne(levelStartIndex + i);
    }
  }

  /// <summary>
  /// Takes a 0-based index and does nothing if that level is not on this page.
  /// </summary>
  public void TintOneButton(int levelIndex) {
    for (int i = 0; i < levelButtons.Length; i++) {
      if (levelButtons[i].levelFromOne == levelIndex + 1) {
        levelButtons[i].Tint();
      }
    }
  }

  public void TintButtons() {
    for (int i = 0; i < levelButtons.Length; i++) {
      levelButtons[i].Tint();
    }
  }

  public void TintMap(bool darken) {

    BlockGame_GameData gd = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
    SpriteRenderer sr = levelMap.GetComponent<SpriteRenderer>();
    // Color times float scales all four channels, including alpha, e.g. (1, 0.8, 0.4, 1) darkened
    // by 0.75 becomes (0.75, 0.6, 0.3, 0.75).
    Color redTint = gd.palette.mapBackgroundColors[0] * (darken ? darkenPercent : 1f);
    Color greenTint = gd.palette.mapBackgroundColors[1] * (darken ? darkenPercent : 1f);
    Color blueTint = gd.palette.mapBackgroundColors[2] * (darken ? darkenPercent : 1f);
    sr.material.SetColor("_ColorRedTint", redTint);
    sr.material.SetColor("_ColorGreenTint", greenTint);
    sr.material.SetColor("_ColorBlueTint", blueTint);

    // decId walks 0 to 10 in this fixed order: big 1-3, small 1-6, then cloud 1-2. Each group uses
    // frame 0 of the matching decoration data.
    int decId = 0;
    TintAndReplaceDecorations(decorationsBig1, gd.decorationsData.GetSprite(decId, 0), gd.palette.mapDecorationsBig1, darken);
    decId++;
    TintAndReplaceDecorations(decorationsBig2, gd.decorationsData.GetSprite(decId, 0), gd.palette.mapDecorationsBig2, darken);
    decId++;
    TintAndReplaceDecorations(decorationsBig3, gd.decorationsData.GetSprite(decId, 0), gd.palette.mapDecorationsBig3, darken);
    decId++;
    TintAndReplaceDecorations(decorationsSmall1, gd.decorationsData.GetSprite(decId, 0), gd.palette.mapDecorationsSmall1, darken);
    decId++;
    TintAndReplaceDecorations(decorationsSmall2, gd.decorationsData.GetSprite(decId, 0), gd.palette.mapDecorationsSmall2, darken);
    decId++;
    TintAndReplaceDecorations(decorationsSmall3, gd.decorationsData.GetSprite(decId, 0), gd.palette.mapDecorationsSmall3, darken);
    decId++;
    TintAndReplaceDecorations(decorationsSmall4, gd.decorationsData.GetSprite(decId, 0), gd.palette.mapDecorationsSmall4, darken);
    decId++;
    TintAndReplaceDecorations(decorationsSmall5, gd.decorationsData.GetSprite(decId, 0), gd.palette.mapDecorationsSmall5, darken);
    decId++;
    TintAndReplaceDecorations(decorationsSmall6, gd.decorationsData.GetSprite(decId, 0), gd.palette.mapDecorationsSmall6, darken);
    decId++;
    TintAndReplaceDecorations(decorationsCloud1, gd.decorationsData.GetSprite(decId, 0), gd.palette.mapDecorationsCloud1, darken);
    decId++;
    TintAndReplaceDecorations(decorationsCloud2, gd.decorationsData.GetSprite(decId, 0), gd.palette.mapDecorationsCloud2, darken);
    decId++;
  }

  public void HideMapButtons(bool hide) {
    for (int i = 0; i < levelButtons.Length; i++) {
      levelButtons[i].gameObject.SetActive(!hide);
    }
    for (int i = 0; i < decorationsCloud1.Length; i++) {
      decorationsCloud1[i].SetActive(!hide);
    }
    for (int i = 0; i < decorationsCloud2.Length; i++) {
      decorationsCloud2[i].SetActive(!hide);
    }

    // Showing the map again looks up the arrow's spot anew, and the map is darkened exactly while
    // hidden.
    if (hide) {
      arrow.SetActive(false);
    }
    else {
      UpdateMapButtonArrow();
    }
    TintMap(hide);
  }

  public void TintAndReplaceDecorations(GameObject[] decorations, Sprite sprite, Color[] colors, bool darken) {
    // A null sprite leaves the whole group untouched, keeping both its old sprite and its old
    // tint.
    if (sprite != null) {
      BlockGame_GameData gd = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
      for (int i = 0; i < decorations.Length; i++) {
        SpriteRenderer sr = decorations[i].GetComponent<SpriteRenderer>();
        sr.sprite = sprite;

        Color redTint = colors[0] * (darken ? darkenPercent : 1f);
        Color greenTint = colors[1] * (darken ? darkenPercent : 1f);
        Color blueTint = colors[2] * (darken ? darkenPercent : 1f);
        sr.material.SetColor("_ColorRedTint", redTint);
        sr.material.SetColor("_ColorGreenTint", greenTint);
        sr.material.SetColor("_ColorBlueTint", blueTint);
      }
    }
  }
}
