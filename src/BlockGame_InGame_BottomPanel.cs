/*
 * Drives the in-game bottom panel, which switches between a booster selection view and a booster
 * placement view. Selection shows the booster buttons, each tinted by whether the save data holds
 * any of that booster. Picking a booster with a positive count records its type, switches to
 * placement and points the shared preview booster at that index. Booster counts are copied into
 * the text labels on Start and on every enable. GetBoosterType reports the current choice, which
 * is reset to None whenever selection is shown again.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_InGame_BottomPanel : BlockGame_Menu_BasePopup {

  public GameObject boosterSelection;
  public GameObject boosterPlacement;
  public GameObject boosterButtonsContainer;
  public Image boosterPlacementImage;
  public Text[] boosterText;
  public Button[] boosterButtons;

  public BlockGame_BoardManager.BoosterType selectedBoosterType = BlockGame_BoardManager.BoosterType.None;
  public BlockGame_InGame_BottomPanelBooster selectedBooster;

  public enum BottomPanelState {
    BoosterSelection,
    BoosterPlacement
  }
  public BottomPanelState panelState;

  public override void Start() {
    base.Start();
    UpdateBoosterText();
  }
  public override void Update() {
    base.Update();
  }

  public override void OnEnable() {
    base.OnEnable();
    UpdateBoosterText();
  }

  public void UpdateBoosterText() {
    // Labels are written only when there is exactly one label per saved booster count; otherwise
    // they keep their old text.
    if (boosterText.Length == MonoBehaviourSingleton<BlockGame_GameManager>.Instance.saveData.boosters.Length) {
      for (int i = 0; i < boosterText.Length; i++) {
        boosterText[i].text = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.saveData.boosters[i].ToString();
      }
    }
  }

  public void GoToBoosterSelection() {
    selectedBoosterType = BlockGame_BoardManager.BoosterType.None;
    panelState = BottomPanelState.BoosterSelection;
    boosterPlacement.SetActive(false);
    boosterSelection.SetActive(true);
    boosterButtonsContainer.SetActive(true);

    BlockGame_GameData gd = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;
    BlockGame_SaveData sd = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.saveData;
    for (int i = 0; i < boosterButtons.Length; i++) {
      Button boosterButton = boosterButtons[i];
      // Indexes save data by button position, so the saved booster array must be at least as long
      // as boosterButtons.
      if (sd.boosters[i] > 0) {
        Singleton<CommonFunctions>.Instance.TintButton(boosterButton, gd.palette.buttonColor);
      }
      else {
        Singleton<CommonFunctions>.Instance.TintButton(boosterButton, gd.palette.mapButtonGrayedOutColors);
      }
    }
  }
  public void GoToBoosterPlacement() {
    panelState = BottomPanelState.BoosterPlacement;
    boosterPlacement.SetActive(true);
    boosterSelection.SetActive(false);
  }

  public void SelectBooster(int which) {
    // A count of zero leaves everything unchanged, so the panel stays in selection.
    if (MonoBehaviourSingleton<BlockGame_GameManager>.Instance.saveData.boosters[which] > 0) {
      // The button index becomes the enum value with the same number, e.g. which = 2 gives the
      // BoosterType whose value is 2.
      selectedBoosterType = (BlockGame_BoardManager.BoosterType)(which);
      GoToBoosterPlacement();
      // The index is set before UpdateSprite because the sprite lookup reads powerupData for the
      // current boosterIndex.
      selectedBooster.SetBoosterIndex(which);
      selectedBooster.UpdateSprite();
    }
  }

  /// <summary>
  /// Hides the buttons but leaves panelState and selectedBoosterType as they were.
  /// </summary>
  public void HideBoosters() {
    boosterPlacement.SetActive(false);
    boosterSelection.SetActive(true);
    boosterButtonsContainer.SetActive(false);
  }

  public BlockGame_BoardManager.BoosterType GetBoosterType() {
    return selectedBoosterType;
  }
}
