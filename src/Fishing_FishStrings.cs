using UnityEngine;

/// <summary>
/// Fish designs, one slider-value string per fish type in fish type order, as
/// Fishing_FishMaker.SendFishList writes them out.
/// </summary>
[CreateAssetMenu(fileName = "Data", menuName = "Fishing/FishStrings", order = 1)]
public class Fishing_FishStrings : ScriptableObject 
{
    public string[] fishStrings;
}
