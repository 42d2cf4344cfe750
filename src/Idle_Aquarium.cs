using UnityEngine;

/// <summary>
/// Aquarium zone: its producers are fish, each with a saved design.
/// </summary>
public class Idle_Aquarium : Idle_Zone
{
    public override void Start()
    {
        base.Start();
    }

    public override void Update()
    {
        base.Update();
    }

    public override bool UpgradeProducer(int producerIndex)
    {
        bool upgraded = base.UpgradeProducer(producerIndex);

        // Only the first level bought opens the fish editor, so a new fish is designed once and
        // later upgrades skip it.
        if (upgraded && producers[producerIndex].GetLevel() == 1)
        {
            SetZoneState(ZoneState.InZone);
            ((IdleAquarium_GameManager)Idle_GameManager.Instance).GoToFishMaker();
        }
        return upgraded;
    }

    public override string GetGameSpecificSerlializedData()
    {
        // Produces one design string per fish joined by ';', e.g. "a;b;c" for three fish, with no
        // trailing separator.
        string data = "";
        for (int producerIndex = 0; producerIndex < producers.Length; producerIndex++)
        {
            Idle_Producer producer = producers[producerIndex];

            // Every producer in this zone must be an IdleAquarium_Fish or this cast throws.
            data += ((IdleAquarium_Fish)producer).sliderValuesString;

            data += producerIndex < (producers.Length - 1) ? ";" : "";

        }
        return data;
    }

    public override void LoadGameSpecificSerlializedData(string data)
    {
        data.Split(';');

        for (int producerIndex = 0; producerIndex < producers.Length; producerIndex++)
        {
        }
    }
}
