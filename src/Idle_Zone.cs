/*
 * Manages the open zone: it creates the zone's producers, restores saved levels through the game
 * manager and handles upgrades. An upgrade spends money and raises a level. It then sums the
 * producer earnings and reports the sum to Idle_GameManager, whose tick adds it to the money. The
 * zone also switches between its view and the producer list canvases, and writes producer levels
 * as a comma list for saving.
 */
using UnityEngine;
using UnityEngine.UI;

public class Idle_Zone : MonoBehaviour
{
    public enum ZoneState
    {
        InZone = 0,
        ProducerOptions = 1
    }

    /// <summary>
    /// Indexes zoneCanvases and isPopup; SetZoneState does nothing when this already holds the
    /// requested value.
    /// </summary>
    public ZoneState zoneState;

    public GameObject[] zoneCanvases;
    public bool[] isPopup;

    protected Idle_ZoneData zoneData;
    protected Idle_Producer[] producers;

    public Idle_ProducerOptions producerOptions;

    int selectedProducerIndex;

    public Vector3 producerScale = new Vector3(5.0f, 5.0f, 5.0f);

    ExponentNumber zoneEarnings = new ExponentNumber();

    public Text moneyLabel;

    public virtual void Start()
    {

    }

    /// <summary>
    /// Each call makes a new set of producers at their saved levels (level 0 when none); earlier
    /// instances are not removed here.
    /// </summary>
    public void Init(int zoneIndex)
    {
        zoneData = Idle_GameManager.Instance.gameData.zoneData[zoneIndex];

        producers = new Idle_Producer[zoneData.producerData.Length];
        for (int i = 0; i < zoneData.producerData.Length; i++)
        {
            Idle_Producer producer = Instantiate<Idle_Producer>(Idle_GameManager.Instance.producerPrefab);
            producer.transform.SetParent(Idle_GameManager.Instance.producerContainer.transform);
            producer.transform.localScale = producerScale;
            producer.Init(i);
            producer.HideProducer();

            producers[i] = producer;
        }

        // Must run after the producers exist, since loading sets their levels and recomputes zone
        // earnings; InitLabels comes next so the rows show the loaded levels.
        Idle_GameManager.Instance.LoadZoneData(zoneIndex);

        producerOptions.InitLabels(zoneIndex);
    }

    public void SetZoneState(ZoneState newZoneState)
    {
        if (newZoneState != zoneState)
        {
            zoneState = newZoneState;

            // Same canvas rule as the game manager: a popup state keeps the canvases behind it.
            if (!isPopup[(int)newZoneState])
                for (int i = 0; i < zoneCanvases.Length; i++)
                    zoneCanvases[i].SetActive(false);

            if ((int)zoneState < zoneCanvases.Length)
                zoneCanvases[(int)zoneState].SetActive(true);
        }
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Refreshed every frame so tick income shows at once.
        moneyLabel.text = Idle_GameManager.Instance.GetMoney().GetString(Idle_GameManager.Instance.gameStrings.moneySign);
    }

    public void GoToProducerOptions()
    {
        SetZoneState(ZoneState.ProducerOptions);
    }

    public void GoToInZoneScreen()
    {
        SetZoneState(ZoneState.InZone);
    }

    /// <summary>
    /// Returns whether the upgrade happened; without enough money only the selected index and the
    /// producer's visibility are touched.
    /// </summary>
    public virtual bool UpgradeProducer(int producerIndex)
    {
        Debug.LogFormat("UpgradeProducer({0})", producerIndex);

        Idle_Producer producer = producers[producerIndex];

        ExponentNumber upgradeCost = producer.GetUpgradeCost();

        bool upgraded = false;

        // Greater-or-equal, so money exactly equal to the cost is enough and leaves zero.
        if (Idle_GameManager.Instance.GetMoney().GreaterOrEqualThanNumberWithExponent(upgradeCost.GetNumber(), upgradeCost.GetExponent()))
        {
            Idle_GameManager.Instance.GetMoney().SubtractWithExponent(upgradeCost.GetNumber(), upgradeCost.GetExponent());

            int producerLevel = producer.GetLevel();
            producerLevel = producerLevel + 1;
            Debug.LogFormat("Upgrading producer {0} to level ({1})", producerIndex, producerLevel);
            // SetLevel recomputes cost and earnings for the new level before the zone total is
            // summed.
            producer.SetLevel(producerLevel);
            upgraded = true;

            CalculateZoneEarnings();
        }
        else
        {
            Debug.LogFormat("Not enough money to upgrade producer ({0})", producerIndex);
        }

        // Runs even when the upgrade failed, so an already bought producer is shown anyway.
        if (producer.GetLevel() > 0)
        {
            producer.ShowProducer();
        }

        selectedProducerIndex = producerIndex;

        // Rows are refreshed only after a purchase, which also updates every row's button for the
        // lower money.
        if (upgraded)
        {
            producerOptions.UpdateLabels();
        }

        return upgraded;
    }

    public void CalculateZoneEarnings()
    {
        // Rebuilt from zero each time by adding every producer; producers at level 0 add 0.
        zoneEarnings.SetNumber(0.0f);
        for (int i = 0; i < producers.Length; i++)
        {
            Idle_Producer producer = producers[i];
            zoneEarnings.AddWithExponent(producer.GetEarnings().GetNumber(), producer.GetEarnings().GetExponent());
        }

        Debug.LogFormat("CalculateZoneEarnings() zoneEarnings {0}", zoneEarnings.GetString(Idle_GameManager.Instance.gameStrings.moneySign));

        // Pushes the new sum into the game manager's slot for the selected zone and into its
        // total.
        Idle_GameManager.Instance.UpdateCurrentZoneEarnings();
    }

    public Idle_Producer GetProducer(int producerIndex)
    {
        return producers[producerIndex];
    }

    public Idle_Producer GetSelectedProducer()
    {
        return producers[selectedProducerIndex];
    }

    public ExponentNumber GetZoneEarnings()
    {
        return zoneEarnings;
    }

    public string GetSerializedProducerLevelsString()
    {
        // Levels are joined with commas and none after the last; with no producers the result is
        // an empty string.
        string serializedProducerLevels = "";
        if (producers != null)
        {
            for (int i = 0; i < producers.Length; i++)
            {
                Idle_Producer producer = producers[i];
                serializedProducerLevels += producer.GetLevel();
                if (i < producers.Length - 1)
                    serializedProducerLevels += ",";
            }
        }

        return serializedProducerLevels;
    }

    /// <summary>
    /// Reads the string GetSerializedProducerLevelsString writes, for example "2,0,5", and shows
    /// every producer above level 0.
    /// </summary>
    public void LoadSerializedProducerLevelsString(string serializedProducerLevels)
    {
        string[] levels = serializedProducerLevels.Split(',');
        // Extra entries are ignored, and producers without an entry keep their current level.
        for (int i = 0; i < producers.Length && i < levels.Length; i++)
        {
            producers[i].SetLevel(int.Parse(levels[i]));
            if (producers[i].GetLevel() > 0)
                producers[i].ShowProducer();
        }

        CalculateZoneEarnings();
    }

    /// <summary>
    /// The base zone saves no extra data, so an empty string is stored for it.
    /// </summary>
    public virtual string GetGameSpecificSerlializedData()
    {
        return "";
    }

    public virtual void LoadGameSpecificSerlializedData(string data)
    {

    }
}
