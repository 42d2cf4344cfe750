/*
 * One row of the producer list: it shows a producer's level, earnings per second and next cost.
 * The upgrade button is enabled only when the money covers that cost, and a press goes to the zone
 * by producer index.
 */
using UnityEngine;
using UnityEngine.UI;

public class Idle_ProducerOptionsRow : MonoBehaviour
{
    public Text iconLabel;
    public Text earningsAndLevelLabel;
    public Text buttonLabel;
    public Text costLabel;
    public Button upgradeButton;

    public GameObject[] producerParts;

    Idle_Zone idleZone;
    int producerIndex;

    void Start()
    {

    }

    public void Init(Idle_Zone idleZoneRef, int index)
    {
        idleZone = idleZoneRef;
        producerIndex = index;
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// The zone checks the money itself and refreshes all rows after a successful upgrade.
    /// </summary>
    public void UpgradeProducer()
    {
        idleZone.UpgradeProducer(producerIndex);
    }

    public void SetLabels(GameObject[] producerPartsRef, int level, ExponentNumber earnings, ExponentNumber upgradeCost)
    {
        string iconLabelString;
        if (producerPartsRef != null && producerPartsRef.Length > 0)
        {
            iconLabelString = "X";
        }
        else
        {
            iconLabelString = "?";
        }

        string earningsAndLevelString;
        // Level 0 means the producer has not been bought yet, so the row shows the no-fishes text
        // and a buy button instead of the level and rate.
        if (level > 0)
            earningsAndLevelString = Idle_GameManager.Instance.gameStrings.level + " " + level + "\n" + earnings.GetString(Idle_GameManager.Instance.gameStrings.moneySign) + Idle_GameManager.Instance.gameStrings.perSec;
        else
            earningsAndLevelString = Idle_GameManager.Instance.gameStrings.noFishes;

        string buttonLabelString;
        if (level > 0)
            buttonLabelString = Idle_GameManager.Instance.gameStrings.levelUp;
        else
            buttonLabelString = Idle_GameManager.Instance.gameStrings.buyFish;

        string costLabelString = upgradeCost.GetString(Idle_GameManager.Instance.gameStrings.moneySign);

        // Decided from the money at this call; the button changes only when labels are set again.
        bool hasMoney = Idle_GameManager.Instance.GetMoney().GreaterOrEqualThanNumberWithExponent(upgradeCost.GetNumber(), upgradeCost.GetExponent());

        // When the row has as many parts as the producer, each row part takes the matching
        // producer part's material; otherwise the parts are only shown.
        if (producerPartsRef != null && producerParts.Length == producerPartsRef.Length)
        {
            if (producerParts != null)
            {
                for (int i = 0; i < producerParts.Length; i++)
                {
                    producerParts[i].SetActive(true);

                    producerParts[i].GetComponent<SpriteRenderer>().material = producerPartsRef[i].GetComponent<SpriteRenderer>().material;
                }
            }
        }
        else
        {
            if (producerParts != null)
            {
                for (int i = 0; i < producerParts.Length; i++)
                {
                    producerParts[i].SetActive(true);
                }
            }
        }

        upgradeButton.interactable = hasMoney;

        iconLabel.text = iconLabelString;
        earningsAndLevelLabel.text = earningsAndLevelString;
        buttonLabel.text = buttonLabelString;
        costLabel.text = costLabelString;
    }
}
