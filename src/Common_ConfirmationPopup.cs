using UnityEngine;

/// <summary>
/// Confirmation window popup.
/// </summary>
public class Common_ConfirmationPopup : Common_PopUp
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
