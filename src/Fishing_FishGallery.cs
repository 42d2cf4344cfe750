/*
 * Builds and serves the fish gallery grid. InitIcons creates one icon per fish from the game data
 * prefab, places them two per row and sizes the scroll content; afterwards icons are addressed by
 * fish index through SetFishIconData, SetFishValues, UpdateFishCaught and UpdateText. Escape
 * returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Fishing_FishGallery : MonoBehaviour {
  public GameObject iconsParent;
  public Vector3 fishIconStart;
  public float iconSize;
  public ScrollRect scrollRect;
  public Fishing_BoardManager boardManager;

  public List<Fishing_FishGalleryIcon> fishGalleryIcons = new List<Fishing_FishGalleryIcon>();
  Vector2 scrollTop = new Vector2(0, 1);

  void Start() {
    scrollRect.normalizedPosition = scrollTop;
    scrollRect.verticalNormalizedPosition = 1;
  }
  /// <summary>
  /// Icons are laid out two per row, alternating sides by mirroring x. The content height is set
  /// for numFish / 2 rows, rounded up.
  /// </summary>
  public void InitIcons(int numFish) {
    Vector3 newIconPosition = fishIconStart;
    Vector2 newSize = Vector2.zero;
    RectTransform rt = iconsParent.GetComponent<RectTransform>();

    newSize.x = rt.offsetMin.x;
    newSize.y = 0;
    rt.offsetMin = newSize;
    newSize.x = rt.offsetMax.x;
    // Integer division rounds the row count up: 5 fish give (5 + 1) / 2 = 3 rows, so the content
    // is 3 * iconSize tall.
    newSize.y = ((numFish + 1) / 2 * iconSize) - rt.rect.height;
    rt.offsetMax = newSize;

    for (int i = 0; i < numFish; ++i) {
      Fishing_FishGalleryIcon newIconPrefab = GameObject.Instantiate(boardManager.gameData.fishGalleryIconPrefab);
      newIconPrefab.SetBoardManager(boardManager);
      newIconPrefab.transform.SetParent(iconsParent.transform);
      newIconPrefab.transform.localPosition = newIconPosition;
      newIconPrefab.transform.localScale = Vector3.one;
      fishGalleryIcons.Add(newIconPrefab);

      // Mirroring x alternates columns, and y drops after every odd index: icons 0 and 1 share the
      // first row at x and -x, and icon 2 starts the next row one iconSize lower.
      newIconPosition.x = -newIconPosition.x;
      if (i % 2 == 1) newIconPosition.y -= iconSize;
    }

    // The content size has just changed, so the view is set back to the top.
    scrollRect.normalizedPosition = scrollTop;
    scrollRect.verticalNormalizedPosition = 1;
  }

  public void UpdateText() {
    for(int i=0; i < fishGalleryIcons.Count; ++i) fishGalleryIcons[i].UpdateText();
  }

  public void SetFishIconData(int whichFish, int fishRare, Texture2D fishTexture) {
    // whichFish must be below the number of icons InitIcons created.
    fishGalleryIcons[whichFish].SetFishIconData(whichFish, fishRare, fishTexture);
  }

  public void SetFishValues(int whichFish, string fishValueString) {
    fishGalleryIcons[whichFish].SetFishValueString(fishValueString);
  }

  public void UpdateFishCaught(int whichFish, string fishValueString) {
    fishGalleryIcons[whichFish].UpdateText();
    fishGalleryIcons[whichFish].SetFishValueString(fishValueString);
  }

  // Update is called once per frame
  void Update () {
    if (Input.GetKeyDown(KeyCode.Escape)) {
      boardManager.GoToMainMenu();
    }
  }
}
