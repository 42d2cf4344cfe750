/*
 * Controls one level button on the map for a 1-based level number, which is turned into a 0-based
 * index for every game manager call. Tint picks grey, completed or current colours, lights one
 * star per earned star and tints the present. The current-level colours override the completed
 * ones. A click opens the level only when it is unlocked, or when DEBUG is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_LevelButton : MonoBehaviour {

  public enum LevelButtonState {
    NotComplete,
    Completed,
    Current
  }

  public int levelFromOne = 1;
  public GameObject button;
  public GameObject[] stars;
  public Text levelText;
  public LevelButtonState buttonState;

  public GameObject present;
  public GameObject presentSprite;

  // Use this for initialization
  void Start() {

  }

  // Update is called once per frame
  void Update() {

  }

  public void ShowPresent(bool show) {
    // Calls SetActive only when the requested state differs from the present one.
    if (show && !present.activeSelf || !show && present.activeSelf) {
      present.SetActive(show);
    }
  }

  public void Tint() {

    BlockGame_GameData gd = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;

    SpriteRenderer sr = button.GetComponent<SpriteRenderer>();
    sr.sprite = gd.UIData.mapButton;

    Color[] colors = gd.palette.mapButtonGrayedOutColors;
    levelText.color = gd.palette.mapButtonGrayedOutTextColor;

    // Any earned star marks the level as completed.
    if (MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GetLevelStars(levelFromOne - 1) > 0) {
      colors = gd.palette.mapButtonCompleteColors;
      levelText.color = gd.palette.mapButtonCompletedTextColor;
    }

    // A level is current when it comes right after the last completed index, e.g. last completed 4
    // (level 5) makes level 6 current. This check runs after the completed check, so it wins.
    if (MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GetLastCompletedLevel() == levelFromOne - 2) {
      colors = gd.palette.mapButtonCurrentColors;
      levelText.color = gd.palette.mapButtonCurrentTextColor;
    }

    // The three palette colours feed the material's red, green and blue tint channels in that
    // order.
    Color redTint = colors[0];
    Color greenTint = colors[1];
    Color blueTint = colors[2];
    sr.material.SetColor("_ColorRedTint", redTint);
    sr.material.SetColor("_ColorGreenTint", greenTint);
    sr.material.SetColor("_ColorBlueTint", blueTint);


    // All stars are switched off first, then the first numStars are filled in and shown. numStars
    // must not exceed stars.Length.
    for (int i = 0; i < stars.Length; i++) {
      if (stars[i].activeSelf) {
        stars[i].SetActive(false);
      }
    }
    int numStars = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GetLevelStars(levelFromOne - 1);
    for (int i = 0; i < numStars; i++) {
      SpriteRenderer srStar = stars[i].GetComponent<SpriteRenderer>();
      srStar.sprite = gd.UIData.starFilled;
      redTint = gd.palette.starFilledColors[0];
      greenTint = gd.palette.starFilledColors[1];
      blueTint = gd.palette.starFilledColors[2];
      srStar.material.SetColor("_ColorRedTint", redTint);
      srStar.material.SetColor("_ColorGreenTint", greenTint);
      srStar.material.SetColor("_ColorBlueTint", blueTint);
      if (!stars[i].activeSelf) {
        stars[i].SetActive(true);
      }
    }

    TintPresent();
  }

  public void TintPresent() {

    BlockGame_GameData gd = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
    SpriteRenderer sr = presentSprite.GetComponent<SpriteRenderer>();

    // presentColors holds palette indices, stored as numbers and cast to int, into pieceColors
    // rather than colours.
    int redTintIndex = (int)gd.palette.presentColors[0];
    Color redTint = gd.palette.pieceColors[redTintIndex];
    sr.material.SetColor("_ColorRedTint", redTint);

    int greenTintIndex = (int)gd.palette.presentColors[1];
    Color greenTint = gd.palette.pieceColors[greenTintIndex];
    sr.material.SetColor("_ColorGreenTint", greenTint);

    int blueTintIndex = (int)gd.palette.presentColors[2];
    Color blueTint = gd.palette.pieceColors[blueTintIndex];
    sr.material.SetColor("_ColorBlueTint", blueTint);

  }

  public void SetLevelFromOne(int newLevelFromOne) {
    levelFromOne = newLevelFromOne;
    // Changing the level also refreshes the label and reruns Tint, so the colours match the new
    // level.
    levelText.text = levelFromOne.ToString();
    Tint();
  }

  public void GoToLevelStartScreen() {
    int levelForClick = levelFromOne - 1;
    // Opens the level when it is at most one past the last completed index, e.g. last completed 4
    // allows levelFromOne 6 (index 5) but not 7.
    if (MonoBehaviourSingleton<BlockGame_GameManager>.Instance.DEBUG || MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GetLastCompletedLevel() >= levelForClick - 1) {
      MonoBehaviourSingleton<BlockGame_GameManager>.Instance.LoadLevelAndGoToStartScreen(levelForClick);
    }
  }

  public void GoToPresentMenu() {
    MonoBehaviourSingleton<BlockGame_GameManager>.Instance.GoToPresentMenu();
  }

}
