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
           // The normal click still fires on release, so listeners may run twice per tap.
           GetComponent<Button>().onClick.Invoke();
        }
    }
}
