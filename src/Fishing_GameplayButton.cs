/*
 * Holds the parts of one gameplay button and switches its look between showing a cost and showing
 * a reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fishing_GameplayButton : MonoBehaviour
{
    public Image overlay;
    public Text description;
    public Text value;
    public Text cost;
    public Text iconText;
    public Image iconImage;
    public GameObject shine;
    public GameObject costText;
    public GameObject rewardText;
    public Color[] originalColors = new Color[4];
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Caches the localized colors of the description, value, cost and icon texts at indices 0 to
    /// 3, in that order. Each of these text objects needs a LocalizeText component whose key the
    /// LocalizationManager can resolve.
    /// </summary>
    public void SetTexturesFromGameData()
    {
        originalColors[0] = Singleton<LocalizationManager>.Instance.GetTextData(description.gameObject.GetComponent<LocalizeText>().key).color;
        originalColors[1] = Singleton<LocalizationManager>.Instance.GetTextData(value.gameObject.GetComponent<LocalizeText>().key).color;
        originalColors[2] = Singleton<LocalizationManager>.Instance.GetTextData(cost.gameObject.GetComponent<LocalizeText>().key).color;
        originalColors[3] = Singleton<LocalizationManager>.Instance.GetTextData(iconText.gameObject.GetComponent<LocalizeText>().key).color;
    }

    public void SetInteractable(bool interactable, Color inactiveColor)
    {
        GetComponent<Button>().interactable = interactable;
    }

    public void ShowReward(bool show)
    {
        // The cost text and the reward text are never shown together, and the shine follows the
        // reward.
        costText.SetActive(show == false);
        rewardText.SetActive(show == true);
        shine.SetActive(show == true);
    }
}
