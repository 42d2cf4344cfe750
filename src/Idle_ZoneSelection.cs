/*
 * Runs the zone selection screen: it shows the money each frame and, on LoadZone, builds the
 * chosen zone and switches to the in-zone state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Idle_ZoneSelection : MonoBehaviour
{
    Idle_Zone idleZone;

    public Text moneyLabel;

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        moneyLabel.text = Idle_GameManager.Instance.GetMoney().GetString(Idle_GameManager.Instance.gameStrings.moneySign);
    }

    public void LoadZone(int zoneIndex)
    {
        // Set first, because the producers read the selected index while Init builds them.
        Idle_GameManager.Instance.SetSelectedZoneIndex(zoneIndex);

        idleZone = Idle_GameManager.Instance.idleZone;

        idleZone.Init(zoneIndex);

        Idle_GameManager.Instance.SetGameState(Idle_GameManager.GameState.InZone);
    }
}
