using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// When startOnMouseDown is set, the button fires on press instead of waiting for release.
/// </summary>
public class BuildAndDestroy_Button_OnMouseDown : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData)
    {
        if(MonoBehaviourSingleton<BuildAndDestroy_GameManager>.Instance.gameData.startOnMouseDown)
        {
           // The press is no longer eligible for a click, so the release does not run the
           // listeners again.
           eventData.eligibleForClick = false;
           GetComponent<Button>().onClick.Invoke();
        }
    }
}
