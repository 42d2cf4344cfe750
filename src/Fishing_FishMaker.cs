/*
 * Fish design tool built on ObjectMaker. Start hides the slider and button areas and generates up
 * to numPreMadeFish random designs, each stored as a slider-value string in fishStrings. AddFish,
 * UndoAddLastFish, FishFromList and RemoveCurrentFishFromList add, remove and browse that list,
 * each routing through SetCurrentFishIndex, which wraps the index and updates its label.
 * SendFishList opens a mail draft with the list as code, and Exit renders each camera to a
 * texture.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public class Fishing_FishMaker : ObjectMaker {
  public Camera[] renderCameras;
  public GameObject[] exitSprites;
  private Texture2D[] finalTextures;
  public string sliderValuesString;
  public List<float> sliderValues;
  public List<string> fishStrings;
  public int currentFishIndex;
  public Text fishCount;
  public Text fishIndexText;
  public Image background;
  public bool checkForDuplicates = true;
  public int numPreMadeFish = 1000;

  override protected void Awake() {
    base.Awake();
    // Exit fills one slot per render camera, so exitSprites needs at least as many entries as
    // renderCameras.
    finalTextures = new Texture2D[exitSprites.Length];
  }

	// Use this for initialization
	override protected void Start () {
    base.Start();
    sliderArea.SetActive(false);
    buttonArea.SetActive(false);
    UpdateTextCount();
    // With checkForDuplicates on, repeated random designs are skipped, so the list can end up with
    // fewer than numPreMadeFish entries.
    for (int i = 0; i < numPreMadeFish; ++i) {
      RandomizeFish();
      AddFish();
    }
	}
	
	// Update is called once per frame
	override protected void Update () {
	  
	}

  public Texture2D[] Exit() {
    sliderValuesString = GetSliderValuesString();
    GetSliderValues(sliderValues);
    for (int i = 0; i < renderCameras.Length; ++i) {
      finalTextures[i] = Singleton<CommonFunctions>.Instance.RenderToTexture(renderCameras[i]);
    }
    return finalTextures;
  }

  public void AddFish() {
    string currentFishString = GetSliderValuesString();
    // Adds when duplicates are allowed or the string is not listed yet; a skipped duplicate leaves
    // the index as it was, but the design is still randomized afterwards.
    if ((checkForDuplicates && fishStrings.FindIndex(r=> r.Equals(currentFishString)) == -1) || !checkForDuplicates) {
      fishStrings.Add(currentFishString);
      SetCurrentFishIndex(fishStrings.Count - 1);
    }
    UpdateTextCount();
    RandomizeFish();
  }

  public void UndoAddLastFish() {
    if (fishStrings.Count > 0) {
      fishStrings.RemoveAt(fishStrings.Count - 1);
      // Points at the new last entry; on an empty list SetCurrentFishIndex leaves -1 and the label
      // shows 0.
      SetCurrentFishIndex(fishStrings.Count - 1);
      if (fishStrings.Count > 0) {
        string lastFish = fishStrings[fishStrings.Count - 1];
        Debug.LogFormat("SetSliderValuesFromString lastFishString {0}", lastFish);
        SetSliderValuesFromString(lastFish);
      }
    }
    UpdateTextCount();
  }

  public void RandomizeFish() {
    Randomize();
    SetRandomColorsFromColorGroupToAllParts(UnityEngine.Random.value);
  }

  public void FlipBackground() {
    Vector3 newScale = background.transform.localScale;
    newScale.y = -newScale.y;
    background.transform.localScale = newScale;
  }

  public void FishFromList(int direction) {
    if (fishStrings.Count > 0) {
      // Stepping past either end wraps: with 5 entries, index 4 plus 1 gives 0 and index 0 minus 1
      // gives 4.
      SetCurrentFishIndex(currentFishIndex + direction);
      string fishString = fishStrings[currentFishIndex];
      Debug.LogFormat("FishFromList direction {0} FishFromList {1}", direction, fishString);
      SetSliderValuesFromString(fishString);
    }
    UpdateTextCount();
  }

  public void RemoveCurrentFishFromList() {
    if (fishStrings.Count > 0) {
      fishStrings.RemoveAt(currentFishIndex);
      // After a removal, currentFishIndex holds the entry that moved into the removed slot (the
      // last entry when the removed one was last), and an empty list makes the index -1.
      SetCurrentFishIndex(Mathf.Min(fishStrings.Count - 1, currentFishIndex));
      if (fishStrings.Count > 0) {
        string fishString = fishStrings[currentFishIndex];
        SetSliderValuesFromString(fishString);
      }
    }
    UpdateTextCount();
  }

  public void SetCurrentFishIndex(int newFishIndex) {
    currentFishIndex = newFishIndex;
    // Out-of-range values jump to the far end rather than wrapping by remainder: with 5 entries, 4
    // + 2 = 6 becomes 0, not 1.
    if (currentFishIndex < 0) currentFishIndex = fishStrings.Count - 1;
    if (currentFishIndex > fishStrings.Count - 1) currentFishIndex = 0;
    fishIndexText.text = (currentFishIndex + 1).ToString();
  }

  public void UpdateTextCount() {
    fishCount.text = fishStrings.Count + " fish in list";
  }

  public void SendFishList() {
    string to = "fishdesigner@mail.example";
    string subject = MyEscapeURL("Fish list");
    // The body is a C# array literal of the design strings, ready to paste into code. Subject and
    // body are escaped, so the body's quotes and newlines reach the mail as they are.
    string body = "string[] fishStrings = {";
    for(int i=0; i < fishStrings.Count; ++i) {
      body += "\"" + fishStrings[i] + "\"";
      // A comma follows every entry except the last.
      body += (i < fishStrings.Count - 1 ? ",\n" : "\n");
    }
    body += "};";
    Application.OpenURL("mailto:" + to + "?subject=" + subject + "&body=" + MyEscapeURL(body));
  }

  private string MyEscapeURL(string url) {
    return WWW.EscapeURL(url).Replace("+", "%20");
  }
}
