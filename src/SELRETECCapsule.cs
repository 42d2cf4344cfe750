/*
 * Front end for ads, Facebook and event logging. Init stores the app data, initializes the ad
 * wrapper and Facebook, and sends an init event; the ad methods pass straight through to the ad
 * wrapper. Each event is sent to both Unity Analytics and Firebase Analytics.
 */
using System.Collections.Generic;
using UnityEngine;

using Firebase.Analytics;

public class SELRETECCapsule : Singleton<SELRETECCapsule>
{
    public SELRETECAds              Ads = new SELRETECAds();
    public SELRETECFacebook         Facebook = new SELRETECFacebook();

    private CommonAppData       commonAppData;

    public void Init(CommonAppData appData)
    {
        commonAppData               = appData;

        string appStoreID           = commonAppData.appID_iOS;

        Ads.Init(commonAppData);
        Facebook.Init();

        // The init event name ends with the iOS app store id, whichever platform is running.
        string eventName            = "SELRETEC Init " + appStoreID;
        SendEvent(eventName);
   }

    public void ShowBanner()
    {
        Ads.ShowBanner();
    }

    public void HideBanner()
    {
        Ads.HideBanner();
    }

    public bool ShowInterstitial()
    {
        return Ads.ShowInterstitial();
    }

    public void ShowRewardBasedVideo(string addID)
    {
        Ads.ShowRewardBasedVideo(addID);
    }

    public void SendEvent(string eventName)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(eventName);
        FirebaseAnalytics.LogEvent(eventName);
    }

    /// <summary>
    /// Sends one parameter: Unity Analytics gets a one-entry dictionary, Firebase the same name and
    /// value as a string parameter.
    /// </summary>
    public void SendEvent(string eventName, string eventType, string eventValue)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(eventName,
           new Dictionary<string, object>
           {
                { eventType, eventValue }
           }
        );

        FirebaseAnalytics.LogEvent(eventName, eventType, eventValue);
    }

    public void CheckAdsLoaded()
    {
        Debug.LogFormat("CheckAdsLoaded()");
        Ads.CheckBannerLoaded();
        Ads.CheckInterstitialLoaded();
        Ads.CheckRVLoaded();
    }

}
