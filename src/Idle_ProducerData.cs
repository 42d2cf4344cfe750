/*
 * Editor-created asset giving one producer's start cost, start earnings and the per-level
 * multiplier of each.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Idle/Producer Data", order = 1)]
public class Idle_ProducerData : ScriptableObject
{
    public ExponentNumber startCost;
    public float costMultiplier;
    public ExponentNumber startEarnings;
    public float earningsMultiplier;
}
