/*
 * Aquarium zone that opens the fish editor the first time a fish is bought and saves each fish's
 * design with the zone. Designs are saved as every fish's slider string joined by ';' and restored
 * by splitting on ';'. Restored fish that are already bought start swimming.
 */
using UnityEngine;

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

        // Level 1 right after a successful upgrade means the fish was just bought, so it goes
        // straight into the editor.
        if (upgraded && producers[producerIndex].GetLevel() == 1)
        {
            SetZoneState(ZoneState.InZone);
            ((IdleAquarium_GameManager)Idle_GameManager.Instance).GoToFishMaker();
        }
        return upgraded;
    }

    public override string GetGameSpecificSerlializedData()
    {
        string data = "";
        for (int producerIndex = 0; producerIndex < producers.Length; producerIndex++)
        {
            Idle_Producer producer = producers[producerIndex];

            // A null string adds nothing, so that fish's slot is left empty.
            data += ((IdleAquarium_Fish)producer).sliderValuesString;

            // Separators go only between entries; three fish "a", "b" and "c" give "a;b;c", so a
            // slider string must not contain ';' or later fish would shift.
            data += producerIndex < (producers.Length - 1) ? ";" : "";

        }
        return data;
    }

    public override void LoadGameSpecificSerlializedData(string data)
    {
        // An empty string splits into one empty entry, which clears the first fish's string.
        string[] fishValuesStrings = data.Split(';');

        // Stops at whichever is shorter, so extra saved entries are ignored and fish without an
        // entry keep their current string.
        for (int producerIndex = 0; producerIndex < producers.Length && producerIndex < fishValuesStrings.Length; producerIndex++)
        {
            IdleAquarium_Fish fish = (IdleAquarium_Fish)producers[producerIndex];
            fish.sliderValuesString = fishValuesStrings[producerIndex];
            // A bought fish starts swimming, as it does when it leaves the fish editor.
            if (fish.GetLevel() > 0)
                fish.PositionFish();
        }
    }
}
