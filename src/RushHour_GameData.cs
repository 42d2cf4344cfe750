/*
 * Asset, created from the editor's asset menu, holding the grid size, each piece's footprint with
 * entry 0 as the special car, the special car's row, and the localization and sound data.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "RushHour/GameData", order = 1)]
public class RushHour_GameData : ScriptableObject
{
    public int          gridWidth = 6;
    public int          gridHeight = 6;

    public Vector2[]    gamePieces;
    public int          specialRow = 2;

    public CommonLocalizationData   commonLocalizationData;
    public LocalizationData         localizationData;
    public CommonSoundData          soundData;
}
