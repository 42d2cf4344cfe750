/*
 * Forwards a vibrate request to the shared SoundManager instance.
 */
using UnityEngine;

public class BuildAndDestroy_FloorAnimation : MonoBehaviour
{
    public void Vibrate()
    {
        MonoBehaviourSingleton<SoundManager>.Instance.Vibrate();
    }
}
