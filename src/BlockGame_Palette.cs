using UnityEngine;

/// <summary>
/// Designers edit only the index fields; each hidden Color field matches one index field and is not
/// shown in the inspector.
/// </summary>
[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/Palette", order = 1)]
public class BlockGame_Palette : ScriptableObject {

	public Color[] pieceColors;							// the default color pallete for the pieces
	
	/// <summary>
	/// These entries index into pieceColors, so each one must be less than pieceColors.Length.
	/// </summary>
	public int[] elementColorIndices;					// the default color pallete for the elements
	
	/// <summary>
	/// Hidden from the inspector because it mirrors elementColorIndices.
	/// </summary>
	[HideInInspector]
	public Color[] elementColors;

	public int[] mapBackgroundColorsIndices;		// the default color pallete for the map background color
	
	[HideInInspector]
	public Color[] mapBackgroundColors;
	
	public int[] mapButtonGrayedOutColorsIndices;	// the default color pallete for the map buttons grayed out (locked stage)
	
	[HideInInspector]
	public Color[] mapButtonGrayedOutColors;
	public int mapButtonGrayedOutTextColorIndex;	// the default colors for the font color for the level number on the map buttons grayed out (locked stage)
	[HideInInspector]
	public Color mapButtonGrayedOutTextColor;
	
	public int[] mapButtonCurrentColorsIndices;		// the default color pallete for the current map button color (current level)
	[HideInInspector]
	public Color[] mapButtonCurrentColors;
	public int mapButtonCurrentTextColorIndex;		// the default colors for the font color for the level number on the current map color (current level)
	[HideInInspector]
	public Color mapButtonCurrentTextColor;
	
	public int[] mapButtonCompleteColorsIndices;		// the default color pallete for the map buttons (completed stage)
	[HideInInspector]
	public Color[] mapButtonCompleteColors;
	public int mapButtonCompletedTextColorIndex;		// the default colors for the font color for the level number on the map buttons (completed stage)
	[HideInInspector]
	public Color mapButtonCompletedTextColor;
	
	// these colors are used for all maps
	public Vector3[] mapDecorationsBigIndices;			// the default color pallete for the big map decorations
	[HideInInspector]
	public Color[] mapDecorationsBig1;					// independent color variation 1
	[HideInInspector]
	public Color[] mapDecorationsBig2;					// independent color variation 2
	[HideInInspector]
	public Color[] mapDecorationsBig3;					// independent color variation 3
	
	/// <summary>
	/// Index triples for the six small decoration colour variations below.
	/// </summary>
	public Vector3[] mapDecorationsSmallIndices;		// the default color pallete for the small map decorations
	[HideInInspector]
	public Color[] mapDecorationsSmall1;				// independent color variation 1
	[HideInInspector]
	public Color[] mapDecorationsSmall2;				// independent color variation 2
	[HideInInspector]
	public Color[] mapDecorationsSmall3;				// independent color variation 3
	[HideInInspector]
	public Color[] mapDecorationsSmall4;				// independent color variation 4
	[HideInInspector]
	public Color[] mapDecorationsSmall5;				// independent color variation 5
	[HideInInspector]
	public Color[] mapDecorationsSmall6;				// independent color variation 6
	
	/// <summary>
	/// Index triples for the two cloud colour variations below.
	/// </summary>
	public Vector3[] mapDecorationsCloudIndices;		// the default color pallete for the map cloud decorations
	[HideInInspector]
	public Color[] mapDecorationsCloud1;				// independent color variation 1
	[HideInInspector]
	public Color[] mapDecorationsCloud2;				// independent color variation 2

	/// <summary>
	/// Index triples for the empty and filled star colours.
	/// </summary>
	public Vector3[] starColorIndices;					// the default colors for the star on a map with 0 stars, and with 1, 2 or 3 stars
	[HideInInspector]
	public Color[] starEmptyColors;
	[HideInInspector]
	public Color[] starFilledColors;

	/// <summary>
	/// The four components are palette indices feeding the hidden colour array and text colour
	/// below.
	/// </summary>
	public Vector4 uiPanelTitleColorIndices;			// the default color pallette for the UI Panel Title (TitleColor1 -> TitleColor4 before darkening area, TitleFontColor later in list is the default font color for the title when on top of the normal block color)
	[HideInInspector]
	public Color[] uiPanelTitleColor;
	[HideInInspector]
	public Color uiPanelTitleTextColor;

	public Vector4 uiPanelBodyColorIndices;				// the default color pallete for the UI Panel Body (BodyColor1 -> BodyColor4 before darkening area, BodyFontColor later in list is the default font color for the title when on top of the normal block color)
	[HideInInspector]
	public Color[] uiPanelBodyColor;
	[HideInInspector]
	public Color uiPanelBodyTextColor;
	
	public Vector4 uiPanelInsideBodyColorIndices;		// the default color pallete for the UI Panel Inside Body (InsideBodyColor1 -> BodyColor4 before darkening area, InsideBodyFontColor later in list is the default font color for the title when on top of the normal block color)
	[HideInInspector]
	public Color[] uiPanelInsideBodyColor;
	[HideInInspector]
	public Color uiPanelInsideBodyTextColor;
	
	public Vector4 buttonColorIndices;					// the default color pallete for the UI buttons (ButtonColor1 -> ButtonColor4 before darkening area, ButtonFontColor later in list is the default font color for the title when on top of the normal block color)
	[HideInInspector]
	public Color[] buttonColor;
	[HideInInspector]
	public Color buttonTextColor;

	public Vector4 buttonCancelColorIndices;			// the default color pallete for the UI buttons (CancelButtonColor1 -> ButtonColor4 before darkening area, CancelButtonFontColor later in list is the default font color for the title when on top of the normal block color)
	[HideInInspector]
	public Color[] buttonCancelColor;
	[HideInInspector]
	public Color buttonCancelTextColor;

	/// <summary>
	/// x holds the goal font colour index and y the checkmark colour index.
	/// </summary>
	public Vector2 goalColorIndices;					// the default color pallete for the UI goal icons (GoalFontColor -> GoalCheckmarkColor)
	[HideInInspector]
	public Color goalTextColor;
	[HideInInspector]
	public Color goalCheckmarkColor;

	public Vector3 borderColors;					// the colors for the game text when the block sprites are used for the game board
	public Vector3 presentColors;

	/// <summary>
	/// These defaults only hold while white sits at index 5 and black at index 6; reordering
	/// pieceColors means updating both.
	/// </summary>
	public int whiteIndex = 5;						// the index of white color in the palette
	public int blackIndex = 6;						// the index of black color in the palette
}
