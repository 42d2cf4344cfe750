/*
 * Runs the in-game top panel, which shows moves left and up to three block goals. Start applies
 * palette colours and panel sprites and caches one Animator per goal animation. InitGoals packs
 * the board's active goals (entries above -1) into goalValues. Each frame, Update lowers every
 * tracked value by one toward the board's current goal, playing a pop animation at each step, so a
 * large drop plays over several frames. UpdateBlockCount writes the current counts and swaps a
 * goal's text for its checkmark once that goal reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_InGame_TopPanel : BlockGame_Menu_BasePopup {

  public GameObject topPanel;

  public GameObject[] titlePanels;
  public Text[] titleTexts;
  public GameObject[] bodyPanels;

  public Text movesText;

  public int numBlocks = 3;

  Vector3 tempVector = Vector3.zero;

  /// <summary>
  /// These are the displayed goal values. They trail the board's live goals until Update catches
  /// them up.
  /// </summary>
  protected int[] goalValues = new int[3];
  BlockGame_Block[] goalBlocks;

  public GameObject[] goalAnimations;
  protected Animator[] goalAnimators;

  public override void Start() {
    BlockGame_GameData gd = MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData;

    for (int i = 0; i < titleTexts.Length; i++) {
      titleTexts[i].color = gd.palette.uiPanelTitleTextColor;
    }
    movesText.color = gd.palette.uiPanelInsideBodyTextColor;

    if (topPanel != null) {
      Singleton<CommonFunctions>.Instance.TintPanel(topPanel, gd.palette.uiPanelBodyColor);
      Singleton<CommonFunctions>.Instance.ReplacePanelSprite(topPanel, gd.UIData.panelSprite);
    }

    for (int i = 0; i < titlePanels.Length; i++) {
      Singleton<CommonFunctions>.Instance.TintPanel(titlePanels[i], gd.palette.uiPanelTitleColor);
      Singleton<CommonFunctions>.Instance.ReplacePanelSprite(titlePanels[i], gd.UIData.panelSprite);
    }

    for (int i = 0; i < bodyPanels.Length; i++) {
      Singleton<CommonFunctions>.Instance.TintPanel(bodyPanels[i], gd.palette.uiPanelInsideBodyColor);
      Singleton<CommonFunctions>.Instance.ReplacePanelSprite(bodyPanels[i], gd.UIData.panelSprite);
    }

    // Animators are stored by goal position, matching the packed order used in InitGoals and
    // Update.
    goalAnimators = new Animator[goalAnimations.Length];
    for (int i = 0; i < goalAnimations.Length; i++) {
      goalAnimators[i] = goalAnimations[i].GetComponent<Animator>();
    }
    goalBlocks = new BlockGame_Block[numBlocks];
  }

  /// <summary>
  /// Packs active goals to the front, e.g. blocksGoal {-1, 5, -1, 8} gives goalValues {5, 8, _}.
  /// </summary>
  public override void InitGoals() {
    base.InitGoals();
    UpdateMoves();
    int totalGoals = 0;
    for (int i = 0; i < MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksGoal.Length; i++) {
      if (MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksGoal[i] > -1) {
        goalValues[totalGoals] = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksGoal[i];
        totalGoals++;
        // Stops at three goals so writes stay inside goalValues.
        if (totalGoals >= goalValues.Length) {
          break;
        }
      }
    }
  }

  /// <summary>
  /// Does one decrement per goal per frame, e.g. a shown 5 with a live 2 pops on three frames in a
  /// row. Each active goal position needs a slot in goalValues and goalAnimators.
  /// </summary>
  public override void Update() {
    int totalGoals = 0;
    for (int i = 0; i < MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksGoal.Length; i++) {
      if (MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksGoal[i] > -1) {
        if (goalValues[totalGoals] > MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksGoal[i]) {
          goalValues[totalGoals]--;
          goalAnimators[totalGoals].Play("Goal animation pop");
        }
        totalGoals++;
      }
    }
  }

  public void UpdateBlockCount() {
    int totalGoals = 0;
    for (int i = 0; i < MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksGoal.Length; i++) {
      if (MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksGoal[i] > -1) {
        goalText[totalGoals].text = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksGoal[i].ToString();
        // The checkmark check makes the swap happen only once per goal.
        if (MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.blocksGoal[i] == 0 && !goalCheckmarks[totalGoals].isActiveAndEnabled) {
          goalText[totalGoals].gameObject.SetActive(false);
          goalCheckmarks[totalGoals].gameObject.SetActive(true);
        }
        totalGoals++;
      }
      // Stops once numBlocks goals have been counted.
      if (totalGoals >= numBlocks) {
        break;
      }
    }
  }

  public void UpdateMoves() {
    movesText.text = MonoBehaviourSingleton<BlockGame_BoardManager>.Instance.movesLeft.ToString();
  }

}
