/*
 * One counted-fish popup: SetFishTexture puts a fish texture on the sprite's own material at full
 * alpha, SetCountedValue sets its label, and AnimationStart activates it and plays "fadeout" until
 * AnimationDone deactivates it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fishing_CountedFish : MonoBehaviour {
  public GameObject countedSprite;
  public Text countedText;
  /// <summary>
  /// Update copies this into the material's _Alpha every frame, so any change to the field, such as
  /// one made by an animation, shows on screen the next frame.
  /// </summary>
  public float animationAlpha = 1;

  private Animator animator;

  private void Awake() {
    animator = GetComponent<Animator>();
  }

  void Update() {
    countedSprite.GetComponent<SpriteRenderer>().material.SetFloat("_Alpha", animationAlpha);
  }

  public void SetFishTexture(Texture2D fishTexture) {
    SpriteRenderer fishSpriteRenderer = countedSprite.GetComponent<SpriteRenderer>();

    // Reading material gives this renderer its own copy of the shared one (made once), so other
    // sprites sharing the original material keep their own texture.
    Material fishLocalMaterial = fishSpriteRenderer.material;
    fishSpriteRenderer.material = fishLocalMaterial;

    fishSpriteRenderer.material.SetTexture("_SecondaryTexture", fishTexture);
    // Both texture slots get the same fish texture.
    fishSpriteRenderer.material.SetTexture("_MainTex", fishTexture);

    animationAlpha = 1.0f;
    fishSpriteRenderer.material.SetFloat("_Alpha", animationAlpha);
  }

  public void SetCountedValue(string countedValue) {
    countedText.text = countedValue;
  }

  public void AnimationStart(Fishing_BoardManager boardManager) {
    gameObject.SetActive(true);
    transform.localPosition = new Vector3(-1000, -2000, 0);
    animator.Play("fadeout");
  }

  public void AnimationDone() {
    gameObject.SetActive(false);
  }
}
