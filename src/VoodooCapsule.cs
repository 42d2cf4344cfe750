/*
 * A Singleton<VoodooCapsule> subclass whose Init does nothing.
 */
using UnityEngine;

public class VoodooCapsule : Singleton<VoodooCapsule>
{
    public void Init()
    {
    }
}
