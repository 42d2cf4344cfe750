/*
 * Builds the producer list for a zone, one row per producer, stacked downward from startY inside a
 * scroll container sized to hold them all. After an upgrade it refreshes every row's labels. It
 * reads the producers from the game manager's open zone, so the zone must already have created
 * them, as Idle_Zone.Init does before it calls InitLabels.
 */
using UnityEngine;
using UnityEngine.UI;

public class Idle_ProducerOptions : MonoBehaviour
{
    public int startY = 290;
    public float rowPadding = 100.0f;

    public Idle_ProducerOptionsRow producerRowPrefab;

    public GameObject producerRowContainer;

    public ScrollRect scrollRect;

    protected Idle_ZoneData zoneData;

    public Idle_ProducerOptionsRow[] producerRows;

    Vector3 tempPosition = new Vector3(0.0f, 0.0f, 0.0f);
    Vector2 scrollOffset = new Vector3(0.0f, 0.0f);
    Vector3 tempScale = new Vector3(1.0f, 1.0f, 1.0f);
    Vector2 scrollTop = new Vector2(0.0f, 1.0f);

    void Start()
    {
        scrollRect.normalizedPosition = scrollTop;
        scrollRect.verticalNormalizedPosition = 1.0f;
        Debug.LogFormat("START scrollRect.normalizedPosition {0} scrollRect.verticalNormalizedPosition {1}", scrollRect.normalizedPosition, scrollRect.verticalNormalizedPosition);
    }

    public void InitLabels(int zoneIndex)
    {
        zoneData = Idle_GameManager.Instance.gameData.zoneData[zoneIndex];

        producerRows = new Idle_ProducerOptionsRow[zoneData.producerData.Length];

        RectTransform producerRowPrefabRect = producerRowPrefab.GetComponent<RectTransform>();
        RectTransform containerRect = producerRowContainer.GetComponent<RectTransform>();
        // Resets the bottom offset to 0, so the container's height comes only from the top offset
        // set below.
        scrollOffset.x = containerRect.offsetMin.x;
        scrollOffset.y = 0.0f;
        containerRect.offsetMin = scrollOffset;

        scrollOffset.x = containerRect.offsetMax.x;
        // Uses the row height plus rowPadding per row, as the rows are laid out below, minus the
        // visible height, for example 10 rows of 200 with padding 100 in a 600-high view give
        // 10*300-600 = 2400.
        scrollOffset.y = (zoneData.producerData.Length * (producerRowPrefabRect.rect.height + rowPadding)) - containerRect.rect.height;
        containerRect.offsetMax = scrollOffset;

        // Each row sits lower than the last by the row height plus padding; startY 290, height 200
        // and padding 100 place rows at 290, -10 and -310.
        tempPosition.y = startY;
        for (int i = 0; i < zoneData.producerData.Length; i++)
        {
            Idle_Producer producer = Idle_GameManager.Instance.idleZone.GetProducer(i);
            Idle_ProducerOptionsRow row = Instantiate<Idle_ProducerOptionsRow>(producerRowPrefab);
            row.Init(Idle_GameManager.Instance.idleZone, i);
            row.transform.SetParent(producerRowContainer.transform);
            row.transform.localPosition = tempPosition;
            row.transform.localScale = tempScale;
            tempPosition.y -= producerRowPrefabRect.rect.height + rowPadding;

            // Labels come from the zone's producer at the same index, which is already at its
            // loaded level.
            row.SetLabels(producer.producerParts, producer.GetLevel(), producer.GetEarnings(), producer.GetUpgradeCost());

            producerRows[i] = row;
        }

        // The scroll is reset to the top after the rows are added, as in Start.
        scrollRect.normalizedPosition = scrollTop;
        scrollRect.verticalNormalizedPosition = 1.0f;
        Debug.LogFormat("INIT scrollRect.normalizedPosition {0} scrollRect.verticalNormalizedPosition {1}", scrollRect.normalizedPosition, scrollRect.verticalNormalizedPosition);
    }

    public void UpdateLabels()
    {
        // Relies on the zone's producers still lining up with the rows InitLabels made.
        for (int i = 0; i < producerRows.Length; i++)
        {
            Idle_Producer producer = Idle_GameManager.Instance.idleZone.GetProducer(i);
            producerRows[i].SetLabels(producer.producerParts, producer.GetLevel(), producer.GetEarnings(), producer.GetUpgradeCost());
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
