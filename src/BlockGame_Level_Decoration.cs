/*
 * Animates a map decoration by using the decoration data for decorationIndex as its frame source:
 * the frame count and each frame sprite are looked up there on request.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlockGame_Level_Decoration : BlockGame_FrameAnimation {

  public int decorationIndex = 0;

  // Use this for initialization
  public override void Start() {
    base.Start();
  }

  // Update is called once per frame
  public override void Update() {
    base.Update();
  }

  public override int GetNumSprites() {
    return MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData.decorationsData.GetSpriteLength(decorationIndex);
  }
  public override Sprite GetSprite(int spriteIndex) {
    return MonoBehaviourSingleton<BlockGame_GameManager>.Instance.gameData.decorationsData.GetSprite(decorationIndex, spriteIndex);
  }

}
