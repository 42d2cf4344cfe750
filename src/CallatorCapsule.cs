/*
 * Singleton component with a public and a private static method, each taking one event string.
 */
using UnityEngine;

public class CallatorCapsule : Singleton<CallatorCapsule>
{
    private static void SendEventToMobile(string eventString)
    {
    }

    public void SendEvent(string eventString)
    {
    }
}
