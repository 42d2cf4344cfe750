/*
 * Editor-created asset for one zone: its producers' data, in row order, plus upgrade settings.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Data", menuName = "Idle/Zone Data", order = 1)]
public class Idle_ZoneData : ScriptableObject
{
    public Idle_ProducerData[] producerData;

    public int[] levelUpgrades;
    public int numUpgradesPerProducer;
    public float producerUpgradeMuliplier;
    public ExponentNumber producerUpgradeStartCost;
}
