/*
 * Asset holding color arrays for water, board, and fisherman body and head.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Fishing/FishingPalette", order = 1)]
public class Fishing_Palette : ScriptableObject 
{
    public Color[] water;
    public Color[] board;
    public Color[] fishermanBody;
    public Color[] fishermanHead;
}
