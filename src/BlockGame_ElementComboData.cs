using UnityEngine;

/// <summary>
/// Editor asset holding the list of element combinations.
/// </summary>
[CreateAssetMenu (fileName = "Data", menuName = "BlockGame/Element Combo Data", order = 1)]
public class BlockGame_ElementComboData : ScriptableObject {
	public Element_Combinations[] elementCombinations;
}

/// <summary>
/// One entry of the element combination list.
/// </summary>
[System.Serializable]
public class Element_Combinations {
}
