/*
 * Moves one fish. While free and visible it swims sideways, turning with a new random speed each
 * time it passes a screen edge; a Player-tagged collider touching it in the Collecting board state
 * marks it collected, after which it rides on the hook. A dropped fish falls under Rigidbody2D
 * physics and is reset once it is a full screen below the view. Placement and speed use
 * boardManager's random generator and game data, so SetHookConnector must have run before Start
 * calls Reset.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Fishing_Fish : MonoBehaviour {
  public float speed;
  public float screenWidth;
  public float direction = 1;
  public GameObject fishSprite;
  public GameObject fishSpecialSprite;
  public GameObject hook;
  public GameObject fishHookLocation;
  public Fishing_BoardManager boardManager;
  public bool collected;
  public int fishType;
  public int fishSection;
  public int rareType;
  public Vector3 targetPosition = Vector3.zero;
  public Vector3 currentPosition = Vector3.zero;
  public bool dropFish;
  public Vector3 dropVelocity = Vector3.zero;
  public float dropSpeed;
  public float angularVelocity = 1;
  public float gravity;
  public Vector3 testLocalPosition;
  public Vector3 testGlobalPosition;

  private Animator animator;
  private SpriteRenderer spriteRenderer;
  private Rigidbody2D rb;

  void Awake() {
    animator = fishSprite.GetComponent<Animator>();
    rb = gameObject.GetComponent<Rigidbody2D>();
    spriteRenderer = fishSprite.GetComponent<SpriteRenderer>();
    // Half the screen width in pixels; SetNewFishPosition spreads x over this range centred on
    // zero, so a 1080-wide screen gives 540 and x from -270 to 270.
    screenWidth = Screen.width / 2f;
  }

  // Use this for initialization
  void Start () {
    Reset();
	}

  public void Reset() {
    GetComponent<BoxCollider2D>().enabled = true;
    rb.gravityScale = 0;
    rb.velocity = Vector3.zero;
    rb.angularVelocity = 0;
    collected = false;
    SetNewFishPosition();

    dropFish = false;
    dropSpeed = 0;

    // Clears physics, the caught and dropped flags and rotation, then picks a new random spot,
    // restoring a free swimming fish.
    animator.StopPlayback();

    Quaternion rotation = Quaternion.Euler(0,0,0);
    fishSprite.transform.localRotation = rotation;
    transform.localRotation = rotation;
    

    if(animator.isActiveAndEnabled)animator.Play("idle");
  }

  public void DropFish() {
    animator.Play("idle");
    transform.position = Vector3.zero;
    // Maps Random() from 0..1 to -1..1, giving a sideways velocity between -dropVelocity.x and
    // +dropVelocity.x; dropVelocity.z is used as the gravity scale, not as a velocity.
    float velx = (boardManager.randomGenerator.Random() * 2.0f - 1.0f) * dropVelocity.x;
    rb.velocity = new Vector3(velx, dropVelocity.y , 0);
    rb.gravityScale = dropVelocity.z;
    rb.angularVelocity = angularVelocity;
    GetComponent<BoxCollider2D>().enabled = true;

    collected = false;
    dropFish = true;

    fishSprite.GetComponent<SpriteRenderer>().flipX = false;
  }

  public void ResetDropFish() {
    if(dropFish) {
      Reset();
    }
  }

  public void SetFishType(int newFishSection, int newFishType, int newRareType) {
    fishSection = newFishSection;
    fishType = newFishType;
    rareType = newRareType;
  }

  public void SetHookConnector(GameObject hookConnector , Fishing_BoardManager boardManagerRef) {
    hook = hookConnector;
    boardManager = boardManagerRef;
  }

  private void LateUpdate() {
    bool isVisible = boardManager.IsFishViewable(this);
    
    // Only free fish toggle visibility, and only when it changes, so sprite and collider follow
    // the board's view test without work every frame.
    if(collected == false && dropFish == false && isVisible != fishSprite.activeSelf) {
      fishSprite.SetActive(isVisible);
      if (fishSpecialSprite != null) fishSpecialSprite.SetActive(isVisible);
      GetComponent<BoxCollider2D>().enabled = isVisible;
    }
	  
    if(collected) {
      // Snaps to the hook, then shifts by hook minus fishHookLocation, so the fish's own hook
      // point, which moves with it, ends up on the hook.
      transform.position = hook.transform.position;
      Vector3 fishOffset = transform.position - fishHookLocation.transform.position;
      transform.position += fishOffset;
      if (fishSpecialSprite != null) fishSpecialSprite.SetActive(false);
      GetComponent<BoxCollider2D>().enabled = false;
    }
    else if(dropFish) {
      // A dropped fish resets once its screen y is below -Screen.height, one whole screen under
      // the bottom edge.
      if (boardManager.MainCamera.WorldToScreenPoint(transform.position).y < -Screen.height) Reset();
    }
    else if(isVisible) {
      Vector3 newPosition = transform.localPosition;
      Vector3 curScreenPoint = boardManager.MainCamera.WorldToScreenPoint(transform.position);

      // Turns only when heading further out (left past x 0 or right past Screen.width), so a fish
      // already turned back is not flipped again while still off screen.
      if(direction < 0 && curScreenPoint.x < 0 || direction > 0 && curScreenPoint.x > Screen.width) {
        SetDirection(-direction);
        SetNewRandomSpeed();
      }

      newPosition.x = newPosition.x + speed * Time.deltaTime * direction;
      transform.localPosition = newPosition;
    }
  }

  public void SetDirection(float newDirection) {
    direction = newDirection;
    fishSprite.GetComponent<SpriteRenderer>().flipX = direction < 0;
  }

  public void SetNewFishPosition() {
    SetDirection(boardManager.randomGenerator.Random() > 0.5f ? -1 : 1);

    SetNewRandomSpeed();
    
    Vector3 newPosition = transform.localPosition;
    newPosition.x = boardManager.randomGenerator.Random() * screenWidth - screenWidth / 2.0f;
    do {
      // Depth is section start plus a random part of the section's range, scaled and negated; with
      // section 2, start 10 and range 5 the depth is 20 to 25 units. Draws repeat until the depth
      // reaches minFishDepth.
      newPosition.y = -(fishSection * boardManager.gameData.depthStartPerFishSection + boardManager.randomGenerator.Random() * boardManager.gameData.depthRangePerFishSection) * boardManager.gameData.translateMultiplier;
    } while ( Mathf.Abs(newPosition.y) < boardManager.gameData.minFishDepth * boardManager.gameData.translateMultiplier);
    newPosition.z = 2;
    transform.localPosition = newPosition;
    currentPosition = targetPosition = transform.localPosition;
  }

  public void SetNewRandomSpeed() {
    // Maps Random() linearly: 0 gives minSpeed and 1 gives maxSpeed.
    speed = boardManager.randomGenerator.Random() * (boardManager.gameData.maxSpeed - boardManager.gameData.minSpeed) + boardManager.gameData.minSpeed;
  }

  void OnTriggerEnter2D(Collider2D col) {
    // Touches outside the Collecting state, or on a fish already collected, are ignored, so
    // CollectedFish runs once per catch until Reset or DropFish clears collected.
    if (boardManager.boardState != Fishing_BoardManager.BoardState.Collecting) { return; }
    if (collected) { return; }

    if(col.tag.Equals("Player")) { 
      collected = true;
      fishSprite.GetComponent<SpriteRenderer>().flipX = false;
      animator.Play("caught");
      boardManager.CollectedFish(this);
    }
  }
}
