/*
 * Wraps the Facebook SDK. Init initializes once and then activates the app, and both event methods
 * log a tutorial-completion app event carrying the given name, type and value as content id,
 * description and success.
 */
using System.Collections.Generic;
using UnityEngine;

using Facebook.Unity;

public class SELRETECFacebook
{
    public void Init()
    {
        if (!FB.IsInitialized)
        {
            // When the SDK initializes here, activation is left to InitCallback.
            FB.Init(InitCallback, OnHideUnity, null);
        }
        else
        {
            FB.ActivateApp();
        }
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        } else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Game time is paused while the SDK hides the game and set back to 1 when it returns,
            // replacing any other time scale.
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    public void SendEvent(string eventName)
    {
        var eventParameters = new Dictionary<string, object>();
        eventParameters["fb_content_id"] = eventName;
        // The one-argument form sends description and success as empty strings.
        eventParameters["fb_description"] = "";
        eventParameters["fb_success"] = "";
        FB.LogAppEvent("fb_mobile_tutorial_completion", null, eventParameters);
    }

    public void SendEvent(string eventName, string eventType, string eventValue)
    {
        var eventParameters = new Dictionary<string, object>();
        eventParameters["fb_content_id"] = eventName;
        eventParameters["fb_description"] = eventType;
        eventParameters["fb_success"] = eventValue;
        FB.LogAppEvent("fb_mobile_tutorial_completion", null, eventParameters);
    }
}
