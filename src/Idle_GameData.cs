/*
 * Editor-created asset holding the zone data list plus the clicker's start cost, start earnings
 * and their multipliers.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Idle/Game Data", order = 1)]
public class Idle_GameData : ScriptableObject
{
    public Idle_ZoneData[] zoneData;

    public ExponentNumber clickerStartCost;
    public float clickerCostMuliplier;
    public ExponentNumber clickerStartEarnings;
    public float clickerEarningsMuliplier;
}
