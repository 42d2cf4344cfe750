/*
 * One palette icon. Init stores the icon's index and owning scroll bar, tints the child Button's
 * Image and swaps its sprite when one is given. Index 0 also shows the eraser label. IconSelected
 * reports the index to the scroll bar, which then calls SelectIcon on every icon to show or hide
 * its selected label.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildAndDestroy_PaletteScrollBarIcon : MonoBehaviour
{
    int iconIndex;
    public Text selectedText;
    public Text eraserText;
    public BuildAndDestroy_PaletteScrollBar paletteScrollBar;

    void Awake()
    {
        // Both labels start hidden; Init turns on the eraser label for index 0.
        selectedText.gameObject.SetActive(false);
        eraserText.gameObject.SetActive(false);
    }

    public void Init(int index, BuildAndDestroy_PaletteScrollBar palleteScrollBarRef, Color color, Sprite sprite)
    {
        this.iconIndex = index;
        this.paletteScrollBar = palleteScrollBarRef;
        if (this.iconIndex == 0)
        {
            this.eraserText.gameObject.SetActive(true);
        }
        this.GetComponentInChildren<Button>().GetComponent<Image>().color = color;
        // A null sprite keeps whatever sprite the prefab's image already has.
        if (sprite != null)
        {
            this.GetComponentInChildren<Button>().GetComponent<Image>().sprite = sprite;
        }
    }
    
	// Update is called once per frame
	void Update () 
    {
		
	}

    public void IconSelected()
    {
        paletteScrollBar.IconSelected(this.iconIndex);
    }

    public void SelectIcon(bool select)
    {
        if (select)
        {
            this.selectedText.gameObject.SetActive(true);
        }
        else
        {
            if (this.selectedText.gameObject.activeSelf)
            {
                this.selectedText.gameObject.SetActive(false);
            }
        }
    }
}
