/*
 * Holds one producer's level, upgrade cost and earnings, all derived from its Idle_ProducerData;
 * Show and Hide toggle its visible object.
 */
using UnityEngine;

public class Idle_Producer : MonoBehaviour
{
    public GameObject producerObject;

    public GameObject[] producerParts;

    int producerLevel;
    int producerIndex;

    Idle_ProducerData producerData;

    ExponentNumber upgradeCost;
    ExponentNumber earnings;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Reads the data of the selected zone, so SetSelectedZoneIndex must run first; the producer
    /// starts at level 0.
    /// </summary>
    public void Init(int index)
    {
        producerIndex = index;
        int zoneIndex = Idle_GameManager.Instance.GetSelectedZoneIndex();
        producerData = Idle_GameManager.Instance.gameData.zoneData[zoneIndex].producerData[producerIndex];

        upgradeCost = new ExponentNumber();
        earnings = new ExponentNumber();
        SetLevel(0);
    }

    public void ShowProducer()
    {
        producerObject.SetActive(true);
    }

    public void HideProducer()
    {
        producerObject.SetActive(false);
    }

    /// <summary>
    /// Recomputes from the start values on each call: cost is startCost times costMultiplier^level,
    /// and earnings are startEarnings times earningsMultiplier^(level-1), or 0 at level 0. For
    /// example, start cost 10 with multiplier 2 at level 3 gives 80, and start earnings 1 with
    /// multiplier 1.5 gives 2.25.
    /// </summary>
    public void SetLevel(int level)
    {
        producerLevel = level;
        upgradeCost.Copy(producerData.startCost);
        if (level > 0)
            earnings.Copy(producerData.startEarnings);
        else
            earnings.SetNumber(0.0f);

        for (int j = 0; j < level; j++)
        {
            upgradeCost.Multiply(producerData.costMultiplier);
            if (j < level - 1)
                earnings.Multiply(producerData.earningsMultiplier);
        }

        Debug.LogFormat("SetLevel({0}) earnings {1}", level, earnings.GetString(Idle_GameManager.Instance.gameStrings.moneySign));
    }

    public int GetLevel()
    {
        return producerLevel;
    }

    public ExponentNumber GetUpgradeCost()
    {
        return upgradeCost;
    }

    public ExponentNumber GetEarnings()
    {
        return earnings;
    }
}
